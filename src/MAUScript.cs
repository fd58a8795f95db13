/*
 * Parses XML script assets into screens, hotspots, sub-hotspots and translated phrase rows, keeps
 * them in one serializable MAUScriptData, and hands matching rows to MAUDialogManager for
 * playback. LoadScript fills whichever parts are still empty (items, conversations, general
 * strings, videos, credits, then screens) and then sends ScriptLoadedOrUpdated. If
 * DeserializeScriptData ran first, any part its binary snapshot restored is already present and is
 * not parsed again. The public collections all forward onto scriptData, so replacing that one
 * object swaps the whole script at once. Lookups go through GetRows, which routes the names Conv,
 * Item and Video to their own containers and other names to the loaded screens.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Xml;
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Unity component that owns the parsed script and offers lookup, playback and binary snapshot
/// methods on top of it.
/// </summary>
public class MAUScript : MonoBehaviour
{
    // Clase contenedora de los scripts
    // Cuando se haga cargado de los scripts, se deberá instanciar

    public MAUScriptScreen ItemsScript { get => scriptData.ItemsScript; set => scriptData.ItemsScript = value; }

    public MAUScriptScreen Conversations { get => scriptData.Conversations; set => scriptData.Conversations = value; }

    public MAUScriptVideos Videos { get => scriptData.Videos; set => scriptData.Videos = value; }

    public MAUScriptScreen Credits { get => scriptData.Credits; set => scriptData.Credits = value; }

    /// <summary>
    /// Returns the live dictionary inside scriptData, so Clear or Add through this property changes
    /// the stored script directly.
    /// </summary>
    public Dictionary<string, MAUScriptGeneralString> GeneralStringsDictionary { get => scriptData.m_vGeneralStringsDictionary; set => scriptData.m_vGeneralStringsDictionary = value; }

    public Dictionary<string, MAUScriptScreen> ScreensLoadedDictionary { get => scriptData.m_vScreensLoadedDictionary; set => scriptData.m_vScreensLoadedDictionary = value; }

    /// <summary>
    /// Backing store for every forwarding property above; DeserializeScriptData replaces this
    /// instance, and the properties then see the restored data, or an empty instance if
    /// deserialization failed.
    /// </summary>
    MAUScriptData scriptData = new MAUScriptData();

    /// <summary>
    /// Supplies the XML with screen elements; LoadScript stops without it, and both LoadScreen and
    /// LoadCredits reparse its text on every call.
    /// </summary>
    public TextAsset ScriptFile { get; set; }

    public TextAsset ConversationsFile { get; set; }

    public TextAsset VideosFile { get; set; }

    public TextAsset ItemsScriptFile { get; set; }

    public TextAsset GeneralStringsFile { get; set; }

    /// <summary>
    /// Binary snapshot read by DeserializeScriptData, which unloads the asset and sets this back to
    /// null after a successful read.
    /// </summary>
    public TextAsset ScriptDataFile { get; set; }

    /// <summary>
    /// Passed to LoadScreen at the end of LoadScript; Reset clears it to an empty string.
    /// </summary>
    public string ScreenToLoad { get; set; }

    /// <summary>
    /// Indexes ScreensLoadedDictionary directly with the active scene's prefix, so it throws
    /// KeyNotFoundException when that screen has not been loaded yet.
    /// </summary>
    public MAUScriptScreen CurrentScreen => ScreensLoadedDictionary[GetCurrentLevelName()];

    /// <summary>
    /// Carga el script desde los ficheros de script
    /// </summary>
    public void LoadScript()
    {
        bool useRawScriptFiles = false; //Esta flag indica que se están obteniendo los datos de fichero (true) o los datsos en bundle (false)

        //Comprobaciones iniciales
        if (ScriptFile == null)
        {
            Debug.LogError("ERROR - No se ha especificado el archivo de guión");
            // Stopping here matters because LoadCredits and LoadScreen both read ScriptFile's text
            // and would throw on a null asset.
            return;
        }


        //Carga del script de items
        if (ItemsScript == null)
        {
            // Each part has its own try, so a bad items file logs an error and the remaining parts
            // still load.
            try
            {
                XmlDocument doc = new XmlDocument();
                if (!useRawScriptFiles)
                    doc.LoadXml(ItemsScriptFile.text);
                else
                    doc.Load(Application.dataPath + "\\ScriptFiles\\Items.xml");

                // Assigned before parsing, so a failure inside Script_ParseHotspots leaves a
                // non-null, partly filled container that the null check above will not reload on a
                // later call.
                ItemsScript = new MAUScriptScreen("Items");

                XmlNodeList hotspotsList = doc.GetElementsByTagName("hotspot");
                // Passing "Item" makes each phrase row take its Screen from the hotspot's own
                // screen attribute instead of the container name.
                Script_ParseHotspots(ItemsScript, hotspotsList, "Item");

                if (Debug.isDebugBuild) Debug.Log("[MAUScript] Items loaded!");
            }
            catch (Exception e)
            {
                Debug.LogError("ERROR - Ha habido un error interpretando los items del script: " + e.Message);
            }
        }

        //Carga del script de conversaciones
        if (Conversations == null)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                if (!useRawScriptFiles)
                    doc.LoadXml(ConversationsFile.text);
                else
                    doc.Load(Application.dataPath + "\\ScriptFiles\\Conversations.xml");

                Conversations = new MAUScriptScreen("Conversations");

                XmlNodeList hotspotsList = doc.GetElementsByTagName("hotspot");
                // Rows parsed here get "Conv" as their Screen, which is also the name GetRows uses
                // to route lookups back to this container.
                Script_ParseHotspots(Conversations, hotspotsList, "Conv");

                if (Debug.isDebugBuild) Debug.Log("[MAUScript] Conversations loaded!");
            }
            catch (Exception e)
            {
                Debug.LogError("ERROR - Ha habido un error interpretando las conversaciones: " + e.Message);
            }
        }

        //Carga del script de strings generales
        if (GeneralStringsDictionary.Count == 0)
        {
            // The guard is Count == 0, so once any string has been added a later call skips this
            // block even if parsing stopped midway.
            try
            {
                XmlDocument doc = new XmlDocument();
                if (!useRawScriptFiles)
                    doc.LoadXml(GeneralStringsFile.text);
                else
                    doc.Load(Application.dataPath + "\\ScriptFiles\\GeneralStrings.xml");

                XmlNodeList stringList = doc.GetElementsByTagName("string");

                foreach (XmlElement element in stringList)
                {
                    MAUScriptGeneralString stringNode = new MAUScriptGeneralString();
                    // A missing key attribute gives an empty string key; Dictionary.Add below
                    // throws on a repeated key, which ends the loop through the catch and keeps
                    // the strings added so far.
                    stringNode.Key = element.GetAttribute("key");
                    stringNode.Character = element.GetAttribute("character");

                    XmlNode scriptCodeNode = element.SelectSingleNode("scriptcode");
                    if (scriptCodeNode != null)
                        stringNode.ScriptCode = scriptCodeNode.InnerText;

                    // Only languages listed by the language manager are read; a string element
                    // with no child for a language has no text for it, and GetTranslatedText then
                    // returns an empty string.
                    foreach (string lang in MAUWorld.Instance.LanguageManager.AvailableLanguages)
                    {
                        XmlNode langNode = element.SelectSingleNode(lang);
                        if (langNode != null)
                            stringNode.AddTranslatedText(lang, langNode.InnerText);
                    }

                    GeneralStringsDictionary.Add(stringNode.Key, stringNode);
                }

                if (Debug.isDebugBuild) Debug.Log("[MAUScript] GeneralStrings loaded!");
            }
            catch (Exception e)
            {
                Debug.LogError("ERROR - Ha habido un error interpretando las general strings: " + e.Message);
            }
        }

        //Carga los videos
        if (Videos == null)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                if (!useRawScriptFiles)
                    doc.LoadXml(VideosFile.text);
                else
                    doc.Load(Application.dataPath + "\\ScriptFiles\\Videos.xml");

                Videos = new MAUScriptVideos();

                XmlNodeList videosList = doc.GetElementsByTagName("hotspot");
                // Every hotspot element of the videos document is handed over in one list to
                // Videos.Create.
                Videos.Create(videosList);

                if (Debug.isDebugBuild) Debug.Log("[MAUScript] Videos loaded!");
            }
            catch (Exception e)
            {
                Debug.LogError("ERROR - Ha habido un error interpretando el fichero videos.xml: " + e.Message);
            }
        }


        // Credits are only searched for while still null; LoadCredits is not inside a try, so
        // malformed script XML throws out of LoadScript here.
        if (Credits == null)
        {
            if (!LoadCredits())
                Debug.LogError("[MAUScript] Error en la carga de los creditos");
        }


        //Carga las pantallas
        if (LoadScreen(ScreenToLoad))
        {
            Debug.Log("[MAUScript] Screen " + ScreenToLoad + " loaded!");
            // The ScriptLoadedOrUpdated event is sent only after screens load; an exception from
            // LoadScreen leaves LoadScript before this point.
            MAUMessaging.Send(GameEvent.ScriptLoadedOrUpdated);
        }
    }

    /// <summary>
    /// Reparses ScriptFile and adds each screen element whose name attribute is not yet a key in
    /// ScreensLoadedDictionary, so repeated calls only fill gaps and the first of two same-named
    /// screens wins. It returns true whenever the loop completes; XML or attribute parse errors
    /// throw instead of returning false, so callers such as GetRows check the dictionary afterwards
    /// to see whether the wanted screen exists.
    /// </summary>
    private bool LoadScreen(string screenName)
    {
        //Cargando el guion de pantallas
        Debug.LogWarning("[MAUScript] Ejecutando Script.LoadScreen() esto solo debe saltar en el arranque si se actualiza el guion");
        bool useRawScriptFiles = false; //Esta flag indica que se están obteniendo los datos de fichero (true) o los datsos en bundle (false)
        XmlDocument doc = new XmlDocument();
        if (!useRawScriptFiles)
            doc.LoadXml(ScriptFile.text);
        else
            doc.Load(Application.dataPath + "\\ScriptFiles\\Script.xml");

        //Obtiene la lista de pantallas
        XmlNodeList screenList = doc.GetElementsByTagName("screen");
        // GetElementsByTagName matches screen elements at any depth of the document, in document
        // order.
        foreach (XmlElement element in screenList)
        {
            string strScreenName = element.GetAttribute("name");
            if (ScreensLoadedDictionary.ContainsKey(strScreenName))
                continue;
            MAUScriptScreen currentScreen = new MAUScriptScreen(strScreenName);

            //Obtiene los hotspots de la pantalla
            XmlNodeList hotspotsList = element.GetElementsByTagName("hotspot");
            // Hotspot elements at any depth under this screen are parsed, and their rows take this
            // screen's name.
            Script_ParseHotspots(currentScreen, hotspotsList, strScreenName);

            //Añade la pantalla al detionary interno
            ScreensLoadedDictionary.Add(strScreenName, currentScreen);
        }

        return true;
    }

    /// <summary>
    /// Scans screen elements in document order and parses only the first one named X70 into
    /// Credits, returning true; when no screen has that name it returns false and Credits stays
    /// null.
    /// </summary>
    private bool LoadCredits()
    {
        bool useRawScriptFiles = false; //Esta flag indica que se están obteniendo los datos de fichero (true) o los datsos en bundle (false)
        XmlDocument doc = new XmlDocument();
        if (!useRawScriptFiles)
            doc.LoadXml(ScriptFile.text);
        else
            doc.Load(Application.dataPath + "\\ScriptFiles\\Script.xml");

        //Obtiene la lista de pantallas
        XmlNodeList screenList = doc.GetElementsByTagName("screen");
        foreach (XmlElement element in screenList)
        {
            string strScreenName = element.GetAttribute("name");

            //Si es la pantalla de los creditos, obtiene los hotpsots de la pantalla
            if (strScreenName.Equals("X70"))
            {
                Credits = new MAUScriptScreen(strScreenName);
                XmlNodeList hotspotsList = element.GetElementsByTagName("hotspot");
                Script_ParseHotspots(Credits, hotspotsList, strScreenName);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Builds one MAUScriptHotspot per hotspot element and stores it, together with all its phrase
    /// rows, into _saveTo. The isvideo, isconversation, allusedcount, showinventory and phraseid
    /// attributes go through bool.Parse or int.Parse, and GetAttribute returns an empty string for
    /// a missing attribute, so a missing or malformed value throws FormatException and stops the
    /// whole list; the exception reaches the caller.
    /// </summary>
    private void Script_ParseHotspots(MAUScriptScreen _saveTo, XmlNodeList _hotspotsList, string _strScreenName)
    {
        foreach (XmlElement hotspotEelement in _hotspotsList)
        {
            //Parsea el hotspot
            MAUScriptHotspot hotspotNode = new MAUScriptHotspot(hotspotEelement.GetAttribute("name"));
            hotspotNode.IsVideo = bool.Parse(hotspotEelement.GetAttribute("isvideo"));
            hotspotNode.IsConversation = bool.Parse(hotspotEelement.GetAttribute("isconversation"));
            hotspotNode.AllUsedCount = bool.Parse(hotspotEelement.GetAttribute("allusedcount"));
            hotspotNode.AllUsedCountOverride = hotspotEelement.GetAttribute("allusedcountoverride");
            hotspotNode.ScriptScreenName = hotspotEelement.GetAttribute("screen");
            XmlNode scriptCodeNode = hotspotEelement.SelectSingleNode("scriptcode");
            if (scriptCodeNode != null)
                hotspotNode.ScriptCode = scriptCodeNode.InnerText;

            //Obtiene los sub hotspot
            XmlNodeList subHotspotList = hotspotEelement.GetElementsByTagName("subhotspot");

            // Sub-hotspot elements are matched at any depth under the hotspot; AddSubHotspot logs
            // and drops a repeated name.
            foreach (XmlElement subHotspotElement in subHotspotList)
            {
                //Parsea el sub hotspot
                MAUScriptSubHotspot subHotSpotNode = new MAUScriptSubHotspot(subHotspotElement.GetAttribute("name"));
                subHotSpotNode.ShowInventory = bool.Parse(subHotspotElement.GetAttribute("showinventory"));
                subHotSpotNode.AllUsedCount = bool.Parse(subHotspotElement.GetAttribute("allusedcount"));
                subHotSpotNode.AllUsedCountOverride = subHotspotElement.GetAttribute("allusedcountoverride");
                subHotSpotNode.ScriptScreenName = subHotspotElement.GetAttribute("screen");
                XmlNode scriptCodeSubHotspotNode = subHotspotElement.SelectSingleNode("scriptcode");
                if (scriptCodeSubHotspotNode != null)
                    subHotSpotNode.ScriptCode = scriptCodeSubHotspotNode.InnerText;

                hotspotNode.AddSubHotspot(subHotSpotNode);
            }


            //Obtiene las frases del SubHotSpot
            XmlNodeList phrasesList = hotspotEelement.GetElementsByTagName("phrase");
            // Phrase elements are matched at any depth, including inside subhotspot elements, and
            // each phrase names its sub-hotspot through its own attribute rather than through
            // nesting.
            foreach (XmlElement pharseEelement in phrasesList)
            {
                MAUScriptRow rowNode = new MAUScriptRow();
                // Example: parsing Items with a hotspot whose screen is "Cave" gives rows with
                // Screen "Cave"; parsing a screen named Cave gives the same, while conversation
                // rows get "Conv".
                rowNode.Screen = _strScreenName == "Item" ? hotspotEelement.GetAttribute("screen") : _strScreenName;
                rowNode.Hotspot = hotspotNode.Name;
                rowNode.SubHotspot = pharseEelement.GetAttribute("subhotspot");
                rowNode.Action = pharseEelement.GetAttribute("action");
                // Must be a valid integer; it is later matched against the line numbers passed to
                // GetRow, PlayRows and the insert methods.
                rowNode.PharseID = int.Parse(pharseEelement.GetAttribute("phraseid"));
                rowNode.AudioKey = pharseEelement.GetAttribute("audiokey");
                rowNode.Character = pharseEelement.GetAttribute("character");
                // The row copies IsVideo from its parent hotspot rather than reading it from the
                // phrase.
                rowNode.IsVideo = hotspotNode.IsVideo;

                XmlNode scriptCodePhraseNode = pharseEelement.SelectSingleNode("scriptcode");
                if (scriptCodePhraseNode != null)
                    rowNode.ScriptCode = scriptCodePhraseNode.InnerText;

                // MAUScriptRow.AddTranslatedText uses Dictionary.Add, so a language listed twice
                // by AvailableLanguages would throw here.
                foreach (string lang in MAUWorld.Instance.LanguageManager.AvailableLanguages)
                {
                    XmlNode langNode = pharseEelement.SelectSingleNode(lang);
                    if (langNode != null)
                        rowNode.AddTranslatedText(lang, langNode.InnerText);
                }

                // Rows are added to the screen before the hotspot itself, in document order.
                _saveTo.AddRow(rowNode);
            }

            _saveTo.AddHotspot(hotspotNode);
        }
    }

    /// <summary>
    /// Returns null for an unknown key instead of throwing.
    /// </summary>
    public MAUScriptGeneralString GetGeneralString(string _strKey)
    {

        if (GeneralStringsDictionary.ContainsKey(_strKey))
            return GeneralStringsDictionary[_strKey];

        return null;
    }


    /// <summary>
    /// Returns upper case in both paths: the translation in the given or current language, or the
    /// key itself when the key is unknown or its translation is empty. Example: key "play" with no
    /// entry returns "PLAY".
    /// </summary>
    public string GetGeneralStringText(string _strKey, string _strLanguageCode = "")
    {
        if (GeneralStringsDictionary.ContainsKey(_strKey))
        {
            string strText = GeneralStringsDictionary[_strKey].GetTranslatedText(_strLanguageCode);
            if (string.IsNullOrEmpty(strText))
                strText = _strKey;
            return strText.ToUpper();
        }
        return _strKey.ToUpper();
    }

    /// <summary>
    /// Obtiene un hotspot de entre todos los cargados en el script
    /// </summary>
    /// <param name="_strName">Nombre del hotspot.</param>
    public MAUScriptHotspot GetHotspot(string _strName)
    {
        //Busca primero en la pantalla actual
        MAUScriptHotspot hotspot = CurrentScreen.GetHotspot(_strName);

        //Si no lo encuentra, busca en el resto de pantallas
        if (hotspot == null)
        {
            // The fallback walks every loaded screen in dictionary order, the current one
            // included, and stops at the first screen that has the hotspot.
            foreach (string strScreenKey in ScreensLoadedDictionary.Keys)
            {
                hotspot = ScreensLoadedDictionary[strScreenKey].GetHotspot(_strName);
                if (hotspot != null)
                    break;
            }
        }

        if (hotspot == null)
            Debug.LogWarning("[MAUScript][GetHotspot] WARNING: Hotspot " + _strName + " not found in Script");

        return hotspot;
    }

    /// <summary>
    /// Takes the active scene name up to the first underscore; example: "Cave_Night" gives "Cave",
    /// and a name without underscores is returned whole.
    /// </summary>
    public string GetCurrentLevelName()
    {
    	return SceneManager.GetActiveScene().name.Split('_')[0];
    }

    /// <summary>
    /// Obtiene las frases correspondientes a un hotspot
    /// </summary>
    /// <param name="_strHotspot">Nombre del hotspot</param>
    public MAUScriptRow[] GetRowsFromHotspot(string _strHotspot)
    {
        //Busca las filas en la pantalla actual
        MAUScriptRow[] rows = CurrentScreen.GetRowsFromHotspot(_strHotspot);

        //Si no se encuentran en la pantalla actual, se buscan en todo el script
        if (rows == null || (rows != null && rows.Length == 0))
        {
            foreach (string strScreenKey in ScreensLoadedDictionary.Keys)
            {
                // The current screen is skipped because it was already searched; the result can
                // still be null or empty when no screen has rows for the hotspot.
                if (ScreensLoadedDictionary[strScreenKey] == CurrentScreen)
                    continue;

                rows = ScreensLoadedDictionary[strScreenKey].GetRowsFromHotspot(_strHotspot);
                if (rows != null && rows.Length > 0)
                    break;
            }
        }
        return rows;
    }


    /// <summary>
    /// Routes by screenName: "Conv", "Item" and "Video" select the dedicated containers, so a real
    /// screen with one of those names is not reached here. Other names use the loaded screens, and
    /// an unknown name triggers LoadScreen before giving up with null. Screen branches return a new
    /// List, while the Video branch returns whatever GetRowsFromVideo gives.
    /// </summary>
    public List<MAUScriptRow> GetRows(string screenName, string hotspotName)
    {
        List<MAUScriptRow> rows = null;

        if (screenName == "Conv")
        {
            rows = new List<MAUScriptRow>(Conversations.GetRowsFromHotspot(hotspotName));
        }
        else if (screenName == "Item")
        {
            rows = new List<MAUScriptRow>(ItemsScript.GetRowsFromHotspot(hotspotName));
        }
        else if (screenName == "Video")
        {
            rows = Videos.GetRowsFromVideo(hotspotName);
        }
        else if (ScreensLoadedDictionary.ContainsKey(screenName))
        {
            rows = new List<MAUScriptRow>(ScreensLoadedDictionary[screenName].GetRowsFromHotspot(hotspotName));
        }
        else
        {
            //No estamos cargados, pero tampoco existe porque si no hubiera pasado por el if de arriba
            //Provar a cargarla
            if (LoadScreen(screenName) && ScreensLoadedDictionary.ContainsKey(screenName))
                rows = new List<MAUScriptRow>(ScreensLoadedDictionary[screenName].GetRowsFromHotspot(hotspotName));
            else
                return null;
        }

        return rows;
    }

    //Obtiene una fila en concreto del script
    public MAUScriptRow GetRow(string screenName, string hotspotName, string subHotspotName, string actionName, int line)
    {
        List<MAUScriptRow> rows = GetRows(screenName, hotspotName);
        if (rows == null)
            return null;

        foreach (MAUScriptRow row in rows)
        {
            if (row.SubHotspot == subHotspotName && row.Action == actionName && row.PharseID == line)
                return row;
        }

        return null;
    }

    //Reproduce todas las líneas sobre un hotspot, o ciertas líneas concretas
    public bool PlayRows(string screenName, string hotspotName, string subHotspotName, string actionName, params int[] lines)
    {
        //Obtiene las filas
        List<MAUScriptRow> rows = GetRows(screenName, hotspotName);
        if (rows == null)
            return false;

        //Si se ha especificado que solo se quieren ciertas líneas
        List<int> wantedLines = null;
        // An empty params array, as when no line numbers are passed, leaves wantedLines null so
        // every matching row is played.
        if (lines != null && lines.Length > 0)
            wantedLines = new List<int>(lines);

        //Las procesa añadiendolas al dictionary
        int iAddedCount = 0;
        foreach (MAUScriptRow row in rows)
        {
            if (row.SubHotspot == subHotspotName && row.Action == actionName)
            {
                if (wantedLines == null) //Si no están especificadas las líneas, reproduce todo lo que ha encontrado
                {
                    MAUDialogManager.Instance.AddRowToDialog(row);
                    iAddedCount++;
                }
                else //Si no, busca que la linea es de las wanted lines
                {
                    if (wantedLines.Contains(row.PharseID))
                    {
                        MAUDialogManager.Instance.AddRowToDialog(row);
                        iAddedCount++;
                    }
                }
            }
        }
        // True means at least one row was queued; false covers both a screen that could not be
        // found and no matching rows.
        return iAddedCount > 0;
    }

    //Reproduce todas las lineas sobre un hotspot, excluyendo líneas concretas
    public bool PlayRowsBut(string screenName, string hotspotName, string subHotspotName, string actionName, params int[] lines)
    {
        //Obtiene las filas
        List<MAUScriptRow> rows = GetRows(screenName, hotspotName);
        if (rows == null)
            return false;

        //Si se ha especificado que solo se quieren ciertas líneas
        List<int> wantedLines = null;
        if (lines != null && lines.Length > 0)
            wantedLines = new List<int>(lines);

        //Las procesa añadiendolas al dictionary
        int iAddedCount = 0;
        foreach (MAUScriptRow row in rows)
        {
            if (row.SubHotspot == subHotspotName && row.Action == actionName)
            {
                if (wantedLines == null) //Si no están especificadas las líneas, reproduce todo lo que ha encontrado
                {
                    MAUDialogManager.Instance.AddRowToDialog(row);
                    iAddedCount++;
                }
                else //Si están especificadas, busca que la línea NO se encuentre entre las líneas especificadas
                {
                    // Example: lines {2} with phrases 1, 2 and 3 queues 1 and 3; with no lines
                    // every matching row is queued, the same as PlayRows.
                    if (!wantedLines.Contains(row.PharseID))
                    {
                        MAUDialogManager.Instance.AddRowToDialog(row);
                        iAddedCount++;
                    }
                }
            }
        }
        return iAddedCount > 0;
    }

    //Inserta ciertas filas encontradas en la posición de reproducción en curso sin necesidad de copiar contenido.
    //Este método solo se debe usar en determinadas partes de la aplicación por la casuística que plantea
    public bool InsertRows(string screenName, string hotspotName, string subHotspotName, string actionName, params int[] lines)
    {
        //Obtiene las filas
        List<MAUScriptRow> rows = GetRows(screenName, hotspotName);
        if (rows == null)
            return false;

        //Si se ha especificado que solo se quieren ciertas líneas
        List<int> wantedLines = null;
        if (lines != null && lines.Length > 0)
            wantedLines = new List<int>(lines);

        int iAddedCount = 0;
        foreach (MAUScriptRow row in rows)
        {
            if (row.SubHotspot == subHotspotName && row.Action == actionName)
            {
                if (wantedLines == null || wantedLines.Contains(row.PharseID))
                {
                    // Each row goes through AddRowToDialogInCurrentPosition instead of
                    // AddRowToDialog, and the row passed is the script's own instance.
                    MAUDialogManager.Instance.AddRowToDialogInCurrentPosition(row);
                    iAddedCount++;
                }
            }
        }
        return iAddedCount > 0;
    }

    public bool InsertRowsTextOnly(string screenName, string hotspotName, string subHotspotName, string actionName, params int[] lines)
    {
        //Obtiene las filas
        List<MAUScriptRow> rows = GetRows(screenName, hotspotName);
        if (rows == null)
            return false;

        //Si se ha especificado que solo se quieren ciertas líneas
        List<int> wantedLines = null;
        if (lines != null && lines.Length > 0)
            wantedLines = new List<int>(lines);

        int iAddedCount = 0;
        foreach (MAUScriptRow row in rows)
        {
            if (row.SubHotspot == subHotspotName && row.Action == actionName)
            {
                if (wantedLines == null || wantedLines.Contains(row.PharseID))
                {
                    // A text-only clone is inserted instead of the script row, so it carries
                    // PharseID 9999 and no ScriptCode while keeping the translations and audio
                    // key.
                    MAUDialogManager.Instance.AddRowToDialogInCurrentPosition(row.CloneRowOnlyText());
                    iAddedCount++;
                }
            }
        }
        return iAddedCount > 0;
    }

    /// <summary>
    /// Empties the loaded screens and general strings and nulls Videos, ItemsScript and
    /// Conversations so the next LoadScript parses them again; Credits and the scriptData instance
    /// are left as they are.
    /// </summary>
    public void Reset()
    {
        ScreenToLoad = string.Empty;

        ScreensLoadedDictionary.Clear();
        GeneralStringsDictionary.Clear();
        Videos = null;
        ItemsScript = null;
        Conversations = null;

        System.GC.Collect();
    }


    /// <summary>
    /// Returns a loaded screen; only with forceLoad does it reparse ScriptFile through LoadScreen,
    /// and a name still absent afterwards logs an error and returns null.
    /// </summary>
    public MAUScriptScreen GetScreen(string _strScreenCode, bool forceLoad = false)
    {
        if (ScreensLoadedDictionary.ContainsKey(_strScreenCode))
            return ScreensLoadedDictionary[_strScreenCode];

        if (forceLoad && LoadScreen(_strScreenCode) && ScreensLoadedDictionary.ContainsKey(_strScreenCode))
            return ScreensLoadedDictionary[_strScreenCode];

        Debug.LogError("[MAUScript] ERROR: Screen with code " + _strScreenCode + "not loaded!");
        return null;

    }

    /// <summary>
    /// Looks in the items container for the hotspot's row with PharseID 0 and Action "None" and
    /// returns its display text in the current language, or an empty string when no such row
    /// exists.
    /// </summary>
    public string GetTranslatedItemName(string ItemName)
    {
        List<MAUScriptRow> rows = null;

        rows = new List<MAUScriptRow>(ItemsScript.GetRowsFromHotspot(ItemName));

        foreach (MAUScriptRow row in rows)
        {
            if (row.PharseID == 0 && row.Action == "None")
                return row.GetTranslatedText(string.Empty);
        }

        return string.Empty;
    }

    // Metodo para serializar objeto de juego y guardarlo en un fichero binario
    public void SerializeScriptData()
    {
        Debug.LogWarning("[MAUScript] Serializando el script del juego a binario");

        // Writes the whole scriptData graph, including screens, general strings, items,
        // conversations, videos and credits, to ScriptData.bytes under the project's Resources
        // folder with a 65536-byte buffer.
        FileStream file = File.Create(Application.dataPath + "\\Resources\\GameScripts\\ScriptData.bytes", 65536);
        try
        {
            BinaryFormatter formatterBW = new BinaryFormatter();
            formatterBW.Serialize(file, scriptData);
        }
        catch (Exception e)
        {
            Debug.LogError("[MAUScript] Error serializando el script: " + e.Message);
        }
        finally
        {
            // Closing in finally releases the file even when serialization throws.
            file.Close();
        }

        // The timestamp file is written after the try, so it is updated with the current local
        // time even when serialization logged an error.
        string contentDate = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm");
        System.IO.File.WriteAllText(Application.dataPath + "\\Resources\\GameScripts\\BINDate.txt", contentDate);
    }

    /// <summary>
    /// Replaces scriptData with the object graph stored in ScriptDataFile, then unloads that asset
    /// and clears the reference. Any failure, including a null ScriptDataFile on a second call,
    /// installs an empty MAUScriptData, after which LoadScript has to parse every part from XML.
    /// </summary>
    public void DeserializeScriptData()
    {
        Debug.Log("[MAUScript] Deserializando el script del juego desde binario");

        BinaryFormatter bFormatter = new BinaryFormatter();
        Stream dataStream = null;

        try
        {
            dataStream = new MemoryStream(ScriptDataFile.bytes);
            scriptData = (MAUScriptData)bFormatter.Deserialize(dataStream);
            dataStream.Close();
            Resources.UnloadAsset(ScriptDataFile);
            ScriptDataFile = null;
        }
        catch (Exception e)
        {
            Debug.LogError("[MAUScript] Error deserializando el script: " + e.Message);
            scriptData = new MAUScriptData();
        }
    }

}

/// <summary>
/// Everything the script holds, in one serializable graph; both dictionaries start empty so the
/// Count check in LoadScript works on a fresh instance.
/// </summary>
[Serializable]
public class MAUScriptData
{
    public Dictionary<string, MAUScriptScreen> m_vScreensLoadedDictionary = new Dictionary<string, MAUScriptScreen>();
    public Dictionary<string, MAUScriptGeneralString> m_vGeneralStringsDictionary = new Dictionary<string, MAUScriptGeneralString>();

    public MAUScriptScreen ItemsScript { get; set; }

    public MAUScriptScreen Conversations { get; set; }

    public MAUScriptVideos Videos { get; set; }

    public MAUScriptScreen Credits { get; set; }
}

/// <summary>
/// A keyed string with optional character and script code, plus one text per language code.
/// </summary>
[Serializable]
public class MAUScriptGeneralString
{
    public string Key { get; set; }
    public string Character { get; set; }

    public string ScriptCode { get; set; }

    Dictionary<string, string> vTranslatedTextDictionary = new Dictionary<string, string>();

    public void AddTranslatedText(string _strLanguageCode, string _strText)
    {
        // The first text added for a language wins; later ones are ignored without any error.
        if (!vTranslatedTextDictionary.ContainsKey(_strLanguageCode))
            vTranslatedTextDictionary.Add(_strLanguageCode, _strText);
    }

    public string GetTranslatedText(string _strLanguageCode = "")
    {
        // An empty code means the language manager's current language; a language with no text
        // gives an empty string, which GetGeneralStringText turns into the key.
        if (_strLanguageCode == string.Empty)
            _strLanguageCode = MAUWorld.Instance.LanguageManager.CurrentLanguage;

        if (vTranslatedTextDictionary.ContainsKey(_strLanguageCode))
            return vTranslatedTextDictionary[_strLanguageCode];

        return string.Empty;
    }
}

/// <summary>
/// A named hotspot with flags and script code read from XML, and its sub-hotspots keyed by name.
/// </summary>
[Serializable]
public class MAUScriptHotspot
{
    public MAUScriptScreen Screen { get; set; }

    public string Name { get; set; }

    public bool IsVideo { get; set; }

    public bool IsConversation { get; set; }

    public string ScriptCode { get; set; }

    //Como leer esta variable: Si se usa el hotspot varias veces (AllUsedCount), lo importante es en qué argumento del campo AllUsedCountOverride estoy
    //Esta vaiable me dice si el argumento correspondiente está usado, o no
    public bool AllUsedCount { get; set; }
    public string AllUsedCountOverride { get; set; }

    public string ScriptScreenName { get; set; }

    Dictionary<string, MAUScriptSubHotspot> vSubHotspotsDictionary = new Dictionary<string, MAUScriptSubHotspot>();

    /// <summary>
    /// Exposes the live dictionary, so callers can change the hotspot's sub-hotspots directly.
    /// </summary>
    public Dictionary<string, MAUScriptSubHotspot> SubHotspots => vSubHotspotsDictionary;

    public MAUScriptHotspot(string _strName)
    {
        Name = _strName;
    }

    public void AddSubHotspot(MAUScriptSubHotspot _subHotSpot)
    {
        if (!vSubHotspotsDictionary.ContainsKey(_subHotSpot.Name))
        {
            // The back-reference to this hotspot is set only when the sub-hotspot is accepted.
            _subHotSpot.Hotspot = this;
            vSubHotspotsDictionary.Add(_subHotSpot.Name, _subHotSpot);
        }
        else
        {
            Debug.LogError("ERROR - Intentando añadir SubHostpot " + _subHotSpot.Name + " previamente creado en el mismo hotspot! " + Name);
        }
    }

    public string[] GetSubHotspotNames()
    {
        // Copies the keys into a new array, so changing the array does not touch the dictionary.
        string[] data = new string[vSubHotspotsDictionary.Keys.Count];
        vSubHotspotsDictionary.Keys.CopyTo(data, 0);
        return data;
    }

    public MAUScriptSubHotspot GetSubHotspot(string _strName)
    {
        return vSubHotspotsDictionary.ContainsKey(_strName) ? vSubHotspotsDictionary[_strName] : null;
    }
}

/// <summary>
/// One phrase line: its address within the script, speaker, script code and one text per language,
/// with helpers for display text, audio key and quotes.
/// </summary>
[Serializable]
public class MAUScriptRow
{
    string audioKey;
    public string AudioKey
    {
        get
        {
            // A null or empty key is rebuilt on read from the row's address, so rows parsed
            // without an audiokey attribute still get one.
            if (string.IsNullOrEmpty(audioKey))
                BuildAudioKey();
            return audioKey;
        }
        set => audioKey = value;
    }

    /// <summary>
    /// Example: Screen "Cave", Hotspot "Door", SubHotspot "Open", Action "Look" and PharseID 2 give
    /// "Cave_Door_Open_Look_2"; BuildAudioKey produces the same format.
    /// </summary>
    public string Key => Screen + "_" + Hotspot + "_" + SubHotspot + "_" + Action + "_" + PharseID;

    public string Screen { get; set; }

    public string Hotspot { get; set; }

    public string SubHotspot { get; set; }

    public string Action { get; set; }

    public int PharseID { get; set; }

    public string Character { get; set; }

    public string Viewport { get; set; }

    public string ScriptCode { get; set; }

    public bool IsVideo { get; set; }

    Dictionary<string, string> vTranslatedTextDictionary = new Dictionary<string, string>();

    public MAUScriptRow()
    {
        // -1 marks a row whose phrase id was never set; parsing overwrites it from the phraseid
        // attribute.
        PharseID = -1;
    }

    public void AddTranslatedText(string _strLanguageCode, string _strText)
    {
        // Unlike general strings, a second text for the same language throws ArgumentException.
        vTranslatedTextDictionary.Add(_strLanguageCode, _strText);
    }

    /// <summary>
    /// Display text: removes every [..] section, then every --..-- section, upper-cases, turns the
    /// middle dot into x and trims. Example: "Hi [laughs] there --aside-- !" becomes "HI  THERE
    /// !", with the inner double spaces kept because Trim only touches the ends.
    /// </summary>
    public string GetTranslatedText(string _strLanguageCode = "")
    {
        if (_strLanguageCode == string.Empty)
            _strLanguageCode = MAUWorld.Instance.LanguageManager.CurrentLanguage;

        if (vTranslatedTextDictionary.ContainsKey(_strLanguageCode))
        {
            string str = string.Empty;
            string strTranslatedText = vTranslatedTextDictionary[_strLanguageCode];

            //Elimina los [] (serán las citas, en principio)
            do
            {
                str = StringExtension.Between(strTranslatedText, "[", "]");
                if (!string.IsNullOrEmpty(str))
                    strTranslatedText = strTranslatedText.Replace("[" + str + "]", string.Empty);

            } while (!string.IsNullOrEmpty(str));

            //Elimina los -- (serán acotaciones, en principio)
            do
            {
                str = StringExtension.Between(strTranslatedText, "--", "--");
                if (!string.IsNullOrEmpty(str))
                    strTranslatedText = strTranslatedText.Replace("--" + str + "--", string.Empty);

            } while (!string.IsNullOrEmpty(str));

            strTranslatedText = strTranslatedText.ToUpper();
            // Runs after ToUpper, so the inserted x stays lowercase in the returned text.
            strTranslatedText = strTranslatedText.Replace('·', 'x');

            return strTranslatedText.Trim();
        }

        return string.Empty;
    }

    /// <summary>
    /// Returns the stored text untouched, with brackets, dashes and original case kept.
    /// </summary>
    public string GetTranslatedTextWithQuotes(string _strLanguageCode = "")
    {
        if (_strLanguageCode == string.Empty)
            _strLanguageCode = MAUWorld.Instance.LanguageManager.CurrentLanguage;

        if (vTranslatedTextDictionary.ContainsKey(_strLanguageCode))
            return vTranslatedTextDictionary[_strLanguageCode];

        return string.Empty;
    }

    public string GetAudioText()
    {
        // Uses the audio language, which can differ from the display language used by
        // GetTranslatedText.
        return GetTranslatedTextWithQuotes(MAUWorld.Instance.LanguageManager.currentAudioLanguage);
    }

    public void BuildAudioKey()
    {
        // Goes through the AudioKey setter, so the built key replaces whatever was stored.
        AudioKey = Screen + "_" + Hotspot + "_" + SubHotspot + "_" + Action + "_" + PharseID;
    }

    /// <summary>
    /// Copies the row's address and speaker but sets PharseID to 9999 and ScriptCode to empty. The
    /// translation dictionary is the same instance as the source's, so text added to one shows in
    /// both. AudioKey is read from the source, so an empty key is built from the source's real
    /// phrase id, not 9999.
    /// </summary>
    public MAUScriptRow CloneRowOnlyText()
    {
        MAUScriptRow row = new MAUScriptRow();
        row.Screen = Screen;
        row.Hotspot = Hotspot;
        row.SubHotspot = SubHotspot;
        row.Action = Action;
        row.PharseID = 9999;
        row.Character = Character; ;
        row.Viewport = Viewport;
        row.ScriptCode = string.Empty;
        row.IsVideo = IsVideo;
        row.vTranslatedTextDictionary = vTranslatedTextDictionary;
        row.AudioKey = AudioKey;
        return row;
    }

    /// <summary>
    /// Pulls each bracketed section from the audio-language text, in order, with the row's
    /// character and a position ratio: the index of the first [ divided by the length of the text
    /// after that section was removed. Example: "ab[x]cd" gives quote "x" at 2 / 4 = 0.5.
    /// </summary>
    public List<QuoteInfo> ExtractQuotes()
    {
        List<QuoteInfo> quotes = new List<QuoteInfo>();

        string strTranslatedText = GetAudioText();
        string str = string.Empty;

        do
        {
            str = StringExtension.Between(strTranslatedText, "[", "]");

            if (!string.IsNullOrEmpty(str))
            {
                int posIndex = strTranslatedText.IndexOf("[");
                strTranslatedText = strTranslatedText.Replace("[" + str + "]", string.Empty);
                // Earlier quotes are already removed, so each position is measured in the text
                // without them; Replace also drops repeated copies of the same quote, which then
                // yield a single entry.
                quotes.Add(new QuoteInfo(Character, str, (float)posIndex / strTranslatedText.Length));
            }

        } while (!string.IsNullOrEmpty(str));

        return quotes;
    }
}

public static class StringExtension
{
    /// <summary>
    /// Returns the text between the first findfrom and the next findto after it, or empty when
    /// either is missing. Example: "hi --aside-- there" with "--" and "--" finds start 3, searches
    /// from 5, ends at 10 and returns "aside".
    /// </summary>
    public static string Between(this string src, string findfrom, string findto)
    {
        int start = src.IndexOf(findfrom);
        int end = start < 0 ? -1 : src.IndexOf(findto, start + findfrom.Length);
        if (start >= 0 && end >= 0)
        {
            string result = src.Substring(start + findfrom.Length, end - start - findfrom.Length);
            return result;
        }
        else
            return string.Empty;
    }
}

/// <summary>
/// Holds one quote from ExtractQuotes; offsetSeconds receives the position ratio computed there, a
/// fraction of the text length.
/// </summary>
public class QuoteInfo
{
    public string characterName;
    public string quote;
    public float offsetSeconds;

    public QuoteInfo() { }
    public QuoteInfo(string c, string q, float o)
    {
        characterName = c;
        quote = q;
        offsetSeconds = o;
    }
}
