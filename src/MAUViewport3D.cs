/*
 * Shows a 3D scene through its own camera inside a screen rectangle. It animates that rectangle
 * open and closed, turns drag or right-stick input into MoveContent deltas, and picks at most one
 * child hotspot to focus on each physics step. Start registers the viewport with the manager and
 * caches layer data, and the first Update collects the child hotspots. OnOpen builds scale and
 * center animations that ControlAnimation plays into the camera's pixelRect. LaunchHideAnimation
 * runs them in reverse and, when the scale reaches zero, deletes the frame and resets input state.
 * Mouse edges are latched at the end of Update, turned into a state by ProcessInput on the next
 * frame, and acted on by ControlState; lockInputSent and cursorHideSent make sure an unlock or
 * cursor restore is only sent after its matching lock or hide.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MAUViewport3D : MonoBehaviour, MAUIViewport {
    /// <summary>
    /// Receives the content movement for one frame or physics step. Pointer input is only processed
    /// while MoveContent is assigned, and the gamepad path also requires it.
    /// </summary>
    public delegate void MoveContentDelegate(Vector3 delta);
    // ---- Other public variables ----
    public Camera m_Camera;
    /// <summary>
    /// Size and position are in reference-resolution units. The X, Y, Width and Height properties
    /// convert them to pixels.
    /// </summary>
    public int m_Width=256, m_Height=256;
    public int m_X,m_Y;
    public float m_CloseTime = -1;
    public Vector2 m_GodDialogPosition = Vector2.zero;
    public Vector2 m_CharactersDialogPosition = Vector2.zero;
    public bool m_CloseOpenViewports = true;
    public bool m_DisableAutomaticSubhotspotFocus;
    /// <summary>
    /// Runs Hidden, then Showing, then Visible, then Hidding, then back to Hidden, through OnOpen,
    /// ControlAnimation and LaunchHideAnimation; opening without animation goes straight from
    /// Hidden to Visible.
    /// </summary>
    public UIElementState m_State = UIElementState.Hidden;
    public bool m_LockCloseByPlayer = false;
    public bool m_IsCinematic = false;
    public bool m_Overlap = false;
    /// <summary>
    /// Compared with Vector3.Angle, so it is in degrees: a hotspot is a focus candidate only while
    /// its direction lies inside this cone around the logic camera's forward axis.
    /// </summary>
    public float angleToEnableHotspotByCamera = MAUConstants.ANGLE_TO_ENABLE_HOTSPOT_BY_CAMERA;
    public Vector3 hotspotPosition;

    /// <summary>
    /// When true, drag and stick input are ignored while the inventory use window is showing items.
    /// </summary>
    public bool LockInputWhenUsingItems = true;

    // ---- Other private variables ----
    private float m_fScale = 0.0f;
    protected bool m_IsFullScreen = false;
    private bool avoidAutoclose = false;
    private bool m_AlwaysShowInventory = false;
    /// <summary>
    /// Captured in Start and written back into m_X and m_Y when a close animation finishes, so
    /// positions set by SetScreenPosition last only until the next animated close.
    /// </summary>
    private Vector2 m_DefaultPosition = default(Vector2);
    /// <summary>
    /// While true, Update only discovers hotspots and does nothing else.
    /// </summary>
    protected bool m_bFirstRun = true;
    /// <summary>
    /// Stays -1 (every layer) until Start narrows it to the three layers that the hotspot raycast
    /// may hit.
    /// </summary>
    private int layerMask = -1;
    private int layerHotspotIndex = -1, layerCharacterIndex = -1, layerViewportRenderizableIndex = -1;
    public bool forceOpenFromCenter = false;

    /// <summary>
    /// Per-step scratch data mapping each focus candidate to its camera angle; it is cleared at the
    /// start of every FocusUnfocusHotspots call.
    /// </summary>
    private Dictionary<MAUHotspot, float> hotspotsToBeFocused = new Dictionary<MAUHotspot, float>();
    private List<MAUHotspot> hotspotsToBeUnfocused = new List<MAUHotspot>();

    /// <summary>
    /// Released with RenderTexture.ReleaseTemporary when a close animation ends.
    /// </summary>
    [SerializeField] private RenderTexture m_FinalRenderTexture;

    /// <summary>
    /// Created in Start with movingAverageSize samples, so changing movingAverageSize later has no
    /// effect on it.
    /// </summary>
    private MovingAverage movingAverage;
    public int movingAverageSize = 20;

    /// <summary>
    /// Scales both drag deltas and gamepad stick deltas.
    /// </summary>
    [Range(0.01f, 5f)]
    public float moveMultiplier = 1.0f;
    /// <summary>
    /// Where the current press or drag started; the cursor is put back here when a hidden-cursor
    /// drag ends.
    /// </summary>
    private Vector3 MousePositionOnBeginDrag = new Vector3(0, 0, 0);
    private Vector3 lastMousePosition = new Vector3(0, 0, 0);
    /// <summary>
    /// Goes from Idle to WaitingForDrag on a press, to Dragging after more than 1 unit of movement,
    /// to Releasing on release, and back to Idle once the coasting stops.
    /// </summary>
    private ViewControllerState state = ViewControllerState.Idle;
    public MoveContentDelegate MoveContent;
    public Viewport3DType Type;
    public bool disableOnStart = true;

    // ---- Animation ----
    private MAUAnimatedFloat aniScale = null;
    /// <summary>
    /// Animates the screen center of the camera rect between initPosition and targetPosition.
    /// </summary>
    private MAUAnimatedVector2 aniCenter = null;

    public bool IsAutomaticSubhotspotFocusDisabled { get { return m_DisableAutomaticSubhotspotFocus; } }

    /// <summary>
    /// The open animation starts here and the close animation ends here: either the last click
    /// point or the rect's own center.
    /// </summary>
    private Vector2 initPosition;
    private Vector2 targetPosition;

    // ---- Name ----
    public string Name { get { return gameObject.name; } }
    // ---- Close time; if -1, it's eternal ----
    public float CloseTime { get { return m_CloseTime; } }
    // ---- FinalRneder Texture ----
    public Texture FinalRenderTexture { get { return null; } }

    // ---- Location of the UI element: A pixel count ----
    public int X {
        // Multiplies before dividing so integer truncation happens only once: on a screen twice
        // the reference width, an m_X of 100 gives 200.
        get {
            return m_X * Screen.width / MAUConstants.REFERENCE_RESOLUTION_WIDTH;
        }
    }
    public int Y {
        // Uses the game-area height and REFERENCE_RESOLUTION_HEIGHT, while Height uses
        // Screen.height and WholeScreenReferenceResolution.y, so the vertical position and the
        // height can scale by different factors.
        get {
            return (int) (m_Y * MAUResolutionManager.GameScreenRect.height / MAUConstants.REFERENCE_RESOLUTION_HEIGHT);
        }
    }
    public int FrameX {
        // Subtracts the frame offset in reference units before scaling; the offset is cast to int,
        // which drops any fraction first.
        get { return (m_X - (int) MAUWorld.Instance.UIController.ViewportUI.frameOffset.x) * Screen.width / MAUConstants.REFERENCE_RESOLUTION_WIDTH; }
    }
    public int FrameY {
        get { return (int) ((m_Y - (int) MAUWorld.Instance.UIController.ViewportUI.frameOffset.y) * Screen.height / MAUResolutionManager.WholeScreenReferenceResolution.y); }
    }
    // Size of the UI element.
    public int Width {
        get { return m_Width * Screen.width / MAUConstants.REFERENCE_RESOLUTION_WIDTH; }
    }
    public int Height {
        // The division by a float reference height gives a float, and the cast truncates it toward
        // zero.
        get { return (int) (m_Height * Screen.height / MAUResolutionManager.WholeScreenReferenceResolution.y); }
    }
    /// <summary>
    /// These return the unscaled reference-unit values, unlike X, Y, Width and Height.
    /// </summary>
    public int OriginalX { get { return m_X; } }
    public int OriginalY { get { return m_Y; } }
    public int OriginalWidth { get { return m_Width; } }
    public int OriginalHeight { get { return m_Height; } }

    public float Scale { get { return m_fScale; } }
    public UIElementState State { get { return m_State; } }

    public GameObject UnityGameObject { get { return gameObject; } }
    public Camera ViewportCamera { get { return m_Camera; } }

    public bool CloseOpenViewports { get { return m_CloseOpenViewports; } }
    public bool LockCloseByPlayer { get { return m_LockCloseByPlayer; } }

    public MAUViewportCommonSettings CommonSettings { get { return commonSettings; } }

    public Vector2 GodDialogPosition { get { return m_GodDialogPosition; } }
    public Vector2 CharactersDialogPosition { get { return m_CharactersDialogPosition; } }
    public bool IsCinematic { get { return m_IsCinematic; } }
    public bool IsFullScreen { get { return m_IsFullScreen; } }
    public bool Overlap { get { return m_Overlap; } }
    /// <summary>
    /// Null until the first Update or a RefindSubhotspots call; FocusUnfocusHotspots does nothing
    /// while it is null.
    /// </summary>
    public List<MAUHotspot> Subhotspots { get; set; }
    public Vector3 HotspotPosition { get { return hotspotPosition; } set { hotspotPosition = value; } }
    public bool AvoidAutoclose {
        get { return avoidAutoclose; }
        set { avoidAutoclose = value; }
    }

    public bool AlwaysShowInventory {
        get { return m_AlwaysShowInventory; }
        set { m_AlwaysShowInventory = value;}
    }

    public ViewControllerState ControllerState { get { return state; } }

    public MAUVideoPlayer OverlapedVideo {
        get { return overlapedVideo; }
        set {
            Debug.Log("[MAUViewport3D] OverlapedVideo " + value);
            overlapedVideo = value; }
    }
    public bool ForceOpenFromCenter {
        get { return forceOpenFromCenter; }
        set { forceOpenFromCenter = value; }
    }

    #region Building the Viewport
    // -------------------------- OPERATIONS ----------------------------

    // ---- When this game object starts, add it to the ViewportManager ----
    public virtual void Start()
    {
        // Stored before anything can move the viewport, so closing always returns to the position
        // set in the inspector.
        m_DefaultPosition = new Vector2(m_X, m_Y);
        MAUViewportManager.Instance.RegisterViewport(this);
        // NameToLayer returns -1 for an undefined layer, and then no collider will match the
        // hotspot-layer comparison in FocusUnfocusHotspots.
        layerHotspotIndex = LayerMask.NameToLayer("Hotspot");
        layerCharacterIndex = LayerMask.NameToLayer("Characters");
        layerViewportRenderizableIndex = LayerMask.NameToLayer("ViewportRenderizable");
        // The hotspot raycast only sees colliders on these three layers.
        layerMask = LayerMask.GetMask("Hotspot", "Characters", "ViewportRenderizable");
        // May be null when the object has no settings component; every use checks for this.
        commonSettings = GetComponent<MAUViewportCommonSettings>();
        movingAverage = new MovingAverage(movingAverageSize);
    }

    public virtual void OnDestroy()
    {
        // Clears the manager's current viewport only if it is this one, so destroying a background
        // viewport leaves the active one alone.
        if (MAUViewportManager.Instance.CurrentViewport != null && MAUViewportManager.Instance.CurrentViewport == this)
            MAUViewportManager.Instance.CurrentViewport = null;
        MAUViewportManager.Instance.UnregisterViewport(this);
        // A frame that is still present means the viewport was destroyed without finishing a
        // close, so the frame is deleted here.
        if (viewportUI != null)
        {
            MAUWorld.Instance.UIController.ViewportUI.DeleteFrame(viewportUI);
            viewportUI = null;
        }
    }

    // ---- Process animation ----
    public virtual void Update()
    {
        // On the first frame, every child hotspot, including inactive ones, gets Initialize, and
        // the sub hotspots are kept; the return skips input and animation work for that frame.
        if (m_bFirstRun)
        {
            Subhotspots = new List<MAUHotspot>();
            // find hotspots
            foreach (MAUHotspot subHotspot in GetComponentsInChildren<MAUHotspot>(true)) {
                subHotspot.Initialize();
                if (subHotspot.IsSubHotspot) {
                    Subhotspots.Add(subHotspot);
                }
            }

            m_bFirstRun = false;

            if (disableOnStart)
                gameObject.SetActive(false);
            return;
        }

        // Pointer dragging only runs in the emulated and touch modes; the gamepad stick is handled
        // in FixedUpdate instead.
        if (MoveContent != null) {
            if (MAUWorld.Instance.InputMode == MAUInputMode.Emulated || MAUWorld.Instance.InputMode == MAUInputMode.Touch)
            {
                // ProcessInput consumes the edges latched at the end of the previous Update, so a
                // click reaches the state machine one frame later.
                ProcessInput();
                ControlState();
            }
        }

        ControlAnimation();

        if (MAUWorld.Instance.InputMode == MAUInputMode.Emulated || MAUWorld.Instance.InputMode == MAUInputMode.Touch)
        {
            // A press is only latched if it starts inside the viewport, including its margin; the
            // OR keeps it set until ProcessInput clears it.
            mouseButtonDown = mouseButtonDown || (IsPointInViewport(MAUResolutionManager.GetMousePositionFromTopLeft()) && Input.GetMouseButtonDown(0));
            // A new press drops any pending release, while a release anywhere on screen is
            // latched.
            if (Input.GetMouseButtonDown(0))
                mouseButtonUp = false;
            else
                mouseButtonUp = mouseButtonUp || Input.GetMouseButtonUp(0);
        }
    }

    void FixedUpdate()
    {
        if (MoveContent != null && MAUWorld.Instance.InputMode == MAUInputMode.GamePad)
        {
            // The stick is ignored while a dialog is open, while items are being used (when
            // LockInputWhenUsingItems is set), or while the inventory is shown with a trigger
            // held.
            if (!(MAUDialogManager.Instance.IsShowingDialog || (LockInputWhenUsingItems && MAUInventoryManager.Instance.UseWindowController.ShowingItems) || (MAUInventoryManager.Instance.IsShowing && MAUButtonsMapping.triggerButtonPressed != 0)))
            {
                Vector3 mouseChange = new Vector3(Input.GetAxisRaw(MAUButtonsMapping.Mapping.AxisRightHorizontal), Input.GetAxisRaw(MAUButtonsMapping.Mapping.AxisRightVertical), 0);

                Vector3 mouseChange2 = mouseChange;
                // This is a dead zone: a stick at (0.05, 0.05) has a magnitude of about 0.07 and
                // is ignored, while (0.5, 0) moves the content by (10, 0, 0) times moveMultiplier.
                if (mouseChange2.magnitude > 0.1f)
                {
                    if (MAUWorld.Instance.UIController.ViewportUI.ViewportTip.Showing)
                        MAUWorld.Instance.UIController.ViewportUI.ViewportTip.Hide(true, true);
                    MoveContent(mouseChange2*20f*moveMultiplier);
                    MAUTutorial.Instance.flags.viewportDragging = true;
                }
            }
        }

        // Hotspot focusing runs every physics step, whatever the input mode and whether or not
        // MoveContent is set.
        FocusUnfocusHotspots();
    }

    // Manage the open and close animation
    private void ControlAnimation() {
        if (aniScale != null) {
            if (!aniScale.IsDone) {
                m_fScale = aniScale.Value;
                if (m_Camera != null)
                {
                    // The rect is centered on the animated center and scaled by Scale, with at
                    // least 2 pixels per side: with Width 400 and Scale 0.25, it is 100 wide and
                    // starts at center.x - 50.
                    m_Camera.pixelRect = new Rect(
                        aniCenter.Value.x - Width * 0.5f * Scale,
                        aniCenter.Value.y - Height * 0.5f * Scale,
                        Mathf.Clamp(Width * Scale, 2, float.MaxValue),
                        Mathf.Clamp(Height * Scale, 2, float.MaxValue)
                    );
                    MAUWorld.Instance.UIController.ViewportUI.UpdateFrameSize(viewportUI);
                }
            } else {
                // An end value of 0 means a close has finished: restore the default position, free
                // the texture and camera, deactivate the object, release any overlapped video,
                // delete the frame, announce the event and reset input.
                if (aniScale.EndValue == 0) {
                    m_X = (int) m_DefaultPosition.x;
                    m_Y = (int) m_DefaultPosition.y;
                    if (m_FinalRenderTexture != null)
                    {
                        RenderTexture.ReleaseTemporary(m_FinalRenderTexture);
                    }

                    // Video viewports keep their camera active after closing.
                    if (!IsViewportVideo)
                    {
                        if (m_Camera != null)
                            m_Camera.gameObject.SetActive(false);
                    }
                    gameObject.SetActive(false);
                    m_State = UIElementState.Hidden;
                    if (overlapedVideo != null) {
                        Debug.Log("[MAUVideoViewport3D] Release overlap: " + overlapedVideo.m_movieName);
                        MAUSL.ReleaseVideo(overlapedVideo);
                    }
                    overlapedVideo = null;
                    Debug.Log("[MAUVideoViewport3D] ControlAnimation");
                    MAUWorld.Instance.UIController.ViewportUI.DeleteFrame(viewportUI);
                    viewportUI = null;
                    MAUMessaging.Send(GameEvent.ViewportCloseAnimationEnds, new object[] {this});
                    ResetOnClose();
                } else if (aniScale.EndValue == 1.0f)
                {
                    m_State = UIElementState.Visible;
                    MAUMessaging.Send(GameEvent.ViewportOpenAnimationEnds, new object[] { this });
                }
                // Clearing the animation ends it and lets hotspot focusing run again.
                aniScale = null;
            }
        }
    }

    /// <summary>
    /// With fromCenter, the viewport grows from its own center; otherwise it grows from the last
    /// click, converted from reference units to pixels.
    /// </summary>
    public virtual void OnOpen(bool fromCenter, bool animate = true)
    {
        if (m_Camera != null) {
            m_Camera.gameObject.SetActive(true);
        }

        MAUWorld.Instance.UIController.Cursor.HighlightWhenShowingItems = false;


        // Converts the top-based Y into the bottom-left origin that pixelRect uses: with a game
        // height of 1000, Height 400, Y 100 and no bottom space, the result is 500, so the rect
        // covers 500 to 900 from the bottom.
        float offset = MAUResolutionManager.GameScreenRect.height - Height - (Y) + MAUResolutionManager.BottomSpace * Screen.height / MAUResolutionManager.WholeScreenReferenceResolution.y;
        // The center of the final, full-size rect.
        targetPosition = new Vector2(X + Width * 0.5f, offset + Height * 0.5f);
        if (fromCenter) {
            initPosition = targetPosition;
        } else {
            initPosition = new Vector2(MAUUtils.LastClickPosition.x * Screen.width / MAUConstants.REFERENCE_RESOLUTION_WIDTH,
                    MAUUtils.LastClickPosition.y * Screen.height / MAUResolutionManager.WholeScreenReferenceResolution.y);
        }

        if (animate) {
            m_State = UIElementState.Showing;
            
            // A 1x1 placeholder rect; the first ControlAnimation call replaces it.
            m_Camera.pixelRect = new Rect(X, offset, 1, 1);
            aniCenter = new MAUAnimatedVector2(initPosition, targetPosition, MAUViewportManager.Instance.aniTimeIn, MAUEasingType.Linear) { EasingType = MAUViewportManager.Instance.aniEaseIn };
            // The scale starts from the current Scale, not from 0.
            aniScale = new MAUAnimatedFloat(Scale, 1f, MAUViewportManager.Instance.aniTimeIn, MAUViewportManager.Instance.aniEaseIn);
            MAUMessaging.Send(GameEvent.ViewportOpenAnimationBegin, new object[] { this });
        } else {
            m_State = UIElementState.Visible;
            m_Camera.pixelRect = new Rect(X, offset, Width, Height);
            m_fScale = 1.0f;
        }

        // Clears any latched edges so the click that opened the viewport does not start a drag.
        mouseButtonDown = false;
        mouseButtonUp = false;

        // The frame created here is deleted when a close finishes, or in OnDestroy.
        viewportUI = MAUWorld.Instance.UIController.ViewportUI.Show(this);
    }
    
    /// <summary>
    /// Pushes the camera to depth -10 so other cameras draw over it, and hides the frame, while the
    /// viewport stays open; Show puts the depth back to 0. Video viewports keep their depth.
    /// </summary>
    public void Hide()
    {
        if (!IsViewportVideo)
        {
            m_Camera.depth = -10;
        }
        MAUWorld.Instance.UIController.ViewportUI.SetActive(viewportUI, false);
    }

    public void Show()
    {
        if (!IsViewportVideo)
        {
            m_Camera.depth = 0;
        }
        MAUWorld.Instance.UIController.ViewportUI.SetActive(viewportUI, true);
    }

    public virtual void OnClose(bool animate) {

        
        // LaunchHideAnimation is only called directly when the viewport is not a character
        // viewport and the gamepad close controller is not targeting it; the other cases call Hide
        // on a buttons controller instead.
        if (MAUGamePad.Instance.GamepadEnabled && MAUWorld.Instance.UIController.ViewportUI.ViewportButtonsControllerClose.Viewport as MAUViewport3D == this)
        {
            if (CommonSettings != null && CommonSettings.IsCharacterViewport)
                MAUWorld.Instance.UIController.ViewportUI.ViewportButtonsController.Hide(true,animate);
            else
                MAUWorld.Instance.UIController.ViewportUI.ViewportButtonsControllerClose.Hide(true,animate);
        }
        else
        {
            if (CommonSettings != null && CommonSettings.IsCharacterViewport)
                MAUWorld.Instance.UIController.ViewportUI.ViewportButtonsController.Hide(true, animate);
            else
                LaunchHideAnimation(animate);
        }
        // Both the tip and the hotspot markers are removed at once, even when the close is
        // animated.
        MAUWorld.Instance.UIController.ViewportUI.ViewportTip.Hide(false, false);            //Remove tip immediatelly
        MAUWorld.Instance.UIController.ViewportUI.HotspotsController.Hide();      //Remove hotspots
    }
    #region Kill The Viewport

    public void LaunchHideAnimation(bool animate)
    {
        // Repeated close requests are ignored while the viewport is hidden or already hiding.
        if (State == UIElementState.Hidden || State == UIElementState.Hidding)
            return;

        // The center animation is reversed, from the target back to the start point; it is built
        // even without animation because the immediate branch reads its starting value.
        aniCenter = new MAUAnimatedVector2(targetPosition, initPosition, MAUViewportManager.Instance.aniTimeOut, MAUEasingType.Linear) { EasingType = MAUViewportManager.Instance.aniEaseOut };
        if (animate)
        {
            m_State = UIElementState.Hidding;
            aniScale = new MAUAnimatedFloat(Scale, 0, MAUViewportManager.Instance.aniTimeOut, MAUViewportManager.Instance.aniEaseOut);
        }
        else
        {
            // For an immediate close, input is reset first; with Scale 0 both sides clamp to 2, so
            // the camera is left as a 2x2 rect at the target center.
            ResetOnClose();
            m_State = UIElementState.Hidden;
            m_fScale = 0;
            m_Camera.pixelRect = new Rect(
                        aniCenter.Value.x - Width * 0.5f * Scale,
                        aniCenter.Value.y - Height * 0.5f * Scale,
                        Mathf.Clamp(Width * Scale, 2, float.MaxValue),
                        Mathf.Clamp(Height * Scale, 2, float.MaxValue)
                    );
            gameObject.SetActive(false);
            MAUWorld.Instance.UIController.ViewportUI.DeleteFrame(viewportUI);
            viewportUI = null;
        }
    }

    /// <summary>
    /// Undoes what a drag may have left behind: it shows the cursor again at the drag start, clears
    /// latched edges, returns to Idle and releases the input lock if this viewport holds it.
    /// </summary>
    private void ResetOnClose()
    {
        if (cursorHideSent)
        {
            MAUWorld.Instance.UIController.Cursor.SetPositionAndShow(MousePositionOnBeginDrag, IsFullScreen);
            cursorHideSent = false;
        }

        mouseButtonDown = false;
        mouseButtonUp = false;

        state = ViewControllerState.Idle;

        if (lockInputSent)
        {
            MAUMessaging.Send(GameEvent.LockInputSemaphoreDecrement, new object[] { this });
            lockInputSent = false;
        }
    }
    #endregion

    #region Camera Functions

    public void SetCamera(Camera _camera)
    {
        m_Camera = _camera;
        // Keeps the frame's camera reference in step with the viewport's camera.
        if (viewportUI != null)
        {
            viewportUI.camera = m_Camera;
        }
    }

    /// <summary>
    /// Takes reference units; the camera rect is only updated at once while Visible, and otherwise
    /// the next OnOpen uses the new values.
    /// </summary>
    public void SetScreenPosition(int _iX, int _iY)
    {
        m_X = _iX;
        m_Y = _iY;
        if (m_State == UIElementState.Visible) {
            float offset = MAUResolutionManager.GameScreenRect.height - Height - (Y) + MAUResolutionManager.BottomSpace * Screen.height / MAUResolutionManager.WholeScreenReferenceResolution.y;
            m_Camera.pixelRect = new Rect(X, offset, Width, Height);
            MAUWorld.Instance.UIController.ViewportUI.UpdateFrameSize(viewportUI);
        }
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Skips the work while there is no hotspot list, while an animation runs, or when automatic
    /// focusing is disabled. Among the enabled, active hotspots, the candidate with the smallest
    /// camera angle is focused, and every other candidate, plus any blocked or out-of-cone focused
    /// hotspot, is unfocused.
    /// </summary>
    private void FocusUnfocusHotspots() {
        if (Subhotspots == null)
            return;

        if (aniScale != null)
            return;

        if (IsAutomaticSubhotspotFocusDisabled)
            return;

        Camera usedCamera = MAUWorld.Instance.GetLogicCamera();

        hotspotsToBeFocused.Clear();
        hotspotsToBeUnfocused.Clear();

        Ray ray;
        ray = new Ray();
        foreach (MAUHotspot sh in Subhotspots) {
            if (sh == null || !sh.enabled || !sh.gameObject.activeInHierarchy)
                continue;

            // Camera-driven hotspots compete by angle and must pass an obstacle raycast.
            if (sh.EnableWithCamera && usedCamera != null) {
                // ---- Angle to hotspot ----
                bool isActiveForSingleFocus = false, isActiveForUnfocus = false;
                Vector3 direction = (sh.transform.position - usedCamera.transform.position);
                float angle = Vector3.Angle(usedCamera.transform.forward, direction);
                // With a threshold of 20, an angle of 12 is in range and an angle of 25 falls to
                // the else branch.
                if (angle < angleToEnableHotspotByCamera) {
                    //We are in range, but we know check for other hotspots and viewport
                    if (!sh.IsFocused) {
                        //if the hotspot is not activated by any other thing, we activete it to do the rays check
                        isActiveForSingleFocus = true;
                        if (sh.IsSubHotspot)
                            sh.EnableDisableCollider(true);
                    }
                    
                    //Check if there are other active hotspots around the camera
                    ray.direction = direction.normalized;
                    ray.origin = usedCamera.transform.position;
                    RaycastHit hitInfo;
                    // The first collider hit on the masked layers decides: if it is anything other
                    // than this hotspot's object, a new candidate drops out and a focused hotspot
                    // is marked for unfocus. When nothing is hit, the hotspot still counts as
                    // unobstructed.
                    if (Physics.Raycast(ray, out hitInfo, MAUConstants.PHYSICS_CHECK_HOTSPOT_OBSTACLES_RAY_DISTANCE, layerMask)) {
                        Debug.DrawRay(ray.origin, ray.direction * hitInfo.distance, Color.blue);
                        //Something other than this hotspot is in the way
                        if (hitInfo.collider.gameObject.layer != layerHotspotIndex || hitInfo.collider.gameObject != sh.gameObject) {
                            if (sh.IsFocused || isActiveForSingleFocus) {
                                if (isActiveForSingleFocus)
                                    isActiveForSingleFocus = false;
                                else
                                    isActiveForUnfocus = true;
                            }
                        }
                    } else {
                        // Note: Colliders need to be enabled to be hit by the ray.
                        Debug.DrawRay(ray.origin, ray.direction * MAUConstants.PHYSICS_CHECK_HOTSPOT_OBSTACLES_RAY_DISTANCE, Color.red);
                    }

                    if (!sh.IsFocused && sh.IsSubHotspot)
                        sh.EnableDisableCollider(false);

                    //if we are in range and the elaboration is GOOD we set it as focused
                    if (sh.IsFocused || isActiveForSingleFocus) {
                        // The ContainsKey guard avoids a duplicate-key exception from
                        // Dictionary.Add.
                        if (!isActiveForUnfocus && !hotspotsToBeFocused.ContainsKey(sh)) {
                            hotspotsToBeFocused.Add(sh, angle);            //Is added to the focus list, but can be removed by another check
                        } 
                    }
                    //if something is in the way, we don't want it focused anymore
                    if (isActiveForUnfocus) {
                        hotspotsToBeUnfocused.Add(sh);
                    }
                } else {
                    // A focused hotspot that leaves the cone is unfocused.
                    if (sh.IsFocused)
                        hotspotsToBeUnfocused.Add(sh);
                }
            } else {
                // A non-camera hotspot that is not focused competes with angle 0, so it beats
                // every camera candidate; because the comparison below is strict, the first one in
                // the list wins a tie.
                if (!sh.IsFocused)
                    hotspotsToBeFocused.Add(sh,0.0f);   //Angle 0 is not important!
            }
        }

        MAUHotspot hotspotToBeFocused = null;
        // For example, if A is at 5 degrees and B at 12, A is focused and B goes to the unfocus
        // list.
        if (hotspotsToBeFocused.Count > 0)
        {
            float angle = float.MaxValue;
            foreach (KeyValuePair<MAUHotspot, float> item in hotspotsToBeFocused)
            {
                if (item.Value < angle)
                {
                    angle = item.Value;
                    hotspotToBeFocused = item.Key;
                }
            }

            foreach (KeyValuePair<MAUHotspot,float> item in hotspotsToBeFocused)
            {
                if (item.Key != hotspotToBeFocused)
                    hotspotsToBeUnfocused.Add(item.Key);
            }
        }

        // All losers are unfocused before the winner is focused; a winner that is already focused
        // still gets OnFocus on every step.
        foreach (MAUHotspot sh in hotspotsToBeUnfocused)
        {
            sh.OnUnfocus();
        }

        if (hotspotToBeFocused != null)
            hotspotToBeFocused.OnFocus();

    }

    //------------------------Process and Control Behaviours------------------------------
    // -------------------------------- INPUT ------------------------------------
    private bool mouseButtonDown, mouseButtonUp;
    /// <summary>
    /// True while this viewport holds one LockInputSemaphore increment.
    /// </summary>
    private bool lockInputSent;
    /// <summary>
    /// True after BeginDrag was sent; the cursor must then be restored to MousePositionOnBeginDrag.
    /// </summary>
    private bool cursorHideSent;

    private void ProcessInput() {
        // A dialog or item use cancels any gesture and undoes its cursor hide and input lock; the
        // latched edges are kept until input is allowed again.
        if (MAUDialogManager.Instance.IsShowingDialog || (LockInputWhenUsingItems && MAUInventoryManager.Instance != null && MAUInventoryManager.Instance.UseWindowController.ShowingItems)) {
            if (state != ViewControllerState.Idle) {
                state = ViewControllerState.Idle;
                movingAverage.Clear();
                if (cursorHideSent) {
                    MAUWorld.Instance.UIController.Cursor.SetPositionAndShow(MousePositionOnBeginDrag, IsFullScreen);
                    cursorHideSent = false;
                }
                if (lockInputSent) {
                    MAUMessaging.Send(GameEvent.LockInputSemaphoreDecrement, new object[] { this });
                    lockInputSent = false;
                }
            }
            return;
        }
        // A press is handled before a release, so if both are latched in the same frame, the
        // release waits for the next frame.
        if (mouseButtonDown) {
            MousePositionOnBeginDrag = lastMousePosition = MAUInput.mousePosition;
            state = ViewControllerState.WaitingForDrag;
            mouseButtonDown = false;
        } else if (mouseButtonUp) {
            // Releasing after a drag starts the coast; in touch mode, the recent samples in
            // movingAverage can choose to stop instead of coasting.
            if (state == ViewControllerState.Dragging) {
                state = ViewControllerState.Releasing;
                if (MAUWorld.Instance.InputMode == MAUInputMode.Touch) {
                    touchStopMovingOnRelease = movingAverage.LastNValuesMinThan(3, 4f);
                } else {
                    touchStopMovingOnRelease = false;
                }

                if (cursorHideSent) {
                    MAUWorld.Instance.UIController.Cursor.SetPositionAndShow(MousePositionOnBeginDrag, IsFullScreen);
                    cursorHideSent = false;
                }
                
                if (lockInputSent) {
                    MAUMessaging.Send(GameEvent.LockInputSemaphoreDecrement, new object[] { this });
                    lockInputSent = false;
                }
            } else if (state == ViewControllerState.WaitingForDrag) {
                state = ViewControllerState.Idle;
                //set click position
                MAUWorld.Instance.UIController.Cursor.SetPosition(MousePositionOnBeginDrag);

                if (lockInputSent) {
                    MAUMessaging.Send(GameEvent.LockInputSemaphoreDecrement, new object[] { this });
                    lockInputSent = false;
                }
            }
            mouseButtonUp = false;
        }
    }

    /// <summary>
    /// When the app loses focus mid-press in emulated mode, a release is synthesized so the drag
    /// does not stay stuck.
    /// </summary>
    void OnApplicationFocus(bool focusStatus) {
        if (!focusStatus) {
            if (MAUWorld.Instance.InputMode == MAUInputMode.Emulated) {
                if (state == ViewControllerState.Dragging || state == ViewControllerState.WaitingForDrag)
                    mouseButtonUp = true;
            }
        }
    }

    private bool touchStopMovingOnRelease;

    private void ControlState() {
        switch (state) {
            case ViewControllerState.Idle:
                break;
            case ViewControllerState.WaitingForDrag:
                // Moving more than 1 unit from the press point starts a drag: the cursor is hidden
                // unless in full screen, the start point is reset so the first delta is zero, and
                // input is locked.
                if ((MAUInput.mousePosition - MousePositionOnBeginDrag).magnitude > 1f) {
                    if (!IsFullScreen && !cursorHideSent) {
                        MAUMessaging.Send(GameEvent.BeginDrag);
                        cursorHideSent = true;
                    }
                    state = ViewControllerState.Dragging;
                    MAUTutorial.Instance.flags.viewportDragging = true;
                    MousePositionOnBeginDrag = lastMousePosition = MAUInput.mousePosition;
                    MAUWorld.Instance.UIController.ViewportUI.ViewportTip.Hide(true, true);
                    movingAverage.Clear();
                    if (!lockInputSent) {
                        MAUMessaging.Send(GameEvent.LockInputSemaphoreIncrement, new object[] { this });
                        lockInputSent = true;
                    }
                }
                break;
            case ViewControllerState.Dragging:
                // A frame delta of 50 units or more is not sampled, so one large jump cannot
                // dominate the average; touch mode still passes the raw delta.
                Vector3 delta = MAUInput.mousePosition - lastMousePosition;
                lastMousePosition = MAUInput.mousePosition;
                //Moving average on dragging
                if (delta.magnitude < 50f)
                {
                    movingAverage.AddSample(delta * moveMultiplier);
                }
                // The samples already include moveMultiplier, so the average is passed on without
                // scaling it again.
                Vector3 ma = movingAverage.Average;
                if (MAUWorld.Instance.InputMode == MAUInputMode.Touch)
                {
                    //Direct strategy on dragging
                    MoveContent(delta * moveMultiplier);    //No MA
                }
                else
                {
                    //Moving average
                    MoveContent(ma);
                }
                // Wraps the cursor inside the viewport so a drag can continue past its edges.
                ManageEndlessMouse(MAUResolutionManager.GetMousePositionFromTopLeft());
                break;
            case ViewControllerState.Releasing:
                // Each frame adds a zero sample while the content keeps moving by the current
                // average; once Average equals zero, the state returns to Idle. EndDrag is only
                // sent in touch mode.
                Vector3 releaseDelta = movingAverage.Average;
                if (releaseDelta != Vector3.zero) {
                    movingAverage.AddSample(Vector3.zero);
                    if (MAUWorld.Instance.InputMode == MAUInputMode.Touch && touchStopMovingOnRelease) {
                        movingAverage.Clear();
                        state = ViewControllerState.Idle;
                        MAUMessaging.Send(GameEvent.EndDrag);
                    } else {
                        MoveContent(releaseDelta);
                    }
                } else {
                    state = ViewControllerState.Idle;
                    if (MAUWorld.Instance.InputMode == MAUInputMode.Touch) {
                        MAUMessaging.Send(GameEvent.EndDrag);
                    }
                }
                break;
        }
    }
    #endregion
    #endregion Private methods

    #region Auxiliar Methods
    /// <summary>
    /// Unlike the first Update, this does not call Initialize, and by default it only includes
    /// active children.
    /// </summary>
    public void RefindSubhotspots(bool includeInactive = false)
    {
        Subhotspots = new List<MAUHotspot>();
        foreach (MAUHotspot subHotspot in GetComponentsInChildren<MAUHotspot>(includeInactive))
        {
            if (subHotspot.IsSubHotspot)
            {
                Subhotspots.Add(subHotspot);
            }
        }
    }

    /// Check if a point is inside the viewport
    /// In additional a delta is added to the dimensions
    /// Note: Provide point in cursorspace (y_origin at Screen.height)
    public bool IsPointInViewport(Vector3 point)  {
        // Unity's overloaded equality makes a destroyed component compare equal to null, so a
        // destroyed viewport reports false.
        if (this == null)
            return false;
        // Adds a 32-unit margin on each side: with X 100 and Width 400, x is accepted strictly
        // between 68 and 532. Character viewports also extend the lower y bound by 96 units.
        Vector2 delta = new Vector2(32f, 32f);
        float heightOfCharacterButtons = 0;
        if (commonSettings != null && commonSettings.IsCharacterViewport)
            heightOfCharacterButtons = 96f;
        point.y += MAUResolutionManager.BottomSpace * Screen.height / MAUResolutionManager.WholeScreenReferenceResolution.y;
        if (point.x > X - delta.x && point.x < X + Width + delta.x) {
            if (point.y > Y - delta.y - heightOfCharacterButtons && point.y < Y + Height + delta.y) {
                return true;
            }
        }
        return false;
    }
    public ViewportFrame GetViewportFrame()
    {
        return viewportUI;
    }
    /// <summary>
    /// A point past one edge is moved to the opposite edge: with X 100 and Width 400, an x of 95
    /// becomes 500. The y value is flipped against Screen.height before it is passed to the cursor.
    /// </summary>
    private void ManageEndlessMouse(Vector3 point) {
        Vector3 pos = point;
        if (point.x < X)
            pos.x = X + Width;
        else if (point.x > X + Width)
            pos.x = X;
        if (point.y < Y)
            pos.y = Y + Height;
        else if (point.y > Y + Height)
            pos.y = Y;

        if (pos != point) {
            MAUWorld.Instance.UIController.Cursor.SetPosition((int)pos.x, (int)(Screen.height - pos.y));
        }
    }

    /// <summary>
    /// The frame shown for this viewport, from OnOpen until a close finishes.
    /// </summary>
    public ViewportFrame viewportUI;
    private bool closingViewport = false;

    public bool IsClosingViewport {
        get {
            return closingViewport;
        }
        set {
            closingViewport = value;
        }
    }

    private MAUVideoPlayer overlapedVideo;
    /// <summary>
    /// Holds the type check result after the first read so it is not repeated.
    /// </summary>
    private bool? m_isViewportVideo = null;
    public bool IsViewportVideo { get {
            if (!m_isViewportVideo.HasValue) {
                m_isViewportVideo = this is MAUViewportVideo;
            }
            return m_isViewportVideo.Value;
        }}
    public bool IsConversationViewport { get {
            // Searches the manager's dictionary values on every call.
            return MAUViewportManager.Instance.ConversationViewports.ContainsValue(this);
        } }

    private MAUViewportCommonSettings commonSettings;
    #endregion
}
