/*
 * Captures the main camera's view into a render texture and shows it on a veil quad in front of
 * this object's orthographic camera, with an animated tint, while a separate fade quad's color
 * animates toward black or clear. SetVisible captures a frame and starts the veil tint. Update
 * applies both animated colors each frame, and when the veil animation finishes it moves Showing
 * to Visible, turning the main camera off so the frozen image stands in for it, or moves Hidding
 * to Hidden. The rt property creates the texture lazily, and resolution-change events rebuild it.
 * Listeners added in Awake are removed in OnDestroy.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class MAUVeil : MonoBehaviour
{
    public float extraVeilScale = 1.1f;
    public Camera orthoCamera;
    public MeshRenderer meshRendererVeil;
    public MeshRenderer meshRendererFade;
    MAUAnimatedColor aniVeil;
    MAUAnimatedColor aniFade;
    /// <summary>
    /// Changes only through SetVisible, Update and OnLevelWasLoaded; OnApplicationFocus reads it to
    /// decide whether the frozen image must be re-captured.
    /// </summary>
    UIElementState state = UIElementState.Hidden;
    public Camera mainCamera;
    public TweenScale tween;
    /// <summary>
    /// Copy of the veil quad's scale as last set by ChangeResolution.
    /// </summary>
    Vector3 veilScale;
    public AnimationCurve scaleIn;
    public AnimationCurve scaleOut;

    public UIElementState State
    {
        get { return state; }
    }

    private void Awake()
    {
        mainCamera = Camera.main;
        // Both quads use sharedMaterial, so these colors apply to every renderer that shares those
        // materials: the veil starts invisible and the fade quad starts fully black.
        meshRendererVeil.sharedMaterial.color = Color.clear;
        meshRendererFade.sharedMaterial.color = Color.black;
        MAUMessaging.AddListener(GameEvent.ResolutionChange, OnResolutionChange);
        MAUMessaging.AddListener(GameEvent.ConversationViewportsClosed, OnCloseConversation);
    }

    /// <summary>
    /// Rebuilds the capture texture at width x height with point filtering and fits the veil quad
    /// to the orthographic view. Height is 2 * orthographicSize and width is that times aspect,
    /// both scaled by extraVeilScale. For example, size 5, aspect 1.778 and scale 1.1 give about
    /// 19.56 x 11.
    /// </summary>
    public void ChangeResolution(Rect gameRect, int width, int height)
    {
        if (rt != null)
        {
            rt.Release();
            rt = null;
        }      

        rt = new RenderTexture(width, height, 24, RenderTextureFormat.ARGB32);
        rt.filterMode = FilterMode.Point;
        meshRendererVeil.sharedMaterial.mainTexture = rt;

        orthoCamera.rect = gameRect;

        meshRendererVeil.transform.localScale = new Vector3(orthoCamera.aspect * orthoCamera.orthographicSize * 2 * extraVeilScale, orthoCamera.orthographicSize * 2 * extraVeilScale, 0.1f);

        veilScale = meshRendererVeil.transform.localScale;
    }

    void OnLevelWasLoaded(int level)
    {
        // A new scene brings a new Camera.main. The state is reset to Hidden with no running
        // animations, and the main camera is re-enabled in case the veil had disabled it.
        mainCamera = Camera.main;
        meshRendererVeil.sharedMaterial.color = Color.clear;
        meshRendererFade.sharedMaterial.color = Color.black;
        mainCamera.enabled = true;
        state = UIElementState.Hidden;
        aniVeil = null;
        aniFade = null;
    }


    // Use this for initialization
    void Start()
    {
        SetClearColor();
        orthoCamera = GetComponent<Camera>();
        // Places the veil one unit ahead of the orthographic camera along z.
        meshRendererVeil.transform.position = orthoCamera.transform.position + new Vector3(0, 0, 1f);
        Vector3 baseRes = new Vector3(orthoCamera.aspect * orthoCamera.orthographicSize * 2, orthoCamera.orthographicSize * 2, 1);
    }

    private RenderTexture m_rt;

    /// <summary>
    /// Creates the texture on first access at the current game screen size. The backing field is
    /// set before mainTexture is assigned, so the nested rt read returns that field.
    /// </summary>
    RenderTexture rt {
        get{
            if (m_rt == null) {
                m_rt = new RenderTexture((int)MAUResolutionManager.GameScreenRect.width,(int)MAUResolutionManager.GameScreenRect.height, 24, RenderTextureFormat.ARGB32);
                m_rt.filterMode = FilterMode.Point;
                meshRendererVeil.sharedMaterial.mainTexture = rt;
            }
            
            return m_rt;
        }
        set {
            m_rt = value;
        }
    }

    void OnDestroy()
    {
        if (rt != null)
        {
            rt.Release();
            rt = null;
        }
        MAUMessaging.RemoveListener(GameEvent.ResolutionChange, OnResolutionChange);
        MAUMessaging.RemoveListener(GameEvent.ConversationViewportsClosed, OnCloseConversation);

    }


    Color clearColor;

    void SetClearColor()
    {        
        clearColor = Color.clear;
    }

    /// <summary>
    /// Expects three parameters: param[0] is a nullable game Rect and param[1] is a Rect whose
    /// width and height size the texture. param[2] is not read, and the handler returns false in
    /// every case.
    /// </summary>
    bool OnResolutionChange(GameEvent gameEvent, object[] param)
    {
        if (param.Length == 3)
        {
            Rect? gameRect = (Rect?)param[0];
            Rect screenSize = (Rect)param[1];
            if (gameRect != null && gameRect.HasValue)
            {
                ChangeResolution(gameRect.Value, (int)screenSize.width, (int)screenSize.height);
            }
        }
        return false;
    }

    bool OnCloseConversation(GameEvent gameEvent, object[] param)
    {
        // Puts the capture texture back on the veil, in case SetLastFrameOfVideo replaced it.
        meshRendererVeil.material.mainTexture = rt;
        return false;
    }

    void Update()
    {
        if (aniFade != null)
        {
            // Once IsDone is true, the animation is dropped without another color write, so the
            // quad keeps the last value written while it was running.
            if (!aniFade.IsDone)
            {
                meshRendererFade.sharedMaterial.color = aniFade.Value;
            }
            else
            {
                aniFade = null;
            }
        }


        if (aniVeil != null)
        {
            if (!aniVeil.IsDone)
            {
                meshRendererVeil.sharedMaterial.color = aniVeil.Value;
            }
            else
            {
                if (state == UIElementState.Hidding) { state = UIElementState.Hidden; }
                else if (state == UIElementState.Showing)
                {
                    state = UIElementState.Visible;
                    // The veil now shows a frozen frame of the main camera, so the live camera
                    // stops rendering.
                    mainCamera.enabled = false;
                }
                aniVeil = null;
            }
        }

        ControlDebugScreenShot();
              
    }


    public void Fade(Color color, float time)
    {
        // Each new fade starts from the running animation's current value if there is one, so a
        // retarget continues from where the quad is rather than jumping.
        aniFade = new MAUAnimatedColor(aniFade == null ? meshRendererFade.sharedMaterial.color : aniFade.Value, color, time) { EasingType = MAUEasingType.CubicEaseOut };
    }

    // Fade In to the clear color
    public void FadeIn(float time = 0.3f)
    {
        aniFade = new MAUAnimatedColor(aniFade == null ? meshRendererFade.sharedMaterial.color : aniFade.Value, clearColor, time) { EasingType = MAUEasingType.CubicEaseIn };
    }

    // Fade Out to black
    public void FadeOut(float time = 0.3f, float delay = 0f)
    {
        if (delay > 0)
        {
            StartCoroutine(FadeOutDelay(time, delay));
        }
        else
        {
            aniFade = new MAUAnimatedColor(aniFade == null ? meshRendererFade.sharedMaterial.color : aniFade.Value, Color.black, time) { EasingType = MAUEasingType.CubicEaseOut };
        }
    }

    IEnumerator FadeOutDelay(float time, float delay)
    {
        yield return new WaitForSeconds(delay);
        // The start color is read after the delay, so any fade started during the wait is taken
        // over smoothly.
        aniFade = new MAUAnimatedColor(aniFade == null ? meshRendererFade.sharedMaterial.color : aniFade.Value, Color.black, time) { EasingType = MAUEasingType.CubicEaseOut };
    }

    public void SetVisible(bool value, float time)
    {
        if (value)
        {
            // Showing from Hidden or Hidding captures a fresh frame, then tints the veil toward
            // opaque gray 0.4.
            if (state == UIElementState.Hidden || state == UIElementState.Hidding)
            {
                TakeScreenShot();

                // Dispara en la confesion. aniVeil puede ser no nulo
                aniVeil = new MAUAnimatedColor(aniVeil == null ? meshRendererVeil.sharedMaterial.color : aniVeil.Value, new Color(0.4f, 0.4f, 0.4f, 1), time) { EasingType = MAUEasingType.CubicEaseOut };

                state = UIElementState.Showing;
            }
        }
        else
        {
            if (state == UIElementState.Visible || state == UIElementState.Showing)
            {
                // The main camera is re-enabled right away, so the live view is back behind the
                // veil while it fades to clearColor.
                aniVeil = new MAUAnimatedColor(aniVeil == null ? new Color(0.4f, 0.4f, 0.4f, 1) : aniVeil.Value, clearColor, time) { EasingType = MAUEasingType.CubicEaseIn };
                if (mainCamera != null)
                {
                    mainCamera.enabled = true;
                }

                state = UIElementState.Hidding;
            }
        }
    }

    public void FreezeScreen()
    {
        TakeScreenShot();
        mainCamera.enabled = false;
    }

    public void UnFreezeScreen()
    {
        mainCamera.enabled = true;
    }

    public void TakeScreenShot()
    {
        if (mainCamera == null)
        {
            return;
        }

        // The antialiasing effect is turned off for this one render and turned back on afterwards.
        UnityStandardAssets.ImageEffects.Antialiasing aa = mainCamera.gameObject.GetComponent<UnityStandardAssets.ImageEffects.Antialiasing>();
        if (aa != null) { aa.enabled = false; }

        Rect pixelRect = mainCamera.pixelRect;
        // The camera's pixel rect is widened to the full screen for the render so the capture
        // fills the texture, then restored.
        mainCamera.pixelRect = new Rect(0, 0, Screen.width, Screen.height);
        mainCamera.targetTexture = rt;
        mainCamera.Render();
        mainCamera.targetTexture = null;
        mainCamera.pixelRect = pixelRect;

        if (aa != null) { aa.enabled = true; }
    }

    /// <summary>
    /// Does the same render-into-rt as TakeScreenShot, but for any camera, with no null check and
    /// no antialiasing toggle.
    /// </summary>
    public void ScreenShot(Camera cam)
    {
        Rect pixelRect = cam.pixelRect;
        cam.pixelRect = new Rect(0, 0, Screen.width, Screen.height);
        cam.targetTexture = rt;
        cam.Render();
        cam.targetTexture = null;
        cam.pixelRect = pixelRect;
    }


    void ControlDebugScreenShot()
    {
    }

    IEnumerator DisableUIAndTakeScreenShot()
    {
        // The UI is hidden for one frame so the saved image leaves it out. The image is captured
        // at twice the size into a file named by a new GUID, then the UI is restored a frame
        // later.
        MAUWorld.Instance.UIController.gameObject.SetActive(false);
        yield return null;
        Application.CaptureScreenshot(System.Guid.NewGuid() + ".png", 2);
        yield return null;
        MAUWorld.Instance.UIController.gameObject.SetActive(true);
    }

    /// <summary>
    /// Converts a RenderTexture to a texture2D
    /// </summary>
    public Texture2D TakeScreenshotToTexture2D()
    {        
        TakeScreenShot();

        // Copiamos a memoria
        RenderTexture oldRenderTexture = RenderTexture.active;
        // ReadPixels copies from RenderTexture.active, so rt is made active for the copy and the
        // previous target is restored. RGB24 drops alpha, and the caller owns the returned
        // texture.
        RenderTexture.active = rt;
        Texture2D texture = new Texture2D(rt.width, rt.height, TextureFormat.RGB24, false);
        texture.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
        texture.Apply();

        RenderTexture.active = oldRenderTexture;

        return texture;
    }

    public void SetLastFrameOfVideo(string m_VideoName)
    {
        // Looks for a Resources texture at Movies/<name>EndFrame and falls back to the capture
        // texture. The gray tint is applied in both cases.
        if (Resources.Load<Texture>("Movies/" + m_VideoName + "EndFrame") != null)
        {
            meshRendererVeil.material.mainTexture = Resources.Load<Texture>("Movies/" + m_VideoName + "EndFrame");
        }
        else
        {
            meshRendererVeil.material.mainTexture = rt;
        }
        meshRendererVeil.sharedMaterial.color = new Color(0.4f, 0.4f, 0.4f, 1);
    }

    public void SetLastFrameOfVideo(Texture t)
    {
        // The gray tint is set only when a texture is given; with null, the capture texture is
        // restored and the color is left as it was.
        if (t != null)
        {
            meshRendererVeil.material.mainTexture = t;
            meshRendererVeil.sharedMaterial.color = new Color(0.4f, 0.4f, 0.4f, 1);
        }
        else
        {
            meshRendererVeil.material.mainTexture = rt;
        }
    }

    public void ClearLastFrameOfVideo()
    {
        meshRendererVeil.material.mainTexture = rt;
    }



    void OnApplicationFocus(bool focusStatus)
    {
        // If the render texture has lost its contents when focus returns while the veil is shown,
        // the main camera renders one new capture and is then turned off again.
        if (focusStatus && !rt.IsCreated())
        {
            if (state == UIElementState.Showing || state == UIElementState.Visible)
            {
                if (mainCamera == null)
                {
                    return;
                }

                mainCamera.enabled = true;
                TakeScreenShot();
                orthoCamera.clearFlags = CameraClearFlags.Skybox;
                orthoCamera.clearFlags = CameraClearFlags.Depth;
                mainCamera.enabled = false;
            }
        }
    }
}
