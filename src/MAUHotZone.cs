/*
 * Gives a MAUHotspot a pixel-shaped hit area: a byte mask over a rectangle in reference-resolution
 * coordinates, loaded from a binary file under HotZones/<scene name> in the streaming assets. On
 * each CheckHotspotUnderCursor message the cursor is tested against the mask, and the hotspot
 * claims MAUHotspotManager.Instance.CurrentHotspotUnderCursor when it is free or held by a
 * lower-priority zone. Once IncidentsAdjusted arrives, RefreshActiveZone picks the file from the
 * first conditional zone whose incident states match, and picks again on each IncidentChanged.
 * Show, SaveHotZone and the drawing helpers build a full-screen preview texture, crop its painted
 * alpha into a MAUHotZoneFile and write it back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;


public class MAUHotZone : MonoBehaviour {


    //GESTIÓN DE ZONAS CONDICIONALES
    public enum ZoneNumber
    {
        DEFAULT,
        ZONE_1,
        ZONE_2,
        ZONE_3,
        ZONE_4,
        ZONE_5
    }
    /// <summary>
    /// Tried in array order by RefreshActiveZone; the first entry whose incident is in one of its
    /// listed states decides the zone.
    /// </summary>
    public ConditionalHotZone[] conditionalZones;
    [HideInInspector]
    public int selectedZone;
    ZoneNumber currentZone;


    // Atributos
    [HideInInspector]
    public int priority;
    [HideInInspector]
    public Color textureColor = new Color(1, 0.5f, 0, 0.5f);
    [HideInInspector]
    public bool editing = false;
    [HideInInspector]
    public bool showDrawingTexture;
    /// <summary>
    /// Bounds of the mask in reference-resolution pixels, max edges exclusive; hotZoneData[x -
    /// xMin, y - yMin] is the alpha byte of a pixel, and 0 means outside the zone.
    /// </summary>
    Rect rect;
    [HideInInspector]
    public byte[,] hotZoneData;

    //Metodos público para generar la textura
    bool freeDrawing = false;
    [HideInInspector]
    public bool eraserTool = false;
    [HideInInspector]
    public bool bucketTool = false;
    [HideInInspector]
    public bool compress = true;
    /// <summary>
    /// Preview at the whole-screen reference resolution; it exists only between Show and Hide or
    /// Clear, which destroy it with DestroyImmediate.
    /// </summary>
    Texture2D drawingTexture;
    [HideInInspector]
    public int brushWidth = 5;
    [HideInInspector]
    public int eraserWidth = 20;
    Vector2? lastMousePosition;

    MAUHotspot hotspot;

    // Atributos estaticos
    public static int totalZones = 0;
    public static int totalMemory = 0;

    bool shiftPressed = false;
    [HideInInspector]
    public bool brushTool=true;
    public static Texture2D brush;
    public static Texture2D bucket;
    public static Texture2D eraser;

    /// <summary>
    /// True while OpenCoroutine runs; RefreshActiveZone returns at once meanwhile, so no second
    /// load of the file starts.
    /// </summary>
    bool opening = false;

    /// <summary>
    /// Set by the first IncidentsAdjusted; until then OnEnable loads nothing.
    /// </summary>
    bool incidentsAdjusted;

    #region UNITY
    //Unity Methods
    private void Awake()
    {
        hotspot = this.GetComponent<MAUHotspot>();
        // Registered in Awake rather than OnEnable, so it stays registered while the component is
        // disabled; only OnDestroy removes it.
        MAUMessaging.AddListener(GameEvent.IncidentsAdjusted, OnIncidentsAdjusted, true);        
    }

    void Start()
    {


    }

    void OnEnable()
    {         
        // The cursor test is registered only while enabled, and the handler checks enabled as
        // well.
        MAUMessaging.AddListener(GameEvent.CheckHotspotUnderCursor, OnCheckHotspotUnderCursor);
        if (incidentsAdjusted)
        {
            // Once incidents are known, each re-enable reloads the active zone with forceReload,
            // so the mask follows the current incident states.
            RefreshActiveZone(true);
        }
        
    }

    private void OnDisable()
    {
        MAUMessaging.RemoveListener(GameEvent.CheckHotspotUnderCursor, OnCheckHotspotUnderCursor);
        // Clearing opening here lets a later RefreshActiveZone start a load even when one was
        // under way at the disable.
        opening = false;
    }

    private void OnDestroy()
    {        
        MAUMessaging.RemoveListener(GameEvent.CheckHotspotUnderCursor, OnCheckHotspotUnderCursor);
        MAUMessaging.RemoveListener(GameEvent.IncidentChanged, OnIncidentChanged);
        MAUMessaging.RemoveListener(GameEvent.IncidentsAdjusted, OnIncidentsAdjusted);
        // Only a loaded zone was counted, so only then are the totals lowered.
        if (hotZoneData != null)
        {
            totalMemory -= hotZoneData.Length;
            hotZoneData = null;
            totalZones -= 1;           
        }
        // Hide also destroys any preview texture left by the editor tools.
        Hide();
    }

    bool OnCheckHotspotUnderCursor(GameEvent gameEvent, object[] param) //CURSOR     
    {

        if (hotZoneData != null && this.enabled)
        {
            // The cursor is taken in reference-resolution units, and BottomSpace is taken off y to
            // line it up with rect; the preview adds the same offset back when it draws.
            Vector3 mouseReferencePos = MAUResolutionManager.GetMousePositionUsingReferenceResolution();
            mouseReferencePos.y -= MAUResolutionManager.BottomSpace;

            // Strict comparisons keep the index in range: for xMin 100 and xMax 150 (50 columns),
            // x 149.9 gives index 49, while x of exactly 100 or 150 is refused. Any stored alpha
            // byte above 0 counts as a hit.
            if (mouseReferencePos.x > rect.xMin && mouseReferencePos.x < rect.xMax &&
               mouseReferencePos.y > rect.yMin && mouseReferencePos.y < rect.yMax &&
               hotZoneData[(int)(mouseReferencePos.x - rect.xMin), (int)(mouseReferencePos.y - rect.yMin)] > 0) // Si en la textura en la posicion del cursor es diferente de transparente
            {
                // A hotspot already claimed the cursor this round. It keeps it unless its zone has
                // strictly lower priority, and one without a zone is never replaced.
                if (MAUHotspotManager.Instance.CurrentHotspotUnderCursor != null) // Si ya hay un hotspot bajo el cursor
                {
                    if (MAUHotspotManager.Instance.CurrentHotspotUnderCursor.hotZone != null && MAUHotspotManager.Instance.CurrentHotspotUnderCursor.hotZone.priority < this.priority) // Comprobar la prioridad de las zonas
                    {
                        MAUHotspotManager.Instance.CurrentHotspotUnderCursor = hotspot; // El hotspot actual tiene mas prioridad y pasa a ser el hotspot bajo el cursor
                    }
                }
                else
                {
                    MAUHotspotManager.Instance.CurrentHotspotUnderCursor = hotspot;
                }
            }
        }
        return false;
    }

    bool OnIncidentsAdjusted(GameEvent gameEvent, object[] param)
    {
        // IncidentChanged is subscribed only here, so incident changes are followed only after the
        // first adjustment.
        incidentsAdjusted = true;
        RefreshActiveZone();
        MAUMessaging.AddListener(GameEvent.IncidentChanged, OnIncidentChanged);
        return false;
    }

    bool OnIncidentChanged(GameEvent gameEvent, object[] param)
    {
        RefreshActiveZone();
        return false;
    }

    void RefreshActiveZone(bool forceReload = false)
    {
        // this == null uses Unity's overloaded check and is true for a destroyed component still
        // reached by a message; inactive objects and loads already in progress are skipped.
        if(this == null || gameObject == null || !gameObject.activeInHierarchy || opening)
        {
            return;
        }

        // Without conditional zones the DEFAULT file is loaded once; later calls reload it only
        // with forceReload or while no mask is loaded.
        if (conditionalZones==null || conditionalZones.Length==0 )
        {
            if(hotZoneData == null || forceReload)
            {
                currentZone = ZoneNumber.DEFAULT;
                OpenHotZone();
            }           
            return; 
        }
        else
        {
            for(int i= 0; i<conditionalZones.Length;i++)
            {
                // Spaces are removed before splitting: "door | open|broken" gives ["door", "open",
                // "broken"], and the entry applies when MAUSL.CheckIncidentState reports door in
                // state open or in state broken.
                string[] incidents = conditionalZones[i].incident.Replace(" ", string.Empty).Split('|');
                if (incidents.Length > 1)
                {
                 
                    for (int j = 1; j<incidents.Length; j++)
                    {                                   
                        if(MAUSL.CheckIncidentState(incidents[0], incidents[j]))
                        {
                            // A matching zone that is already loaded is not reopened. Either way
                            // the method returns, so later entries are not checked, and when no
                            // entry matches the loaded mask stays as it was.
                            if( currentZone != conditionalZones[i].zone || hotZoneData == null || forceReload)
                            {
                                currentZone = conditionalZones[i].zone;
                                OpenHotZone();
                            }
                            return;
                        }
                    }
                }
                else
                {
                    // An entry without '|' has no state; it is only reported, and the loop goes on
                    // to the next entry.
                    Debug.LogError($"[CALVETIAHotZone][RefreshActiveZone] En una de las zonas condicionales la incidencia no tiene estado valido");
                    
                }
            }
        }
    }


    void Update()
    {
        
    }
    #endregion


    #region DRAWING_TEXTURE

    //Metodo que muestra un boceto del contorno de la zona con una transparencia
    public void Show()
    {
        // ShowCoroutine sets showDrawingTexture before loading, so OpenCoroutine reads the file
        // named from selectedZone and OnGUI draws the preview once it is built.
        StartCoroutine(ShowCoroutine());
    }

    IEnumerator ShowCoroutine()
    {
        showDrawingTexture = true;

        // Waits for the load, so the preview comes from the freshly read mask and rect; on a
        // missing file Clear leaves the mask empty and only the outline of an empty rect is drawn.
        yield return StartCoroutine(OpenCoroutine(false));

        if (drawingTexture == null)
        {
            // The texture spans the whole reference screen including the bottom band, so mask rows
            // are shifted up by BottomSpace when copied in; ClearTexture first makes every pixel
            // transparent.
            drawingTexture = new Texture2D((int)MAUResolutionManager.WholeScreenReferenceResolution.x, (int)MAUResolutionManager.WholeScreenReferenceResolution.y, TextureFormat.RGBA32, false);
            drawingTexture.name = "ZonePreview_" + this.HotZoneFileNameEditor();

            ClearTexture();
            if (hotZoneData != null)
            {
                for (int j = (int)rect.yMin; j < rect.yMax; j++)
                {
                    for (int i = (int)rect.xMin; i < rect.xMax; i++)
                    {

                        if (hotZoneData[i - (int)rect.xMin, j - (int)rect.yMin] > 0)
                        {
                            drawingTexture.SetPixel(i, j + (int)MAUResolutionManager.BottomSpace, Color.white);
                        }
                    }
                }
            }

            //Draw boundingbox

            DrawLine(drawingTexture, (int)rect.xMin, (int)rect.yMin + (int)MAUResolutionManager.BottomSpace, (int)rect.xMax, (int)rect.yMin + (int)MAUResolutionManager.BottomSpace, 1, Color.white);
            // The four edges of rect use the width overload with width 1, which stamps a small
            // plus-shaped disc at each step.
            DrawLine(drawingTexture, (int)rect.xMax, (int)rect.yMin + (int)MAUResolutionManager.BottomSpace, (int)rect.xMax, (int)rect.yMax + (int)MAUResolutionManager.BottomSpace, 1, Color.white); ;
            DrawLine(drawingTexture, (int)rect.xMax, (int)rect.yMax + (int)MAUResolutionManager.BottomSpace, (int)rect.xMin, (int)rect.yMax + (int)MAUResolutionManager.BottomSpace, 1, Color.white); ;
            DrawLine(drawingTexture, (int)rect.xMin, (int)rect.yMax + (int)MAUResolutionManager.BottomSpace, (int)rect.xMin, (int)rect.yMin + (int)MAUResolutionManager.BottomSpace, 1, Color.white); ;

            // Apply uploads the SetPixel changes; until it runs, OnGUI draws the old contents.
            drawingTexture.Apply();
        }
    }

    /// <summary>
    /// Redraws the preview with only the mask, leaving out the outline lines, and does nothing
    /// while no preview exists.
    /// </summary>
    public void ClearBoundingBox()
    {
        if (drawingTexture != null)
        {

            ClearTexture();
            if (hotZoneData != null)
            {
                for (int j = (int)rect.yMin; j < rect.yMax; j++)
                {
                    for (int i = (int)rect.xMin; i < rect.xMax; i++)
                    {

                        if (hotZoneData[i - (int)rect.xMin, j - (int)rect.yMin] > 0)
                        {
                            drawingTexture.SetPixel(i, j, Color.white);
                        }
                    }
                }
            }
            drawingTexture.Apply();

        }
    }

    //Metodo que limpia todos los pixeles
    public void ClearTexture(bool apply = false)
    {
        
        if (drawingTexture != null)
        {
            Color[] colors = drawingTexture.GetPixels();

            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = Color.clear;
            }

            drawingTexture.SetPixels(colors);
            if (apply)
            {
                drawingTexture.Apply();
            }
        }

    }

    /// <summary>
    /// Drops the preview and the loaded mask and resets rect; OpenCoroutine calls it when a file is
    /// missing in preview mode.
    /// </summary>
    void Clear()
    {
        if (drawingTexture != null)
        {
            DestroyImmediate(drawingTexture);
        }
        drawingTexture = null;
        hotZoneData = null;
        rect = new Rect();
    }

    //Metodo que oculta la textura de dibujo y recarga la zona activa
    public void Hide()
    {
        if (drawingTexture != null)
        {
            DestroyImmediate(drawingTexture);
            drawingTexture = null;
        }

        showDrawingTexture = false;
        // Leaving preview mode switches file naming back to currentZone, so the forced refresh
        // reloads the run-time zone.
        RefreshActiveZone(true);
    }
    //Metodo que vuelve a generar y mostrar la textura de dibujo
    public void RestoreTexture()
    {
        // Hide comes first because Show builds a texture only when none exists.
        Hide();
        Show();
    }

    //Metodo que dibuja la textura generada en la escena
    void OnGUI()
    {        
        if (showDrawingTexture == true && drawingTexture != null)
        {
            // GUI.color tints the preview, which is stretched from reference resolution to the
            // screen, with textureColor including its alpha; resetting it to white leaves later
            // OnGUI drawing untouched.
            GUI.color = textureColor;
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), drawingTexture);
            GUI.color = Color.white;
        }
    }

    //Metodo que exporta la textura en PNG
    public void ExportPNG(string path)
    {
        // Writes the preview as it currently is, outline included, as PNG bytes.
        byte[] bytes = drawingTexture.EncodeToPNG();

        File.WriteAllBytes(path, bytes);
    }

    //Metodo que importa la textura en PNG
    public void ImportPNG(string path)
    {
        StartCoroutine(ImportPNGCoroutine(path));
    }

    IEnumerator ImportPNGCoroutine(string path)
    {        
        // The file scheme lets WWW read a local path; LoadImageIntoTexture then replaces the
        // preview's contents with the decoded image.
        WWW www = new WWW("file:///" + path);
        yield return www;

        www.LoadImageIntoTexture(drawingTexture);
    }

    #endregion


    #region SERIALIZATON

    /// <summary>
    /// Works only while a preview exists. The preview's alpha becomes the file under
    /// StreamingAssets/HotZones/&lt;scene file name&gt;/&lt;editor file name&gt;.hotZone, and then
    /// the zone is opened again with its preview rebuilt.
    /// </summary>
    public void SaveHotZone()
    {
        if (drawingTexture != null)
        {
            MAUHotZoneFile file = CreateZoneFile(drawingTexture, compress);

            string zonesPath = Application.streamingAssetsPath + "/HotZones/" + Path.GetFileNameWithoutExtension(SceneManager.GetActiveScene().path);

            if (!Directory.Exists(zonesPath))
            {
                Directory.CreateDirectory(zonesPath);

            }

            // FileMode.Create overwrites an earlier file of the same zone.
            FileStream fs = new FileStream(zonesPath + "/" + this.HotZoneFileNameEditor() + ".hotZone", FileMode.Create);

            BinaryFormatter formatter = new BinaryFormatter();

            try
            {
                formatter.Serialize(fs, file);
                Debug.Log("[CALVETIAHotZones] Zonas salvadas! (" + zonesPath + "/" + this.HotZoneFileNameEditor() + ".hotZone)");
                // The old mask leaves the totals first, because the reopen below adds the new one.
                if(hotZoneData != null)
                {
                    MAUHotZone.totalMemory -= hotZoneData.Length;
                    MAUHotZone.totalZones--;
                }
                OpenHotZone(true);
            }
            catch (SerializationException e)
            {
                Debug.LogError("Error al guardar el fichero de zonas: " + e.Message);
                // The error is logged and rethrown; finally still closes the stream.
                throw;
            }
            finally
            {
                fs.Close();
            }
            
        }
    }

    public void OpenHotZone(bool showAfterOpen = false)
    {
        StartCoroutine(OpenCoroutine(showAfterOpen));
    }
    IEnumerator OpenCoroutine(bool showAfterOpen)
    {
        opening = true;
        // The path is read from the streaming assets, where SaveHotZone writes it (inside the
        // package on Android, a plain folder elsewhere). While the preview is shown, the file of
        // the zone picked in the editor is loaded; otherwise the file of the zone chosen from
        // incidents is loaded.
        string path = Application.streamingAssetsPath + "/HotZones/" + Path.GetFileNameWithoutExtension(SceneManager.GetActiveScene().path) + "/" + (showDrawingTexture ? this.HotZoneFileNameEditor() : this.HotZoneFileName())+ ".hotZone";
               
        // A path that already carries a scheme goes to WWW unchanged, while a plain folder path
        // gets the file scheme.
        WWW www = new WWW(path.Contains("://") ? path : "file:///" + path);
        yield return www;        
        // A missing file clears data only in preview mode; at run time any previously loaded mask
        // stays in use.
        if (!String.IsNullOrEmpty(www.error))
        {
            Debug.LogError($"[CALVETIAHotZone] No se ha encontrado el fichero de zona de {(showDrawingTexture ? this.HotZoneFileNameEditor() : this.HotZoneFileName())}. Crea la zona o deshabilita el componente para evitar este error");
            if(showDrawingTexture)
            {
                Clear();
            }            
            opening = false;
            yield break;
        }
        
        MemoryStream ms = new MemoryStream(www.bytes);
        try
        {
            
            BinaryFormatter formatter = new BinaryFormatter();

            MAUHotZoneFile file = (MAUHotZoneFile)formatter.Deserialize(ms);

            priority = file.priority;
            compress = file.compresed;

            textureColor = new Color(file.color[0], file.color[1], file.color[2], file.color[3]);

            rect = new Rect();

            // rect[] holds xMin, xMax, yMin and yMax, the max values exclusive as CreateZoneFile
            // writes them, so rect.width is the mask's column count.
            rect.xMin = (float)file.rect[0];
            rect.xMax = (float)file.rect[1];
            rect.yMin = (float)file.rect[2];
            rect.yMax = (float)file.rect[3];

            if (!file.compresed)
            {
                hotZoneData = file.rawData;
            }
            else
            {
                // Decompress sizes the mask from rect, so rect has to be set before this call.
                Decompress(file.compressedData);
            }

            if(showAfterOpen)
            {
                // After a save, RestoreTexture rebuilds the preview from the mask just read; the
                // forced refresh inside its Hide returns at once because opening is still true
                // here.
                RestoreTexture();
            }

           
            // Counted only once the mask is in place; a deserialization error skips the count and
            // is rethrown after logging.
            MAUHotZone.totalZones++;
            MAUHotZone.totalMemory += hotZoneData.Length;
        }
        catch (SerializationException e)
        {
            Debug.Log("[CALVETIAHotZone] Error al deserializar la Zona " + (showDrawingTexture ? this.HotZoneFileNameEditor() : this.HotZoneFileName()) + ": " + e.Message);
            throw;
        }
        finally
        {
            ms.Close();
            opening = false;
        }
    }

    /// <summary>
    /// Expands runs in file order, filling each row left to right and wrapping to the next row at
    /// rect.width. For a 3-wide rect, runs (4, 0) and (2, 255) give row 0 = 0,0,0 and row 1 =
    /// 0,255,255.
    /// </summary>
    void Decompress(MAUHotZoneFile.CompData[] compressedData)
    {
        int x = 0;
        int y = 0;

        hotZoneData = new byte[(int)rect.width, (int)rect.height];

        foreach (MAUHotZoneFile.CompData data in compressedData)
        {
            for (int i = 0; i < data.count; i++)
            {
                if (x == rect.width)
                {
                    x = 0;
                    y += 1;
                }
                hotZoneData[x, y] = data.value;

                x += 1;
            }
        }
    }

    /// <summary>
    /// Scans every pixel for alpha above 0 to find the painted bounds, then stores the alpha of
    /// each pixel inside them as a byte, either raw or run-length coded in row order.
    /// </summary>
    MAUHotZoneFile CreateZoneFile(Texture2D tex, bool compress)
    {
        MAUHotZoneFile file = new MAUHotZoneFile();
        file.priority = priority;
        file.color = new float[4] { textureColor.r, textureColor.g, textureColor.b, textureColor.a };
        file.compresed = compress;

        int width = tex.width;
        int height = tex.height;

        Color c;

        int minX = int.MaxValue;
        int maxX = int.MinValue;
        int minY = int.MaxValue;
        int maxY = int.MinValue;

        for (int j = 0; j < height; j++)
        {
            for (int i = 0; i < width; i++)
            {
                c = tex.GetPixel(i, j);
                if (c.a > 0)
                {
                    if (i < minX)
                    {
                        minX = i;
                    }
                    if (i > maxX)
                    {
                        maxX = i;
                    }

                    if (j < minY)
                    {
                        minY = j;
                    }
                    if (j > maxY)
                    {
                        maxY = j;
                    }
                }

            }
        }

        // Max values become exclusive: painted columns 10 to 19 give 10..20, a width of 10.
        maxX += 1;
        maxY += 1;
        file.rect = new int[4] { minX, maxX, minY, maxY };

        if (!compress)
        {
            // The max values are one past the last painted pixel, so the size is max minus min and
            // the loops below use the same exclusive bounds.
            file.rawData = new byte[maxX - minX, maxY - minY];


            for (int y = minY; y < maxY; y++)
            {
                for (int x = minX; x < maxX; x++)
                {
                    c = tex.GetPixel(x, y);

                    // Alpha 1.0 gives 255; the cast truncates, so 0.5 gives 127.
                    file.rawData[x - minX, y - minY] = (byte)(c.a * 255);
                }
            }

        }
        else
        {
            // Runs compare the raw alpha floats and carry on across row ends, in the same order
            // Decompress refills them: alphas 0,0,1,1,1 give runs (2, 0) and (3, 255).
            List<MAUHotZoneFile.CompData> compressedData = new List<MAUHotZoneFile.CompData>();
            c = tex.GetPixel(minX, minY);
            float lastAlpha = c.a;
            int localCount = 0;

            for (int y = minY; y < maxY; y++)
            {
                for (int x = minX; x < maxX; x++)
                {
                    c = tex.GetPixel(x, y);

                    if (c.a == lastAlpha)
                    {
                        localCount += 1;
                    }
                    else
                    {
                        MAUHotZoneFile.CompData compressedPixels = new MAUHotZoneFile.CompData();
                        compressedPixels.count = localCount;
                        compressedPixels.value = (byte)(lastAlpha * 255);
                        compressedData.Add(compressedPixels);

                        localCount = 1;

                        lastAlpha = c.a;
                    }
                }
            }
            // The run still open when the loops end is stored here; without it the last pixels
            // would be lost.
            MAUHotZoneFile.CompData lastPixels = new MAUHotZoneFile.CompData();
            lastPixels.count = localCount;
            lastPixels.value = (byte)(lastAlpha * 255);
            compressedData.Add(lastPixels);

            file.compressedData = compressedData.ToArray();
        }




        return file;
    }

    #endregion

    /// <summary>
    /// Run-time name from currentZone: an object named Door with ZONE_3 reads Door_3.hotZone.
    /// </summary>
    string HotZoneFileName()
    {
        if (currentZone == ZoneNumber.DEFAULT)
        {
            return this.gameObject.name;
        }
        else
        {
            return this.gameObject.name + "_" + (int)currentZone;
        }
    }

    /// <summary>
    /// The same naming built from selectedZone, used while the preview is shown and for saving.
    /// </summary>
    string HotZoneFileNameEditor()
    {
        if (selectedZone == (int)ZoneNumber.DEFAULT)
        {
            return this.gameObject.name;
        }
        else
        {
            return this.gameObject.name + "_" + selectedZone;
        }
    }

    /// <summary>
    /// Bresenham stepping along the longer axis. Doubling the deltas keeps fraction a whole-number
    /// error term, and the shorter axis steps whenever fraction is non-negative.
    /// </summary>
    void DrawLine(Texture2D tex, int x0, int y0, int x1, int y1, Color col)
    {
        int dy = (int)(y1 - y0);
        int dx = (int)(x1 - x0);
        int stepx, stepy;

        if (dy < 0) { dy = -dy; stepy = -1; }
        else { stepy = 1; }
        if (dx < 0) { dx = -dx; stepx = -1; }
        else { stepx = 1; }
        dy <<= 1;
        dx <<= 1;

        float fraction = 0;

        tex.SetPixel(x0, y0, col);
        if (dx > dy)
        {
            fraction = dy - (dx >> 1);
            while (Mathf.Abs(x0 - x1) > 1)
            {
                if (fraction >= 0)
                {
                    y0 += stepy;
                    fraction -= dx;
                }
                x0 += stepx;
                fraction += dy;
                tex.SetPixel(x0, y0, col);
            }
        }
        else
        {
            fraction = dx - (dy >> 1);
            while (Mathf.Abs(y0 - y1) > 1)
            {
                if (fraction >= 0)
                {
                    x0 += stepx;
                    fraction -= dy;
                }
                y0 += stepy;
                fraction += dx;
                tex.SetPixel(x0, y0, col);
            }
        }
    }

    /// <summary>
    /// Same stepping as the one-pixel overload, but it stamps a disc of radius width at each step.
    /// </summary>
    void DrawLine(Texture2D tex, int x0, int y0, int x1, int y1, int width, Color col)
    {
        int dy = (int)(y1 - y0);
        int dx = (int)(x1 - x0);
        int stepx, stepy;

        if (dy < 0) { dy = -dy; stepy = -1; }
        else { stepy = 1; }
        if (dx < 0) { dx = -dx; stepx = -1; }
        else { stepx = 1; }
        dy <<= 1;
        dx <<= 1;

        float fraction = 0;

        DrawCircle(tex, x0, y0, width, col);
        if (dx > dy)
        {
            fraction = dy - (dx >> 1);
            while (Mathf.Abs(x0 - x1) > 1)
            {
                if (fraction >= 0)
                {
                    y0 += stepy;
                    fraction -= dx;
                }
                x0 += stepx;
                fraction += dy;
                DrawCircle(tex, x0, y0, width, col);
            }
        }
        else
        {
            fraction = dx - (dy >> 1);
            while (Mathf.Abs(y0 - y1) > 1)
            {
                if (fraction >= 0)
                {
                    x0 += stepx;
                    fraction -= dy;
                }
                y0 += stepy;
                fraction += dx;

                DrawCircle(tex, x0, y0, width, col);
            }
        }
    }


    /// <summary>
    /// Fills a disc by mirroring each column offset x into four quadrants, up to ceil(sqrt(r*r -
    /// x*x)) rows; for r = 1 this sets a five-pixel plus shape.
    /// </summary>
    void DrawCircle(Texture2D tex, int cx, int cy, int r, Color col)
    {
        int x, y, px, nx, py, ny, d;

        for (x = 0; x <= r; x++)
        {
            d = (int)Mathf.Ceil(Mathf.Sqrt(r * r - x * x));
            for (y = 0; y <= d; y++)
            {
                px = cx + x;
                nx = cx - x;
                py = cy + y;
                ny = cy - y;

                tex.SetPixel(px, py, col);
                tex.SetPixel(nx, py, col);

                tex.SetPixel(px, ny, col);
                tex.SetPixel(nx, ny, col);

            }
        }
    }

} // END CLASS

/// <summary>
/// Written and read with BinaryFormatter, so renaming or retyping fields changes how existing
/// .hotZone files deserialize. Only one of rawData and compressedData is filled, as compresed
/// tells.
/// </summary>
[Serializable]
public class MAUHotZoneFile
{

    public int priority;
    public float[] color;

    public int[] rect;                  // 0,1 --> MinMax x        2,3 --> MinMax y
    public bool compresed;
    public byte[,] rawData;

    public CompData[] compressedData;

    [Serializable]
    public class CompData
    {
        /// <summary>
        /// Number of consecutive pixels, in row order across row ends, that share the alpha byte
        /// value.
        /// </summary>
        public int count;
        public byte value;
    }


}    // END CLASS

[Serializable]
public class ConditionalHotZone
{
    /// <summary>
    /// Written as an incident name followed by one or more states, each separated by '|'; zone is
    /// loaded when the incident is in any of those states.
    /// </summary>
    public string incident;
    public MAUHotZone.ZoneNumber zone;
}
