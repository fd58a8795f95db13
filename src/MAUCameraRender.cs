/*
 * Turns the main camera and the UI camera into off-screen render textures and composites them with
 * OnGUI, along with the open viewports, so it can control layout, tint and fades. Each frame,
 * Update rebuilds the textures when the resolution or a camera target changes and advances any
 * running fade. OnGUI then draws three layers in order: the main render, the viewports, and the UI
 * render. Fade sets the per-layer target colors that Update interpolates. ShowVeil and HideVeil
 * override the main layer's tint until a hide finishes. Registration with MAUWorld in Start lets
 * other code reach the instance.
 */
using UnityEngine;

public class MAUCameraRender : MonoBehaviour 
{
    /// <summary>
    /// Layout of the main render in screen pixels. SetupRenderTexture recomputes these values, so
    /// values set in the inspector are overwritten.
    /// </summary>
    public float m_Y;
    public float m_Width;
    public float m_Height;

    public float YOffset { get { return m_Y; } }

    /// <summary>
    /// Countdown in seconds during which OnGUI draws nothing. It is reset on every level load.
    /// </summary>
    float m_fTimeBeforeRender = MAUConstants.TIME_BEFORE_RENDER;

    /// <summary>
    /// Targets owned by this component. They are released and destroyed before being replaced.
    /// </summary>
    private RenderTexture m_Rendered;
    private RenderTexture m_UIRendered;

    /// <summary>
    /// Size used for the last rebuild. The height stored here is the derived 16:9 height, not
    /// Screen.height.
    /// </summary>
    private int m_iLastWidth;
    private int m_iLastHeight;

    private Camera m_UICamera;

    private Camera m_RendererCamera;

    // FADE
    float m_fFadeDuration;
    /// <summary>
    /// Fade progress, running from 0 to 1 and advanced by deltaTime / m_fFadeDuration each frame.
    /// </summary>
    float m_fFadeLerpT;
    Color m_OriginalColor = Color.white;
    Color m_FadeColor = Color.white;
    bool m_bFadeMainCamera;
    bool m_bFadeViewports;
    bool m_bFadeUI;

    // FADE COLORS
    Color m_MainCameraColor = Color.white;
    Color m_ViewportsColor = Color.white;
    Color m_UIColor = Color.white;

    /// <summary>
    /// While non-null, this animated color replaces m_MainCameraColor as the tint of the main
    /// layer.
    /// </summary>
    MAUAnimatedColor aniVeil;
    /// <summary>
    /// True when aniVeil is animating back toward the main color, so OnGUI may drop it once it is
    /// done.
    /// </summary>
    bool m_bHidingVeil;

    // Use this for initialization
    void Start () 
    {
        m_RendererCamera = GetComponent<Camera>();
        m_RendererCamera.backgroundColor = Color.black;
        if(MAUWorld.isLoaded)
        {
            // Registration only happens if MAUWorld already exists when Start runs.
            MAUWorld.Instance.CameraRender = this;
        }
    }

    void OnLevelWasLoaded(int _iLevel)
    {
        // Hides the render again for a fixed time after each scene load.
        m_fTimeBeforeRender = MAUConstants.TIME_BEFORE_RENDER;
    }

    // Update is called once per frame
    void Update () 
    {
        // While a level is loading (except during a conversation load), the method returns before
        // the countdown ticks and before the textures or fades are touched.
        if(Application.isLoadingLevel && !MAUWorld.Instance.IsLoadingConversation) 
        {
            m_RendererCamera.backgroundColor = Color.black;
            return;
        }

        if (m_fTimeBeforeRender > 0.0f)
        {
            m_fTimeBeforeRender -= Time.deltaTime;
        }

        // Get UICamera if it is not already assigned
        if(m_UICamera == null)
        {
            // The lookup by tag repeats every frame until a camera tagged UICamera exists.
            GameObject objUICamera = GameObject.FindGameObjectWithTag("UICamera");
            if(objUICamera != null)
            {
                m_UICamera = objUICamera.GetComponent<Camera>();
            }
        }
        
        // Rebuilding runs before the fade step, so a resize and a fade in the same frame do not
        // interfere.
        SetupRenderTexture();

        if(m_bFadeMainCamera || m_bFadeViewports || m_bFadeUI)
        {
            // The color is sampled before t advances. Color.Lerp clamps t, so once t is at least 1
            // this gives exactly m_FadeColor. For example, a 0.5 s fade at 60 fps takes about 30
            // frames.
            Color lerp = Color.Lerp(m_OriginalColor, m_FadeColor, m_fFadeLerpT);
            if(m_bFadeMainCamera)
            {
                m_MainCameraColor = lerp;
            }
            if(m_bFadeUI)
            {
                m_UIColor = lerp;
            }
            if(m_bFadeViewports)
            {
                m_ViewportsColor = lerp;
            }

            if(m_fFadeLerpT < 1.0f)
            {
                m_fFadeLerpT += Time.deltaTime / m_fFadeDuration;
            }
            else
            {
                // Flags are cleared one frame after t reaches 1, after the final color has been
                // written.
                m_bFadeMainCamera = false;
                m_bFadeViewports = false;
                m_bFadeUI = false;
            }
        }

    }

    void SetupRenderTexture()
    {
        // We calculate desired size of the render texture
        m_Width = Screen.width;
        // The main render always has a 16:9 height based on the screen width. For example,
        // 1024x768 gives 1024x576.
        m_Height = (Screen.width * 9.0f) / 16.0f; 

        // If resolution or a camera changes, reset cameras RenderTextures
        if(m_iLastWidth != (int)Screen.width || m_iLastHeight != (int)m_Height
            || (Camera.main != null && Camera.main.targetTexture != m_Rendered)
            || (m_UICamera != null && m_UICamera.targetTexture != m_UIRendered))
        {
            // The rebuild is triggered by a width change, a derived-height change, or when either
            // camera's targetTexture no longer points to the texture held here.
            Debug.Log("MAUCameraRenderer - Resolution changed! New resolution: " + Screen.width + "x" + Screen.height);

            // Position of the render in y
            // We hide a 10.5% of the render on the top
            float aspect = (float)Screen.width / (float)Screen.height;
            // Truncating aspect × 100 detects 4:3. For example, 1024/768 = 1.333 gives 133, and
            // 1920/1080 gives 177.
            int aspectRatioTimes100 = (int)(aspect * 100);
            int fourThreeAspectRatioRounded = 133;
            if (aspectRatioTimes100 == fourThreeAspectRatioRounded)
            {
                // In the 4:3 case at 768 px high, m_Y ≈ 81.07. The centered formula would have
                // given (768 − 576) / 2 = 96.
                m_Y = 0.10555556f * Screen.height; // Position in y is 10.555% of real screen's height
            }
            else
            {
                // Centers the 16:9 strip vertically. At 1920x1080, m_Y = 540 − 540 = 0.
                m_Y = ((float)(Screen.height) / 2.0f) - (m_Height / 2.0f);
            }

            // Set Safe Zone for viewports to avoid the letterboxing
            float aspectRatio = (float)Screen.width / (float)Screen.height;
            // Converts the screen into reference-width units. It computes the reference height at
            // this aspect ratio and m_Y expressed in those units.
            float potentialResolutionHeight = ((float)MAUConstants.REFERENCE_RESOLUTION_WIDTH / aspectRatio);
            float yConvertedFromCurrentResolutionTo1080p = m_Y * potentialResolutionHeight / (float)Screen.height;
            float letterboxingOneSided = (potentialResolutionHeight - (float)MAUConstants.REFERENCE_RESOLUTION_HEIGHT) - yConvertedFromCurrentResolutionTo1080p;
            // The clamp only raises the value to at least 32. The upper bound equals the value
            // itself.
            float letterboxingOneSidedAbsolute = Mathf.Clamp(((float)208.0 - letterboxingOneSided), 32f, ((float)208.0 - letterboxingOneSided));
            
            // This moves the bottom edge of the viewport safe zone up by the computed amount,
            // measured in reference-height units.
            MAUViewportManager.Instance.ViewportsPositionSafeZone.yMax = MAUConstants.REFERENCE_RESOLUTION_HEIGHT - letterboxingOneSidedAbsolute;


            // MainCamera RenderTexture resolution: 16:9 aspect ratio. Depth: 32bits - To support anti aliasing
            if (Camera.main != null)
            {
                if (m_Rendered != null)
                {
                    // Release frees the GPU memory, and Destroy removes the texture object, before
                    // the new one replaces it.
                    m_Rendered.Release();
                    Destroy(m_Rendered);
                }
                // Uses a 32-bit depth buffer, antialiasing taken from the quality settings, and
                // point filtering. ResetAspect makes the camera adopt the new texture's
                // proportions.
                m_Rendered = new RenderTexture((int)Screen.width, (int)m_Height, 32);
                m_Rendered.antiAliasing = QualitySettings.antiAliasing;
                m_Rendered.filterMode = FilterMode.Point;
                if (!m_Rendered.Create())
                {
                    Debug.LogError("MAUCameraRenderer - MainCamera RenderTexture no pudo ser creado!");
                }

                Camera.main.targetTexture = m_Rendered;
                Camera.main.ResetAspect();
            }

            // UICamera RenderTexture resolution: 16:9 - Depth: 32bits - No anti aliasing
            if (m_UICamera != null)
            {
                if (m_UIRendered != null)
                {
                    m_UIRendered.Release();
                    Destroy(m_UIRendered);
                }
                // The UI texture covers the full screen rather than the 16:9 strip, without
                // antialiasing.
                m_UIRendered = new RenderTexture((int)Screen.width, (int)Screen.height, 32, RenderTextureFormat.ARGB32);

                if (!m_UIRendered.Create())
                {
                    Debug.LogError("MAUCameraRenderer - UICamera RenderTexture no pudo ser creado!");
                }

                m_UICamera.targetTexture = m_UIRendered;
                m_UICamera.ResetAspect();
            }

            m_iLastWidth = (int)Screen.width;
            // Recording these values only after both rebuilds means the trigger check compares
            // against the new sizes next frame.
            m_iLastHeight = (int)m_Height;
        }
    }

    void OnGUI()
    {
        // These early returns leave GUI.color set, but nothing is drawn. The screen stays whatever
        // the cameras cleared it to.
        if(Application.isLoadingLevel && !MAUWorld.Instance.IsLoadingConversation)
        {
            GUI.color = Color.red;
            return;
        }
        if (m_fTimeBeforeRender > 0.0f)
        {
            GUI.color = Color.black;
            return;
        }

        // Drawing only happens on Repaint events. Layout and input events pass through OnGUI
        // without drawing.
        if (Event.current.type.Equals(EventType.Repaint))
        {
            // A finished hide drops the veil, so m_MainCameraColor and its fades show again.
            if (m_bHidingVeil && aniVeil != null && aniVeil.IsDone)
            {
                aniVeil = null;
            }
            // The veil wins over the fade color. After ShowVeil, aniVeil stays set and keeps
            // overriding until HideVeil completes.
            GUI.color = aniVeil != null? aniVeil.Value : m_MainCameraColor;
            // Draw 16:9 with the render of the main camera on the complete screenspace
            // This will not create letterboxing since we adapted posteffects to implement anti aliasing, etc.
            if (m_Rendered != null)
            {
                // Draws the main render at full width, offset down by m_Y.
                GUI.DrawTexture(new Rect(0, m_Y, m_Width, m_Height), m_Rendered, ScaleMode.StretchToFill);
            }

            // Draws viewports
            if (MAUViewportManager.isLoaded && MAUViewportManager.Instance.OpenedViewports.Count > 0)
            {
                MAUIViewport prevVP = null;
                int i = 0;
                // prevVP is the viewport drawn in the previous iteration, in the order of the
                // dictionary keys.
                foreach (MAUIViewport vp in MAUViewportManager.Instance.OpenedViewports.Keys)
                {
                    
                    GUI.color = m_ViewportsColor;
                    Texture texture = vp.FinalRenderTexture;

                    // The first viewport, and any non-overlapping one, scales about its own
                    // center. For example, X = 100, Width = 400, Scale = 0.5 gives a rectangle x =
                    // 200, width = 200.
                    if (prevVP == null || (!vp.Overlap && !MAUViewportManager.Instance.ForceOverlapCurrentViewport))
                    {
                        // Scale vp
                        GUI.DrawTexture(new Rect(
                            (float)(vp.X + (vp.Width / 2) * (1f - vp.Scale)), 
                            (float)(vp.Y + (vp.Height / 2) * (1f - vp.Scale)), 
                            (float)(vp.Width * vp.Scale), 
                            (float)(vp.Height * vp.Scale)), texture, ScaleMode.StretchToFill);
                    }

                    // PreviousVP exists
                    else if (prevVP != null) 
                    { 
                        // Overlap: Cover previous vp
                        if (vp.Overlap || MAUViewportManager.Instance.ForceOverlapCurrentViewport )
                        {
                            // Draw over the previous vp
                            GUI.DrawTexture(new Rect((float)(prevVP.X + (prevVP.Width / 2) * (1f - vp.Scale)),
                                                    (float)(prevVP.Y + (prevVP.Height / 2) * (1f - vp.Scale)),
                                                    (float)(prevVP.Width * vp.Scale),
                                                    (float)(prevVP.Height * vp.Scale)), texture, ScaleMode.StretchToFill);
                        }
                    }

                    // Overlapping viewports reuse prevVP's rectangle scaled by their own Scale, so
                    // they sit exactly over the previous one.
                    prevVP = vp;
                    i++;
                    
                }
            }

            // The UI layer is drawn last so it covers both the main render and the viewports.
            GUI.color = m_UIColor;
            // Draw 16:9 with the render of the UI Camera on the complete screenspace
            // This will not create letterboxing since we adapted posteffects to use with the fullscreenspace
            if(m_UIRendered != null) 
            {
                GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), m_UIRendered, ScaleMode.StretchToFill);
            }
        }
    }

    public void Fade(string _strFadeObj, Color _color, float _fTime)
    {
        m_bFadeMainCamera = false;
        m_bFadeViewports = false;
        m_bFadeUI = false;

        // Matching is case-insensitive. An unknown name logs an error and leaves all flags false,
        // so no fade runs even though the color and duration are stored.
        if(_strFadeObj.ToUpper().Equals("ALL")) 
        {
            // For ALL, every layer starts from the main camera's current color, not from its own.
            m_OriginalColor = m_MainCameraColor;
            m_bFadeMainCamera = true;
            m_bFadeViewports = true;
            m_bFadeUI = true;
        }
        else if(_strFadeObj.ToUpper().Equals("MAIN")) 
        {
            m_OriginalColor = m_MainCameraColor;
            m_bFadeMainCamera = true;
        }
        else if(_strFadeObj.ToUpper().Equals("VIEWPORTS")) 
        {
            m_OriginalColor = m_ViewportsColor;
            m_bFadeViewports = true;
        }
        else if(_strFadeObj.ToUpper().Equals("UI")) 
        {
            m_OriginalColor = m_UIColor;
            m_bFadeUI = true;
        }
        else
        {
            Debug.LogError("FADE - " + _strFadeObj + " is not recognized");
        }

        // Restarting sets t to 0. A new fade begins from the captured m_OriginalColor, not from a
        // midway color.
        m_FadeColor = _color;
        m_fFadeDuration = _fTime;
        m_fFadeLerpT = 0.0f;

    }

    public void ShowVeil(float time)
    {
        // Starts from the current veil value if a veil is active, so repeated calls continue
        // smoothly toward the fixed gray.
        aniVeil = new MAUAnimatedColor(aniVeil != null? aniVeil.Value : m_MainCameraColor, new Color(0.2f, 0.2f, 0.2f, 1.0f), time);
        aniVeil.EasingType = MAUEasingType.CubicEaseOut;
        // Clearing the flag keeps OnGUI from discarding the veil when this show animation
        // finishes.
        m_bHidingVeil = false;
    }

    public void HideVeil(float time)
    {
        // The target is m_MainCameraColor as of this call. Later fades do not retarget it; once
        // the hide is done, OnGUI follows m_MainCameraColor again.
        aniVeil = new MAUAnimatedColor(aniVeil != null? aniVeil.Value : new Color(0.2f, 0.2f, 0.2f, 1.0f), m_MainCameraColor, time);
        aniVeil.EasingType = MAUEasingType.CubicEaseIn;
        // Setting this flag lets OnGUI null aniVeil when IsDone becomes true.
        m_bHidingVeil = true;
    }
}
