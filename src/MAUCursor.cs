using UnityEngine;

/// <summary>
/// Software mouse cursor of the UI canvas (MAUUIController.Cursor). In mouse mode the system
/// pointer is hidden (MAUUIController.SetUIBehaviour) and this graphic follows the mouse instead.
///
/// Visibility: Show/Hide set the wanted state; Lock makes Show ignored until the cursor is unlocked
/// (HideAndLock / UnlockAndShow are the pair MAUSL uses with the input lock); while any
/// CursorSemaphoreIncrement is pending the cursor stays hidden; ForceState(Visible/Hidden)
/// overrides all of that until ForceState(None). IsVisible is that logical state in every input
/// mode; the graphic itself is only drawn in mouse mode.
///
/// Looks: normal, highlight (over a hotspot, a focused UI object, or when a caller asks), the
/// close cursor (a click closes what is open) and the exit arrow (latched when an exit hotspot is
/// clicked, until HideExitArrow).
///
/// It also resolves the scene hotspot under the pointer: it clears
/// MAUHotspotManager.CurrentHotspotUnderCursor and sends CheckHotspotUnderCursor, which every
/// MAUHotZone answers by priority. A Click on such a hotspot walks the player there
/// (MAUPlayer.GoToHotspot), or opens it at once when there is no player or it is static, as the
/// gamepad's Accept does.
/// </summary>
public class MAUCursor : MonoBehaviour
{
    #region Exposed variables

    public enum CursorState
    {
        None,
        Hidden,
        Visible,
    }

    /// <summary>
    /// One child graphic per look; the one of the current look is active.
    /// </summary>
    public GameObject normalGraphic;
    public GameObject highlightGraphic;
    public GameObject closeGraphic;
    public GameObject exitArrowGraphic;

    /// <summary>
    /// Fade time of Show and Hide when they are animated.
    /// </summary>
    public float fadeTime = 0.15f;

    /// <summary>
    /// How long the close cursor stays pressed after ClickCursorClose before it goes away.
    /// </summary>
    public float clickCloseTime = 0.15f;
    public float clickCloseScale = 0.8f;

    /// <summary>
    /// The UI object under the pointer: set from GameEvent.UIFocusChange (MAUUIFocusable and the
    /// inventory send it), and directly by MAUUIFocusable in touch mode. MAUInventoryItem only
    /// answers a mouse click when it is this object.
    /// </summary>
    [HideInInspector]
    public GameObject currentFocusedUIGameObject;

    #endregion

    #region Private variables

    private enum CursorLook
    {
        Normal,
        Highlight,
        Close,
        ExitArrow,
    }

    private bool m_shown = true;
    private bool m_locked = false;
    private int m_semaphore = 0;
    private CursorState m_forcedState = CursorState.None;

    private bool m_highlighted = false;
    private bool m_closeShown = false;
    private bool m_exitArrowShown = false;
    private bool m_highlightWhenShowingItems = true;
    private float m_clickCloseTimer = 0.0f;

    private bool m_positionPinned = false;
    private Vector2 m_pinnedPosition;
    private Vector3 m_mousePositionWhenPinned;

    private MAUHotspot m_hotspotUnderCursor = null;
    private bool m_focusHighlight = false;

    private RectTransform m_rectTransform;
    private CanvasGroup m_canvasGroup;
    private Vector3 m_initialScale = Vector3.one;

    #endregion

    #region Properties

    /// <summary>
    /// The logical visibility: forced state first, then Show/Hide while no cursor semaphore is
    /// pending. MAUUIController only runs its pointer-driven UI while this is true.
    /// </summary>
    public bool IsVisible
    {
        get
        {
            switch (m_forcedState)
            {
                case CursorState.Visible:
                    return true;
                case CursorState.Hidden:
                    return false;
                default:
                    return m_shown && m_semaphore == 0;
            }
        }
    }

    /// <summary>
    /// When false, hovering inventory items does not highlight the cursor. Viewports clear it when
    /// they open.
    /// </summary>
    public bool HighlightWhenShowingItems
    {
        set { m_highlightWhenShowingItems = value; }
    }

    #endregion

    #region Unity methods

    private void Awake()
    {
        m_rectTransform = GetComponent<RectTransform>();
        m_canvasGroup = GetComponent<CanvasGroup>();
        if (m_canvasGroup == null)
        {
            m_canvasGroup = gameObject.AddComponent<CanvasGroup>();
        }
        m_initialScale = transform.localScale;

        MAUMessaging.AddListener(GameEvent.CursorSemaphoreIncrement, OnCursorSemaphoreIncrement, MAUMessaging.Priority.Highest);
        MAUMessaging.AddListener(GameEvent.CursorSemaphoreDecrement, OnCursorSemaphoreDecrement, MAUMessaging.Priority.Highest);
        MAUMessaging.AddListener(GameEvent.UIFocusChange, OnUIFocusChange, MAUMessaging.Priority.Highest);
        MAUMessaging.AddListener(GameEvent.BeginDrag, OnBeginDrag);
        MAUMessaging.AddListener(GameEvent.Click, OnClick, MAUMessaging.Priority.Low);

        ApplyLook();
    }

    private void OnDestroy()
    {
        MAUMessaging.RemoveListener(GameEvent.CursorSemaphoreIncrement, OnCursorSemaphoreIncrement);
        MAUMessaging.RemoveListener(GameEvent.CursorSemaphoreDecrement, OnCursorSemaphoreDecrement);
        MAUMessaging.RemoveListener(GameEvent.UIFocusChange, OnUIFocusChange);
        MAUMessaging.RemoveListener(GameEvent.BeginDrag, OnBeginDrag);
        MAUMessaging.RemoveListener(GameEvent.Click, OnClick);
    }

    private void Update()
    {
        if (m_clickCloseTimer > 0.0f)
        {
            m_clickCloseTimer -= Time.deltaTime;
            if (m_clickCloseTimer <= 0.0f)
            {
                m_clickCloseTimer = 0.0f;
                m_closeShown = false;
            }
        }

        UpdateHotspotUnderCursor();
        FollowPointer();
        ApplyLook();
        ApplyAlpha(true);
    }

    #endregion

    #region Visibility

    /// <summary>
    /// Shows the cursor unless it is locked.
    /// </summary>
    public void Show(bool animated = true)
    {
        if (m_locked)
        {
            return;
        }

        m_shown = true;

        if (!animated)
        {
            ApplyAlpha(false);
        }
    }

    public void Hide()
    {
        m_shown = false;
    }

    /// <summary>
    /// Hides the cursor and keeps it hidden through Show calls until it is unlocked.
    /// </summary>
    public void HideAndLock(bool animated = true)
    {
        m_shown = false;
        m_locked = true;

        if (!animated)
        {
            ApplyAlpha(false);
        }
    }

    public void UnlockAndShow()
    {
        m_locked = false;
        m_shown = true;
    }

    public void Lock(bool locked)
    {
        m_locked = locked;
    }

    /// <summary>
    /// Visible or Hidden override every other visibility rule until None gives control back to
    /// them.
    /// </summary>
    public void ForceState(CursorState state)
    {
        m_forcedState = state;
    }

    /// <summary>
    /// Forgets pending CursorSemaphoreIncrement events; MAUWorld calls it after a saved game is
    /// loaded, together with the input semaphore reset.
    /// </summary>
    public void _ResetCursorSemaphore()
    {
        m_semaphore = 0;
    }

    #endregion

    #region Looks

    public void Highlight()
    {
        m_highlighted = true;
    }

    public void Unhighlight()
    {
        m_highlighted = false;
    }

    /// <summary>
    /// The close cursor: clicking now closes what is open (conversation, profile, storyboard
    /// picture).
    /// </summary>
    public void ShowCursorClose()
    {
        if (m_clickCloseTimer > 0.0f)
        {
            return;
        }

        m_closeShown = true;
    }

    public void HideCursorClose()
    {
        m_closeShown = false;
        m_clickCloseTimer = 0.0f;
    }

    /// <summary>
    /// Feedback of a click that closed something: the close cursor shows pressed for a moment and
    /// then goes away.
    /// </summary>
    public void ClickCursorClose()
    {
        m_closeShown = true;
        m_clickCloseTimer = clickCloseTime > 0.0f ? clickCloseTime : 0.01f;
    }

    public void HideExitArrow()
    {
        m_exitArrowShown = false;
    }

    #endregion

    #region Position

    /// <summary>
    /// Places the cursor at a screen position (pixels, origin bottom left, like
    /// Input.mousePosition). The system pointer cannot be moved through the engine, so the graphic
    /// stays there until the mouse moves.
    /// </summary>
    public void SetPosition(Vector2 position)
    {
        m_positionPinned = true;
        m_pinnedPosition = position;
        m_mousePositionWhenPinned = MAUInput.mousePosition;

        FollowPointer();
    }

    public void SetPosition(int x, int y)
    {
        SetPosition(new Vector2(x, y));
    }

    /// <summary>
    /// Ends a viewport drag: the cursor hidden on BeginDrag comes back where the drag began. In a
    /// full-screen viewport the cursor was not parked, so it is only shown.
    /// </summary>
    public void SetPositionAndShow(Vector3 position, bool fullScreen)
    {
        if (!fullScreen)
        {
            SetPosition(new Vector2(position.x, position.y));
        }

        Show(false);
    }

    #endregion

    #region Events

    private bool OnCursorSemaphoreIncrement(GameEvent gameEvent, params object[] param)
    {
        m_semaphore++;
        return false;
    }

    private bool OnCursorSemaphoreDecrement(GameEvent gameEvent, params object[] param)
    {
        if (m_semaphore > 0)
        {
            m_semaphore--;
        }
        else
        {
            Debug.LogWarning("[MAUCursor] CursorSemaphoreDecrement without a pending increment");
        }
        return false;
    }

    /// <summary>
    /// The first parameter is the object under the pointer; none or null clears it.
    /// </summary>
    private bool OnUIFocusChange(GameEvent gameEvent, params object[] param)
    {
        currentFocusedUIGameObject = (param != null && param.Length > 0) ? param[0] as GameObject : null;

        bool highlight = currentFocusedUIGameObject != null;
        if (highlight && !m_highlightWhenShowingItems && currentFocusedUIGameObject.GetComponent<MAUInventoryItem>() != null)
        {
            highlight = false;
        }

        if (highlight)
        {
            Highlight();
            m_focusHighlight = true;
        }
        else if (m_focusHighlight)
        {
            Unhighlight();
            m_focusHighlight = false;
        }

        return false;
    }

    /// <summary>
    /// A viewport drag parks the cursor; SetPositionAndShow brings it back.
    /// </summary>
    private bool OnBeginDrag(GameEvent gameEvent, params object[] param)
    {
        Hide();
        return false;
    }

    /// <summary>
    /// A click on a scene hotspot. Listeners of higher priority (menus, dialogs, inventory) see the
    /// click first and can stop it.
    /// </summary>
    private bool OnClick(GameEvent gameEvent, params object[] param)
    {
        if (!SceneHotspotsAvailable())
        {
            return false;
        }

        MAUHotspot hotspot = FindHotspotUnderCursor();
        if (hotspot == null)
        {
            return false;
        }

        Debug.Log("[MAUCursor] Click on hotspot " + hotspot.name);

        if (hotspot.m_callbackOnClick != null && hotspot.m_onClickSendMessage != null)
        {
            hotspot.m_callbackOnClick.SendMessage(hotspot.m_onClickSendMessage, hotspot);
        }

        MAUPlayer player = MAUWorld.Instance.CurrentPlayer;
        if (player == null || player.IsStatic)
        {
            MAUHotspotManager.Instance.OpenHotspot(hotspot);
        }
        else
        {
            // Shown before the walk starts; the player hides it when the walk is replaced or
            // stopped.
            m_exitArrowShown = hotspot.IsExit;
            player.GoToHotspot(hotspot);
        }

        return false;
    }

    #endregion

    #region Hotspot under the cursor

    /// <summary>
    /// Scene hotspots take the pointer only while nothing covers the scene and input is free, the
    /// same conditions under which the gamepad shows its hotspot markers.
    /// </summary>
    private bool SceneHotspotsAvailable()
    {
        MAUWorld world = MAUWorld.Instance;

        if (world == null || !world.isInitialized || world.InputMode == MAUInputMode.GamePad)
        {
            return false;
        }

        if (world.LockInput || !world.InputSemaphoreIsGreen || currentFocusedUIGameObject != null)
        {
            return false;
        }

        if (MAUHotspotManager.Instance == null || MAUViewportManager.Instance == null || MAUViewportManager.Instance.CurrentViewport != null)
        {
            return false;
        }

        if (MAUDialogManager.Instance != null && MAUDialogManager.Instance.IsShowingDialog)
        {
            return false;
        }

        if (world.Veil != null && world.Veil.State != UIElementState.Hidden)
        {
            return false;
        }

        MAUUIController ui = world.UIController;
        if (ui != null && (ui.IsStoryBoardOpened || (ui.MenuWindowManager != null && ui.MenuWindowManager.IsShowing)))
        {
            return false;
        }

        return true;
    }

    private MAUHotspot FindHotspotUnderCursor()
    {
        MAUHotspotManager.Instance.CurrentHotspotUnderCursor = null;
        MAUMessaging.Send(GameEvent.CheckHotspotUnderCursor);

        MAUHotspot hotspot = MAUHotspotManager.Instance.CurrentHotspotUnderCursor;
        if (hotspot != null && !hotspot.isActiveAndEnabled)
        {
            hotspot = null;
        }

        return hotspot;
    }

    /// <summary>
    /// Mouse hover: highlights the cursor while it is over a hotspot. Only changes of the hovered
    /// hotspot touch the highlight, so explicit Highlight/Unhighlight calls are not overridden.
    /// </summary>
    private void UpdateHotspotUnderCursor()
    {
        MAUHotspot hotspot = null;

        if (MAUWorld.Instance != null && MAUWorld.Instance.InputMode == MAUInputMode.Mouse && IsVisible && SceneHotspotsAvailable())
        {
            hotspot = FindHotspotUnderCursor();
        }

        if (hotspot != m_hotspotUnderCursor)
        {
            m_hotspotUnderCursor = hotspot;

            if (hotspot != null)
            {
                Highlight();
            }
            else
            {
                Unhighlight();
            }
        }
    }

    #endregion

    #region Drawing

    private bool IsDrawn
    {
        get
        {
            return IsVisible && MAUWorld.Instance != null && MAUWorld.Instance.InputMode == MAUInputMode.Mouse;
        }
    }

    private void FollowPointer()
    {
        Vector3 mousePosition = MAUInput.mousePosition;

        if (m_positionPinned && mousePosition != m_mousePositionWhenPinned)
        {
            m_positionPinned = false;
        }

        Vector2 screenPosition = m_positionPinned ? m_pinnedPosition : new Vector2(mousePosition.x, mousePosition.y);

        if (m_rectTransform != null)
        {
            m_rectTransform.anchoredPosition = MAUResolutionManager.GetPointUsingReferenceResolution(screenPosition);
        }
    }

    private void ApplyLook()
    {
        CursorLook look = CursorLook.Normal;

        if (m_closeShown)
        {
            look = CursorLook.Close;
        }
        else if (m_exitArrowShown)
        {
            look = CursorLook.ExitArrow;
        }
        else if (m_highlighted)
        {
            look = CursorLook.Highlight;
        }

        SetGraphicActive(normalGraphic, look == CursorLook.Normal);
        SetGraphicActive(highlightGraphic, look == CursorLook.Highlight);
        SetGraphicActive(closeGraphic, look == CursorLook.Close);
        SetGraphicActive(exitArrowGraphic, look == CursorLook.ExitArrow);

        transform.localScale = (m_clickCloseTimer > 0.0f) ? m_initialScale * clickCloseScale : m_initialScale;
    }

    private static void SetGraphicActive(GameObject graphic, bool active)
    {
        if (graphic != null && graphic.activeSelf != active)
        {
            graphic.SetActive(active);
        }
    }

    private void ApplyAlpha(bool animated)
    {
        if (m_canvasGroup == null)
        {
            return;
        }

        float target = IsDrawn ? 1.0f : 0.0f;

        if (!animated || fadeTime <= 0.0f)
        {
            m_canvasGroup.alpha = target;
        }
        else
        {
            // Linear fade: a full 0 to 1 change takes fadeTime.
            float maxDelta = Time.deltaTime / fadeTime;
            float delta = target - m_canvasGroup.alpha;

            if (Mathf.Abs(delta) <= maxDelta)
            {
                m_canvasGroup.alpha = target;
            }
            else
            {
                m_canvasGroup.alpha += (delta > 0.0f) ? maxDelta : -maxDelta;
            }
        }
    }

    #endregion
}
