/*
 * Drives one player's inventory panel, which slides up from below and holds two horizontal
 * scrolls, regular items and info items, with the player buttons between them. AddItem creates
 * items keyed by name. A status-change event gives an item a slot or removes it and compacts the
 * rest, then UpdateInventoryVisual shares slots between the scrolls and animates everything into
 * place. Each frame, ControlState moves the panel along the show/hide animation built by SetState,
 * and UpdateAnimations steps the layout. Gamepad triggers open the panel and focus items, the
 * D-pad walks positions, and releasing the trigger closes it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Manages the inventories.
/// <para>The Inventory can be shown/hidden by tapping on the radial button at the bottom left of the screen.</para>
/// <para>The list of items is populated with hotspots the player has collided with during the game.</para>
/// <para>You can retrieve items from the Inventory by tapping on them</para>
/// <para>Some hotspots can be only retrieved after the player has selected a proper item in the Inventory.</para>
/// <para>To use an Inventory item with a hotspot, simply select the desired item in the Inventory and tap on the hotspot.</para>
/// <para>Check <see cref="CALVETIAHotspot3D.useItem"/> for complete guidance.</para>
/// </summary>
public class MAUInventory : MonoBehaviour
{

    #region Public (ordered) attribs and methods

    #region Camera interface

    public MAUInventoryPlayers Players;
    public RectTransform PlayersRect;
    public RectTransform m_ItemsScroll;
    public GameObject m_ItemsScrollContent;
    public RectTransform m_InfoItemsScroll;
    public GameObject m_InfoItemsScrollContent;

    protected RectTransform thisRect;
    /// <summary>
    /// Width of one slot in reference-resolution units. Every slot position, content width and snap
    /// offset below is a multiple of it.
    /// </summary>
    public float m_ItemWidth = 168;
    public float m_ItemHeight = 168;

    /// <summary>
    /// Anchored position from the scene. The panel is always placed at this position moved down by
    /// m_fOffsetY.
    /// </summary>
    protected Vector2 m_DefaultPosition;
    protected float m_fOffsetY;
    /// <summary>
    /// Pointer height in reference resolution above which a click closes the panel; Start sets it
    /// to the height of the player buttons rect.
    /// </summary>
    protected float m_fMinYToClose;

    /// <summary>
    /// Number of visible regular items. It is also the next position handed out by
    /// OnInventoryItemStatusChange, so visible positions stay 0 to count-1.
    /// </summary>
    protected int m_iCurrentItems;
    protected int m_iCurrentInfoItems;

    /// <summary>
    /// Vertical offset animation for showing and hiding, created by SetState and sampled by
    /// ControlState.
    /// </summary>
    protected MAUAnimatedFloat animationInventory;

    public bool takingItem = false;

    /// <summary>
    /// Content width applied once the layout animations end: m_ItemWidth * count + 24, e.g.
    /// 168*3+24 = 528.
    /// </summary>
    private float targetInventoryContentWidth = 0;
    /// <summary>
    /// Slots each scroll gets when neither has to borrow from the other.
    /// </summary>
    public int defaultItemsCountInScroll = 5; //Default 5 for both inventory and info items
    private float targetInfoItemsContentWidth = 0;

    /// <summary>
    /// Inventory items dictionary.
    /// <para>The dictionary key is the item name, to be the hotspot light name.</para>
    /// </summary>
    protected Dictionary<string, MAUInventoryItem> m_vItemsDictionary = new Dictionary<string, MAUInventoryItem>();

    public MAUScrollRect inventoryScrollRect;
    public MAUScrollRect infoItemsScrollRect;

    private Vector2 backupInventoryScrollPosition;
    private Vector2 backupInfoItemsScrollPosition;

    /// <summary>
    /// Input-blocking object turned on while a timed close is pending; SetState(Hidden) turns it
    /// off and restores the player buttons.
    /// </summary>
    public GameObject eventsWall;

    /// <summary>
    /// Item status, gamepad and focus events are acted on only when their player matches this
    /// number.
    /// </summary>
    public int PlayerNumber = 1;

    /// <summary>
    /// Set when a show is asked for, or the panel is hidden, during a dialog; OnDialogEnds then
    /// reopens the panel.
    /// </summary>
    public bool ShowInventoryOnDialogEnds = false;

    /// <summary>
    /// Item highlighted by the gamepad; null when focus is on a player button or on nothing.
    /// </summary>
    private MAUInventoryItem currentFocusedItem;
    /// <summary>
    /// Positions of the last focused items, so the next trigger press returns to the same item.
    /// </summary>
    private int lastInventoryIndex = 0;
    private int lastInfoItemIndex = 0;

    /// <summary>
    /// Per-position visibility flags sent with ScrollItemsVisibleStateChange. While they are null,
    /// FocusItem does not scroll.
    /// </summary>
    private List<bool> itemsVisibleInScroll;
    private List<bool> infoItemsVisibleInScroll;

    /// <summary>
    /// Set when a trigger is released while a viewport is open; OnViewportCloseAnimationEnds then
    /// does the close.
    /// </summary>
    private bool closeInventoryPending = false;

    public float disbledPlayersAlpha = 0.4f;

    #endregion

    #region Public interface

    /// <summary>
    /// Returns the inventory items dictionary.
    /// </summary>
    public Dictionary<string, MAUInventoryItem> GetItems() { return m_vItemsDictionary; }

    /// <summary>
    /// Returns or sets the current number of items in the inventory.
    /// </summary>
    protected int currentItems
    {
        get { return m_iCurrentItems; }
        set { m_iCurrentItems = value; }
    }

    /// <summary>
    /// Returns or sets the current number of info items in the inventory.
    /// </summary>
    protected int currentInfoItems
    {
        get { return m_iCurrentInfoItems; }
        set { m_iCurrentInfoItems = value; }
    }

    /////////////////////////////////////////////////////////////
    #region State
    /// <summary>
    /// The offset from the inventory initial position.
    /// <para>In Hiding mode is the height offset calculated by an animation.</para>
    /// 	<para>In other modes the value is discrete but interpolated to smooth the change.</para>
    /// </summary>
    public float inventoryOffsetY = 220f;

    protected UIElementState state = UIElementState.Hidden;

    /// <summary>
    /// Returns true if the inventory is Showing or Visible.
    /// </summary>
    public bool IsShowing { get { return state == UIElementState.Showing || state == UIElementState.Visible; } }

    /// <summary>
    /// Returns true if the inventory is Visible.
    /// </summary>
    public bool IsInPosition { get { return (m_fOffsetY <= 0.05f); } }

    /// <summary>
    /// Returns the current UI element state.
    /// </summary>
    public UIElementState State { get { return state; } }
    #endregion

    #region Events
    /// <summary>
    /// MonoBehaviour Awake method.
    /// </summary>
    void Awake() { }

    /// <summary>
    /// MonoBehaviour Start method.
    /// <para>Configures the inventory.</para>
    /// </summary>
    void Start()
    {
        thisRect = GetComponent<RectTransform>();
        m_DefaultPosition = thisRect.anchoredPosition;
        m_fMinYToClose = PlayersRect.sizeDelta.y;

        MAUMessaging.AddListener(GameEvent.Click, OnClick, MAUMessaging.Priority.Medium, false);
        MAUMessaging.AddListener(GameEvent.InventoryItemStatusChange, OnInventoryItemStatusChange);
        MAUMessaging.AddListener(GameEvent.ChangePlayer, OnChangePlayer);
        MAUMessaging.AddListener(GameEvent.GamepadButtonPressed, OnGamepadButtonPressed);
        MAUMessaging.AddListener(GameEvent.GamepadButtonReleased, OnGamepadButtonReleased);
        MAUMessaging.AddListener(GameEvent.ScrollItemsVisibleStateChange, OnScrollItemsVisibleStateChange);
        MAUMessaging.AddListener(GameEvent.ViewportCloseAnimationEnds, OnViewportCloseAnimationEnds);
        MAUMessaging.AddListener(GameEvent.ItemsToUseWithWindowsClosed, OnItemsToUseWithWindowsClosed);

        // Dialog begins:
        MAUMessaging.AddListener(GameEvent.DialogStarts, OnDialogStarts);
        MAUMessaging.AddListener(GameEvent.DialogEnds, OnDialogEnds);

        // The panel starts fully hidden: its offset equals inventoryOffsetY, matching the initial
        // Hidden state.
        thisRect.anchoredPosition = m_DefaultPosition + new Vector2(0, -inventoryOffsetY);
        m_fOffsetY = inventoryOffsetY;

        // Lets held D-pad directions repeat focus moves through DisplacementCallback, if that
        // component is on this object.
        SubscribeContinuousDisplacement();

        // Configure fade effect:
        ConfigureFadeEffect();
    }

    /// <summary>
    /// MonoBehaviour OnDestroy method.
    /// </summary>
    void OnDestroy()
    {
        // Every listener added in Start is removed here, so a destroyed inventory no longer
        // handles these events.
        MAUMessaging.RemoveListener(GameEvent.Click, OnClick);
        MAUMessaging.RemoveListener(GameEvent.InventoryItemStatusChange, OnInventoryItemStatusChange);
        MAUMessaging.RemoveListener(GameEvent.ChangePlayer, OnChangePlayer);
        MAUMessaging.RemoveListener(GameEvent.GamepadButtonPressed, OnGamepadButtonPressed);
        MAUMessaging.RemoveListener(GameEvent.GamepadButtonReleased, OnGamepadButtonReleased);
        MAUMessaging.RemoveListener(GameEvent.ScrollItemsVisibleStateChange, OnScrollItemsVisibleStateChange);
        MAUMessaging.RemoveListener(GameEvent.ViewportCloseAnimationEnds, OnViewportCloseAnimationEnds);
        MAUMessaging.RemoveListener(GameEvent.ItemsToUseWithWindowsClosed, OnItemsToUseWithWindowsClosed);

        // Dialog events:
        MAUMessaging.RemoveListener(GameEvent.DialogStarts, OnDialogStarts);
        MAUMessaging.RemoveListener(GameEvent.DialogEnds, OnDialogEnds);

        UnsubscribeContinuousDisplacement();
    }

    /// <summary>
    /// Handles the click event.
    /// <para>Hides the inventory if the click position is over the viewport but not the player buttons.</para>
    /// </summary>
    protected virtual bool OnClick(GameEvent gameEvent, params object[] param)
    {
        // Clicks never close the panel while viewports are open. Otherwise any click above the
        // player buttons' height closes it, and the method returns true.
        if (IsShowing && !MAUViewportManager.Instance.HasViewportsOpened)
        {
            if (MAUResolutionManager.GetMousePositionUsingReferenceResolution().y > m_fMinYToClose)
            {
                AutoClose();
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Handles the inventory item status change event.
    /// <para>May add a new item to the inventory or hide a new from it.</para>
    /// </summary>
    protected virtual bool OnInventoryItemStatusChange(GameEvent gameEvent, params object[] param)
    {
        // Get inventory items dictionary:
        MAUInventoryItem item = (MAUInventoryItem)param[0];
        // Position -1 means not shown. A visible status on an item with no position appends it to
        // the end of its scroll; a hidden status on a placed item removes it.
        MAUInventoryItemStatus v_newStatus = item.GetCurrentStatus();
        bool isAnItemRemoved = false;
        bool isAdditem = false;
        bool isInfoItem = false;
        if (item.NumberOfPlayer == PlayerNumber)
        {
            // Add hotspot to Inventory:
            if (v_newStatus.HideInInventory == false && item.Position == -1)
            {
                if (item.IsInfoItem)
                {
                    item.Position = m_iCurrentInfoItems;
                    m_iCurrentInfoItems++;
                    isInfoItem = true;
                }
                else
                {
                    item.Position = m_iCurrentItems;
                    m_iCurrentItems++;
                    isAdditem = true;
                    // Only regular items are recorded as collected in the current save slot.
                    MAUSavedGamesManager.Instance.currentSlot.CollectItem(item.name);
                }
            }
            // Hide hotspot from Inventory:
            else if (v_newStatus.HideInInventory == true && item.Position != -1)
            {
                // Compacts positions. Removing position 1 from items at 0, 1, 2 and 3 moves 2 and
                // 3 down to 1 and 2. Only visible items of the same kind shift; the removed item
                // already reports HideInInventory and is skipped.
                foreach (MAUInventoryItem _Item in m_vItemsDictionary.Values)
                {
                    // Get item status:
                    MAUInventoryItemStatus _ItemStatus = _Item.GetCurrentStatus();
                    if (_ItemStatus != null)
                    {
                        if (_ItemStatus.HideInInventory == false)
                        {
                            if (_Item.Position > item.Position && item.IsInfoItem == _Item.IsInfoItem)
                            {
                                _Item.Position--;
                            }
                        }
                    }
                }
                item.Position = -1;
                if (item.IsInfoItem)
                {
                    m_iCurrentInfoItems--;
                }
                else
                {
                    m_iCurrentItems--;
                }
                isAnItemRemoved = true;
            }
            // The layout is rebuilt on every status change of this player's items, but item
            // movement is animated only on removal.
            UpdateInventoryVisual(isAnItemRemoved);


            if (isAdditem)
            {
                // After an add, the scroll snaps to its end. With 5 slots and 7 items, (5-7)*168 =
                // -336 shifts it two slots left, so the newest item is in view.
                inventoryScrollRect.SetSnap((inventoryItemSlots - currentItems) * m_ItemWidth, m_ItemWidth);
            }
            else if (isInfoItem)
            {
                infoItemsScrollRect.SetSnap((infoItemSlots - currentInfoItems) * m_ItemWidth, m_ItemWidth);
            }
        }
        return false;
    }

    protected virtual bool OnChangePlayer(GameEvent gameEvent, object[] param)
    {
        return false;
    }

    /// <summary>
    /// MonoBehaviour Update method.
    /// </summary>
    private void Update()
    {
        ControlState();
        UpdateAnimations();
    }
    ////////////////////////////////////////////////////////////
    #endregion

    #endregion

    #region InventoryPosition
    public int inventoryItemSlots = 5;
    public int infoItemSlots = 5;

    Dictionary<RectTransform, MAUAnimatedVector3> InventoryPositionAnis = new Dictionary<RectTransform, MAUAnimatedVector3>();
    Dictionary<RectTransform, MAUAnimatedFloat> InventorySizeAnis = new Dictionary<RectTransform, MAUAnimatedFloat>();

    /// <summary>
    /// Runs each frame and writes the current value of every running layout animation. When none is
    /// running, it clears both tables, applies the final content widths, snaps both scrolls to
    /// their end and sends InventoryItemsAnimationEnds. With empty tables it returns at once, so
    /// the event is sent only once per layout change.
    /// </summary>
    protected virtual void UpdateAnimations()
    {
        if (InventoryPositionAnis.Count == 0 && InventorySizeAnis.Count == 0)
            return;

        bool allAnimationsDone = true;

        foreach (KeyValuePair<RectTransform, MAUAnimatedVector3> entry in InventoryPositionAnis)
        {
            if (entry.Value.IsDone == false)
            {
                allAnimationsDone = false;
                // Finished entries are no longer written, so their last written value stays until
                // every animation is done.
                entry.Key.localPosition = entry.Value.Value;
            }
        }

        foreach (KeyValuePair<RectTransform, MAUAnimatedFloat> entry in InventorySizeAnis)
        {
            if (entry.Value.IsDone == false)
            {
                allAnimationsDone = false;
                entry.Key.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, entry.Value.Value);
            }
        }

        if (allAnimationsDone)
        {
            InventoryPositionAnis.Clear();
            InventorySizeAnis.Clear();

            // Content widths are applied only after the movement, so the scroll contents do not
            // resize while the items are still moving.
            RectTransform rect = m_ItemsScrollContent.GetComponent<RectTransform>();
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, targetInventoryContentWidth);

            rect = m_InfoItemsScrollContent.GetComponent<RectTransform>();
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, targetInfoItemsContentWidth);

            inventoryScrollRect.SetSnap((inventoryItemSlots - currentItems) * m_ItemWidth, 0);
            infoItemsScrollRect.SetSnap((infoItemSlots - currentInfoItems) * m_ItemWidth, 0);

            MAUMessaging.Send(GameEvent.InventoryItemsAnimationEnds);
        }
    }

    /// <summary>
    /// Recomputes the slot split and the player buttons' x, then queues size and position
    /// animations for both scrolls, their items and the buttons. When animate is false, items jump
    /// to their slots, but the scrolls and buttons are still animated.
    /// </summary>
    protected virtual void UpdateInventoryVisual(bool animate)
    {
        Vector2 endPos = PlayersRect.anchoredPosition;

        InventoryPositionAnis.Clear();
        InventorySizeAnis.Clear();

        // Both slot counts go back to the default on each call; the scroll that overflows then
        // borrows free slots from the other one.
        inventoryItemSlots = defaultItemsCountInScroll;
        infoItemSlots = defaultItemsCountInScroll;

        if (currentItems > defaultItemsCountInScroll && currentInfoItems < defaultItemsCountInScroll)
        {
            int extra = currentItems - defaultItemsCountInScroll; // Items in inventory over default
            int free = defaultItemsCountInScroll - currentInfoItems; // Free space in infoItems scroll

            // Borrows the smaller of the overflow and the other scroll's free slots. With a
            // default of 5, 7 items and 2 info items give extra 2 and free 3, so 7 and 3 slots; 9
            // items give 8 and 2. The buttons then move to 168*slots+24, e.g. 168*7+24 = 1200.
            inventoryItemSlots = inventoryItemSlots + (free - extra > 0 ? extra : free);
            infoItemSlots = infoItemSlots - (free - extra > 0 ? extra : free);

            endPos.x = m_ItemWidth * inventoryItemSlots + 24f;
        }
        else if (currentItems < defaultItemsCountInScroll && currentInfoItems > defaultItemsCountInScroll)
        {
            int extra = currentInfoItems - defaultItemsCountInScroll; // InfoItems over default
            int free = defaultItemsCountInScroll - currentItems; // Free space in inventory scroll

            inventoryItemSlots = inventoryItemSlots - (free - extra > 0 ? extra : free);
            infoItemSlots = infoItemSlots + (free - extra > 0 ? extra : free);

            endPos.x = m_ItemWidth * inventoryItemSlots + 24f;
        }
        else 
        {
            // With no borrowing, the player buttons are centred on the reference width.
            endPos.x = MAUConstants.REFERENCE_RESOLUTION_WIDTH * 0.5f - PlayersRect.sizeDelta.x * 0.5f;

        }

        // The items scroll widens or narrows to the buttons' new x, so the buttons sit right after
        // it.
        InventorySizeAnis.Add(m_ItemsScroll, new MAUAnimatedFloat(m_ItemsScroll.GetWidth(), endPos.x, 0.3f, MAUEasingType.Linear)
        {
            EasingType = MAUInventoryManager.Instance.inventoryAnisEase
        });
        targetInventoryContentWidth = m_ItemWidth * currentItems + 24f;
        List<MAUInventoryItem> itemsToMove = new List<MAUInventoryItem>();


        foreach (MAUInventoryItem item in m_vItemsDictionary.Values)
        {
            if (item.IsInfoItem == false && item.GetCurrentStatus() != null && item.GetCurrentStatus().HideInInventory == false)
                itemsToMove.Add(item);
        }

        // Sorted with MAUInventoryItem's own ordering, which sets the order of the staggered
        // durations below.
        itemsToMove.Sort();

        int modifier = 0;
        foreach (MAUInventoryItem item in itemsToMove)
        {
            RectTransform itemT = item.GetComponent<RectTransform>();
            // Slot centre is position*width + width/2 + 12; with 168 that gives 96 for position 0
            // and 432 for position 2.
            Vector3 targetPos = new Vector3(m_ItemWidth * item.Position + m_ItemWidth * 0.5f + 12f, 0, 0);
            // Items already in place, or all items when not animating, are set directly. The rest
            // get durations rising by 0.1 s each (0.25, 0.35, ...), so they arrive one after
            // another.
            if (animate == false || targetPos == itemT.localPosition)
                itemT.localPosition = targetPos;
            else
                InventoryPositionAnis.Add(itemT, new MAUAnimatedVector3(itemT.localPosition, targetPos, 0.25f + modifier++ / 10f)
                {
                    EasingType = MAUInventoryManager.Instance.inventoryAnisEase
                });
        }

        // The player buttons and the info scroll are always animated, after the regular items, so
        // the tables are never empty after this call and UpdateAnimations always finishes with its
        // event.
        InventoryPositionAnis.Add(PlayersRect, new MAUAnimatedVector3(PlayersRect.localPosition, endPos, 0.25f + modifier++ / 10f)
        {
            EasingType = MAUInventoryManager.Instance.inventoryAnisEase
        });

        // The info scroll starts right after the player buttons: their new x plus their width.
        InventoryPositionAnis.Add(m_InfoItemsScroll, new MAUAnimatedVector3(m_InfoItemsScroll.anchoredPosition, new Vector3(endPos.x + PlayersRect.sizeDelta.x, 0, 0), 0.25f + modifier / 10f)
        {
            EasingType = MAUInventoryManager.Instance.inventoryAnisEase
        });

        InventorySizeAnis.Add(m_InfoItemsScroll, new MAUAnimatedFloat(m_InfoItemsScroll.GetWidth(), m_ItemWidth * infoItemSlots + 24f, 0.25f + modifier++ / 10f, MAUEasingType.Linear)
        {
            EasingType = MAUInventoryManager.Instance.inventoryAnisEase
        });
        targetInfoItemsContentWidth = m_ItemWidth * currentInfoItems + 24f;
        List<MAUInventoryItem> itemsInfoToMove = new List<MAUInventoryItem>();

        foreach (MAUInventoryItem item in m_vItemsDictionary.Values)
        {
            if (item.IsInfoItem && item.GetCurrentStatus() != null && item.GetCurrentStatus().HideInInventory == false)
                itemsInfoToMove.Add(item);
        }
        itemsInfoToMove.Sort();

        // Info items are placed the same way inside their own scroll content, and the stagger
        // continues.
        foreach (MAUInventoryItem infoItem in itemsInfoToMove)
        {
            RectTransform itemT = infoItem.GetComponent<RectTransform>();
            Vector3 targetPos = new Vector3(m_ItemWidth * infoItem.Position + m_ItemWidth * 0.5f + 12f, 0, 0);
            if (animate == false || targetPos == itemT.localPosition)
                itemT.localPosition = targetPos;
            else
                InventoryPositionAnis.Add(itemT, new MAUAnimatedVector3(itemT.localPosition, targetPos, 0.25f + modifier++ / 10f)
                {
                    EasingType = MAUInventoryManager.Instance.inventoryAnisEase
                });
        }
    }
    #endregion

    #region PlayersInterface
    public virtual void UpdatePlayersButton()
    {
        // Player buttons stay unclickable while any viewport is open.
        if (MAUViewportManager.Instance.HasViewportsOpened)
        {
            Players.SetInteractable(false);
        }
        else
        {
            Players.SetInteractable(true);
        }
    }
    #endregion

    #region Inventory Interface
    /// <summary>
    /// Hides or shows the inventory
    /// </summary>
    public virtual void Show(bool _bShow, float _fTimeBeforceClose = 0f)
    {
        // Any explicit show or hide cancels a pending reopen after a dialog.
        ShowInventoryOnDialogEnds = false;
        if (_bShow)
        {
            // During a dialog, unless an item is being taken, showing is deferred: the flag makes
            // OnDialogEnds open the panel. Only the veil is hidden now, and only when no viewport
            // is open and no player swap is running.
            if (MAUDialogManager.Instance.IsWorking && !MAUInventoryManager.Instance.TakingItem)
            {
                ShowInventoryOnDialogEnds = true;
                if (MAUViewportManager.Instance.CurrentViewport == null && !MAUInventoryManager.Instance.CurrentInventory.Players.SwappingPlayer)
                {
                    MAUWorld.Instance.HideVeil(0.1f, false);
                }
                return;
            }

            // Cancel close invoked method:
            if (IsInvoking("AutoClose"))
            {
                // A new show cancels a pending timed close and undoes its temporary button mode
                // and events wall.
                CancelInvoke("AutoClose");

                Players.RestoreButtonsMode();
                eventsWall.SetActive(false);
            }

            // Invoke close method:
            if (!IsShowing && _fTimeBeforceClose > 0)
            {
                // A timed show from the hidden state shows only this player's button, blocks input
                // with the events wall and closes the panel itself after the delay.
                Players.SetTempButtonsMode(PlayerButtonsMode.Single, PlayerNumber);
                Invoke("AutoClose", _fTimeBeforceClose);
                eventsWall.SetActive(true);
            }

            // Update state:
            if (!IsShowing)
            {
                SetState(UIElementState.Showing);
            }
        }
        else if (IsShowing)
        {
            // Hiding cancels any timed close. The veil is hidden over the panel's hide time unless
            // a viewport is open or the players are swapping.
            CancelInvoke("AutoClose");
            if (!MAUViewportManager.Instance.HasViewportsOpened && !MAUInventoryManager.Instance.CurrentInventory.Players.SwappingPlayer)
            {
                MAUWorld.Instance.HideVeil(MAUInventoryManager.Instance.animationInventoryHideTime, false);
            }
            SetState(UIElementState.Hidding);
        }
    }

    /// <summary>
    /// Auto close inventory method:
    /// Hide the mini-A button.
    /// Show the UI buttons
    /// Hide the inventory
    /// </summary>
    public virtual void AutoClose()
    {
        // With a viewport open, only the panel is hidden; the MiniA prompt, veil and UI buttons
        // are left as they are.
        if (!MAUViewportManager.Instance.HasViewportsOpened)
        {
            MAUWorld.Instance.UIController.GamePadUI.MiniA.Show(false);
            MAUWorld.Instance.HideVeil(MAUInventoryManager.Instance.animationInventoryHideTime, false);
            MAUMessaging.Send(GameEvent.ShowUIButtons, true);
        }

        Show(false);
    }

    /// <summary>
    /// Clears the inventory.
    /// <para>The method destroys all the existing items.</para>
    /// </summary>
    public virtual void Clear()
    {
        // Send clear inventory event:
        MAUMessaging.Send(GameEvent.ClearInventory, null);

		/* This loop is done in order to destory in the correct order the items that have a popup or a tooltip.
		 * If everything would get destroyed at the same iteration of the loop, the popup will get destyored
		 * before the item and the popup would try to destroy itself and it would throw a null reference
		 * exception because the popup would have allready been destroyed. */
		for (int i = 0; i < 2; i++)
		{
			// Destroy takes effect at the end of the frame, so the dictionary can be iterated and
			// then cleared. The counters return to 0, so new items get positions from 0 again.
			foreach (MAUInventoryItem item in m_vItemsDictionary.Values)
				Destroy(item.gameObject);

			m_vItemsDictionary.Clear();

			m_iCurrentItems = 0;
			m_iCurrentInfoItems = 0;
		}
    }

    /// <summary>
    /// Adds an item to the inventory.
    /// </summary>
    /// <param name="_strKey">
    /// The item Name.
    /// Returns a reference to the new CALVETIAInventoryItem instance.
    /// The new item is cached and stored in the inventory dictionary.</param>
    /// <param name="_strIncidentKey">
    /// The hotspot name where the item is associated, to be the hotspot light name.
    /// Returns a reference to the new CALVETIAInventoryItem instance.
    /// The new item is cached and stored in the inventory dictionary.</param>
    public virtual MAUInventoryItem AddItem(string _strKey, string _strIncidentKey, bool _bIsInfoItem, int _iNumberOfPlayer)
    {
        // A duplicate key is refused with an error log and a null result. A new item is placed at
        // y -300 under the content of its own scroll.
        if (!m_vItemsDictionary.ContainsKey(_strKey))
        {
            // Create new slot:
            GameObject inventoryItemSlot = (GameObject)Instantiate((GameObject)Resources.Load("UI/InventoryItem"), Vector3.zero, Quaternion.identity);

            if (inventoryItemSlot != null)
            {
                inventoryItemSlot.transform.SetParent(transform);
                inventoryItemSlot.name = "InventoryItem - " + _strKey;
                RectTransform rectTransform = inventoryItemSlot.GetComponent<RectTransform>();
                rectTransform.localScale = Vector3.one;
                rectTransform.localPosition = new Vector3(0, -300, 1);
                if (_bIsInfoItem)
                {
                    rectTransform.SetParent(m_InfoItemsScrollContent.transform);
                }
                else
                {
                    rectTransform.SetParent(m_ItemsScrollContent.transform);
                }

                // Configure item:
                MAUInventoryItem v_Item = inventoryItemSlot.GetComponent<MAUInventoryItem>();
                // The item is given the viewport of its scroll (the parent of that scroll's
                // content) and this inventory.
                v_Item.Configure(_strKey, _strIncidentKey, _bIsInfoItem, _iNumberOfPlayer, ((_bIsInfoItem == true) ? m_InfoItemsScrollContent.transform.parent : m_ItemsScrollContent.transform.parent), this);
                m_vItemsDictionary.Add(_strKey, v_Item);

                Debug.Log("[CALVETIAInventory][AddItem] AddItem " + v_Item.Key); // Show item added

                // Return new item instance:
                return v_Item;
            }
        }
        else
        {
            Debug.LogError("ERROR - Item actualmente en el inventario! Key=" + _strKey);
        }
        return null;
    }

    /// <summary>
    /// Gets an item from the inventory.
    /// </summary>
    /// <returns> Returns a reference to the item found or null otherwise </returns>
    /// <param name="_strName"> The name of the desired item to be retrieved </param>
    public virtual MAUInventoryItem GetItem(string _strName)
    {
        // Unknown names give null rather than an exception.
        if (m_vItemsDictionary.ContainsKey(_strName))
        {
            return m_vItemsDictionary[_strName];
        }
        else
        {
            return null;
        }
    }
    #endregion

    #region State control
    /// <summary>
    /// Only the moving states do anything. While the animation runs, the offset is clamped to
    /// 0..inventoryOffsetY and applied; when it is done, the state becomes Visible or Hidden and
    /// InventoryClosed or InventoryOpened is sent.
    /// </summary>
    protected virtual void ControlState()
    {
        if (state == UIElementState.Showing ||
            state == UIElementState.Hidding)
        {
            if (animationInventory.IsDone == true)
            {
                MAUMessaging.Send(GameEvent.InventoryAnimationEnd);
                SetState((state == UIElementState.Showing) ? UIElementState.Visible : UIElementState.Hidden);
                if (state == UIElementState.Hidden)
                {
                    MAUMessaging.Send(GameEvent.InventoryClosed);
                }
                else
                {
                    MAUMessaging.Send(GameEvent.InventoryOpened);
                }
            }
            else
            {
                m_fOffsetY = Mathf.Clamp(animationInventory.Value, 0, inventoryOffsetY);
                thisRect.anchoredPosition = m_DefaultPosition + new Vector2(0, -m_fOffsetY);
            }
        }
    }

    /// <summary>
    /// InventoryAnimationBegin is sent only when a move starts from rest, not when it reverses
    /// midway. A new animation starts from the current offset, so hiding at offset 80 animates 80
    /// to 220 with the default inventoryOffsetY.
    /// </summary>
    public virtual void SetState(UIElementState newState)
    {
        if (newState == UIElementState.Hidding || newState == UIElementState.Showing)
        {
            if (state == UIElementState.Hidden || state == UIElementState.Visible)
            {
                MAUMessaging.Send(GameEvent.InventoryAnimationBegin);
            }
        }

        state = newState;
        MAUMessaging.Send(GameEvent.InventoryStatusChange, state);

        if (state == UIElementState.Visible)
        {
            m_fOffsetY = 0;
            thisRect.anchoredPosition = m_DefaultPosition + new Vector2(0, -m_fOffsetY);
        }
        else if (state == UIElementState.Hidden)
        {
            m_fOffsetY = inventoryOffsetY;
            thisRect.anchoredPosition = m_DefaultPosition + new Vector2(0, -m_fOffsetY);
            // A hide that ends a timed show also removes its events wall and temporary button
            // mode.
            if (eventsWall.activeInHierarchy)
            {
                eventsWall.SetActive(false);
                Players.RestoreButtonsMode();
            }
        }
        else if (state == UIElementState.Hidding)
        {
            animationInventory = new MAUAnimatedFloat(m_fOffsetY, inventoryOffsetY, MAUInventoryManager.Instance.animationInventoryHideTime, MAUInventoryManager.Instance.animationInventoryHideEase);
        }
        else if (state == UIElementState.Showing)
        {
            animationInventory = new MAUAnimatedFloat(m_fOffsetY, 0, MAUInventoryManager.Instance.animationInventoryShowTime, MAUInventoryManager.Instance.animationInventoryShowEase);
        }
    }

    /// <summary>
    /// Handles the dialog start event.
    /// <para>Hides the inventory.</para>
    /// </summary>
    protected virtual bool OnDialogStarts(GameEvent gameEvent, object[] param)
    {
        // An open panel slides away for the dialog and is flagged to come back when the dialog
        // ends.
        if (IsShowing)
        {
            SetState(UIElementState.Hidding);
            ShowInventoryOnDialogEnds = true;
        }
        return false;
    }

    /// <summary>
    /// Handles the dialog ends event.
    /// <para>Restores inventory visibility if needed.</para>
    /// </summary>
    protected virtual bool OnDialogEnds(GameEvent gameEvent, object[] param)
    {
        // Reopens the panel. For the controlling player, Show(true) is also called when the
        // current sub-hotspot's object name lacks "onopen" and that sub-hotspot asks for the
        // inventory.
        if (ShowInventoryOnDialogEnds)
        {
            SetState(UIElementState.Showing);
            ShowInventoryOnDialogEnds = false;

            // If subHotspot is not null, we need to know if the inventory should be shown. If the subHotspot ISN'T an OnOpen type, I know it is a OnClick type and we can show the Inventory.
            if ((PlayerNumber == MAUWorld.Instance.CurrentPlayerControl) && MAUHotspotManager.Instance.currentSubHotspot != null && !MAUHotspotManager.Instance.currentSubHotspot.gameObject.name.ToLower().Contains("onopen") && MAUHotspotManager.Instance.currentSubHotspot.ShowInventory)
            {
                Show(true, 0f);
            }
        }

        return false;
    }

    #endregion

    #region Utils
    /// <summary>
    /// Checks if the inventory contains the pointer.
    /// <param name="point">Screen position of the pointer.</param>
    /// <returns>True if the inventory contains a pointer within its region, false otherwise.</returns>
    /// </summary>
    public virtual bool IsPointInside(Vector2 point)
    {
        // Edges are exclusive: a point exactly on the rect's border counts as outside.
        return (point.x > thisRect.rect.xMin && point.x < thisRect.rect.xMax && point.y > thisRect.rect.yMin && point.y < thisRect.rect.yMax);
    }

    #endregion

    #region Fade Effect
    /// <summary>
    /// Gradient mode turns off the Mask and Image on both scroll viewports; Basic leaves them as
    /// they are.
    /// </summary>
    public virtual void ConfigureFadeEffect()
    {
        Mask mask = null;
        Image image = null;

        switch (MAUInventoryManager.Instance.fadeEffect)
        {
            case MAUInventoryManager.FadeEffect.Basic:
                break;
            case MAUInventoryManager.FadeEffect.Gradient:
                mask = m_ItemsScroll.GetComponent<Mask>();
                if (mask != null)
                    mask.enabled = false;
                image = m_ItemsScroll.GetComponent<Image>();
                if (image != null)
                    image.enabled = false;
                mask = m_InfoItemsScroll.GetComponent<Mask>();
                if (mask != null)
                    mask.enabled = false;
                image = m_InfoItemsScroll.GetComponent<Image>();
                if (image != null)
                    image.enabled = false;
                break;
        }
    }
    #endregion

    #region Gamepad
    public bool IsItemFocused { get { return currentFocusedItem != null; } }

    protected virtual bool OnGamepadButtonPressed(GameEvent gameEvent, object[] param)
    {
        // Ignored unless the event carries exactly one button, it belongs to the controlling
        // player and the inventory manager is not locked.
        if (param.Length != 1)
            return false;

        if (PlayerNumber != MAUWorld.Instance.CurrentPlayerControl)
            return false;

        if (MAUInventoryManager.Instance.Lock)
            return false;

        MAUGamePadButton button = (MAUGamePadButton)param[0];

        if (!IsShowing)
        {
            if (MAUViewportManager.Instance.CurrentViewport == null && MAUDialogManager.Instance.IsShowingDialog == false)
            {
                // With the panel closed and no viewport or dialog, LT or RT opens it and focuses
                // the remembered regular or info item 0.1 s later. Releasing the trigger before
                // then cancels that focus.
                if (button == MAUGamePadButton.LT)
                {
                    if (!Players.SwappingPlayer)
                    {
                        MAUMessaging.Send(GameEvent.ShowInventory, true);
                        Invoke("FocusInventoryItem", 0.1f);
                    }
                }
                else if (button == MAUGamePadButton.RT)
                {
                    if (!Players.SwappingPlayer)
                    {
                        MAUMessaging.Send(GameEvent.ShowInventory, true);
                        Invoke("FocusInfoItem", 0.1f);
                    }
                }
                else if (button == MAUGamePadButton.ViewCharacter) // Open character sheet viewport
                {
                    if (MAUViewportManager.Instance.CurrentViewport == null && MAUDialogManager.Instance.IsShowingDialog == false && !MAUWorld.Instance.UIController.IsStoryBoardOpened && !MAUWorld.Instance.UIController.MenuWindowManager.IsShowing)
                    {
                        MAUUtils.LastClickPosition = new Vector2(960f, 540f);
                        MAUWorld.Instance.OpenPlayerViewport(MAUWorld.Instance.CurrentPlayerControl, false);
                    }
                }
                else if (MAUInventoryManager.Instance.playerButtonsMode == PlayerButtonsMode.Double && MAUSceneSettings.Instance.HasTwoPlayers && button == MAUGamePadButton.ChangeCharacter)
                {
                    if (!Players.SwappingPlayer) // If swapping to the other player, we will need that double inventory button to show the inventory again on the right side of the screen
                    {
                        MAUMessaging.Send(GameEvent.ShowInventory, true);
                        // CurrentPlayerControl % 2 maps player 1 to 1 and player 2 to 0.
                        Players.FocusPlayer(MAUWorld.Instance.CurrentPlayerControl % 2);
                    }
                }
            }
        }
        else if (IsShowing)
        {
            if (button == MAUGamePadButton.Accept) // Take item
            {
                if (currentFocusedItem != null)
                {
                    // Accept takes the focused item. With no item focused, it clicks the focused
                    // player button if its animation is not running, then clears that focus.
                    currentFocusedItem.DoClick(null);
                }
                else if (Players.focused != -1 && !Players.ButtonsAnimationRunning)
                {
                    Players.OnPointerClick(null);
                    Players.FocusPlayer(-1);
                }
            }
            if (button == MAUGamePadButton.Cancel) // Hide inventory
            {
                // Cancel acts only with no item focused. With a viewport open it shows that
                // viewport's hotspots; otherwise a focused player button closes the panel.
                if (currentFocusedItem == null)
                {
                    if (MAUViewportManager.Instance.CurrentViewport != null)
                    {
                        MAUWorld.Instance.UIController.ViewportUI.HotspotsController.Show(MAUViewportManager.Instance.CurrentViewport as MAUViewport3D);
                    }
                    else if (Players.focused != -1)
                    {
                        Players.FocusPlayer(-1);
                        Show(false);
                    }
                }
            }
            else if (button == MAUGamePadButton.LT) // Focus first inventory item
            {
                if (!Players.SwappingPlayer)
                {
                    // Pressing a trigger again while the panel is open cancels a close deferred by
                    // an earlier release.
                    closeInventoryPending = false;
                    Players.FocusPlayer(-1);
                    FocusInventoryItem();
                }
            }
            else if (button == MAUGamePadButton.RT) // Focus first info item
            {
                if (!Players.SwappingPlayer)
                {
                    closeInventoryPending = false;
                    Players.FocusPlayer(-1);
                    FocusInfoItem();
                }
            }
            else if (button == MAUGamePadButton.DPadRight) // Focus next item
            {
                if (currentFocusedItem != null)
                {
                    // The scroll that is walked follows the held trigger: LT walks regular items,
                    // any other trigger walks info items.
                    int totalItems = (MAUButtonsMapping.triggerButtonPressed == MAUGamePadButton.LT) ? m_iCurrentItems : m_iCurrentInfoItems;
                    if (totalItems == 0) return false;

                    // Wraps around and skips positions FocusItem refuses, trying each position at
                    // most once. From 2 of 3 items it tries 0, then 1, then 2.
                    int nextPos = (currentFocusedItem.Position + 1) % totalItems;
                    for (int i = 0; i < totalItems; i++)
                    {
                        if (!FocusItem(nextPos, MAUButtonsMapping.triggerButtonPressed == MAUGamePadButton.RT))
                            nextPos = (nextPos + 1) % totalItems;
                        else
                            break;
                    }
                }
            }
            else if (button == MAUGamePadButton.DPadLeft) // Focus previous item
            {
                if (currentFocusedItem != null)
                {
                    int totalItems = (MAUButtonsMapping.triggerButtonPressed == MAUGamePadButton.LT) ? m_iCurrentItems : m_iCurrentInfoItems;
                    if (totalItems == 0) return false;

                    // C# % keeps the sign, so from position 0 this gives -1, which the loop turns
                    // into the last position. From 0 of 3 items it tries 2, then 1, then 0.
                    int nextPos = (currentFocusedItem.Position - 1) % totalItems;
                    for (int i = 0; i < totalItems; i++)
                    {
                        nextPos = (nextPos < 0) ? (totalItems - 1) : nextPos;
                        if (!FocusItem(nextPos, MAUButtonsMapping.triggerButtonPressed == MAUGamePadButton.RT))
                            nextPos = (nextPos - 1) % totalItems;
                        else
                            break;
                    }
                }
            }
        }

        return false;
    }

    protected virtual bool OnGamepadButtonReleased(GameEvent gameEvent, object[] param)
    {
        if (param.Length != 1)
            return false;

        if (PlayerNumber != MAUWorld.Instance.CurrentPlayerControl)
            return false;

        if (MAUInventoryManager.Instance.Lock)
            return false;

        MAUGamePadButton button = (MAUGamePadButton)param[0];

        // Releasing either trigger drops the focus and closes the panel; with a viewport open, the
        // close waits for OnViewportCloseAnimationEnds.
        if (button == MAUGamePadButton.LT || button == MAUGamePadButton.RT)
        {
            if (!Players.SwappingPlayer)
            {
                // Only if parent is not different from last set.
                if (MAUWorld.Instance.UIController.GamePadUI.MiniA.transform.parent != MAUWorld.Instance.UIController.godDialogCanvas.imageBalloon.transform && !MAUDialogManager.Instance.IsShowingConversation)
                {
                    // The MiniA prompt is hidden unless it is attached to the god dialog balloon
                    // or a conversation is showing.
                    MAUWorld.Instance.UIController.GamePadUI.MiniA.Show(false);
                }

                CancelInvoke("FocusInventoryItem");
                CancelInvoke("FocusInfoItem");

                if (currentFocusedItem != null)
                {
                    currentFocusedItem.OnPointerExit(null);
                    currentFocusedItem = null;
                }

                if (MAUViewportManager.Instance.CurrentViewport == null)
                {
                    if (IsShowing)
                    {
                        AutoClose();
                    }
                }
                else
                {
                    closeInventoryPending = true;
                }
            }
        }

        return false;
    }

    private void FocusInventoryItem()
    {
        // Tries the remembered position first, then the nearest available one; when
        // FindNearItemAvailable finds none, it passes -1.
        FocusItem(lastInventoryIndex, false);

        if (currentFocusedItem == null)
        {
            FocusItem(FindNearItemAvailable(lastInventoryIndex, false), false);
        }
    }

    private void FocusInfoItem()
    {
        FocusItem(lastInfoItemIndex, true);

        if (currentFocusedItem == null)
        {
            FocusItem(FindNearItemAvailable(lastInfoItemIndex, true), true);
        }
    }

    /* Returns the position of an item which can be focused. The parameters determines the item reference position and if
     * it should find another item in the inventory or info items scroll. */
    private int FindNearItemAvailable(int currentIndex, bool isInfoItem)
    {
        // Skips the current index itself, items with an open use window and the item shown in the
        // inventory viewer. With current index 3, candidates 1, 2 and 5 give 2; candidates 5 and 6
        // alone give 5.
        int highestPositionBelowCurrentIndex = -1;
        int lowestPositionAboveCurrentIndex = int.MaxValue;
        foreach (MAUInventoryItem item in m_vItemsDictionary.Values)
        {
            if (item.IsInfoItem == isInfoItem && !MAUInventoryManager.Instance.UseWindowController.IsItemOpened(item))
            {
                // AddItem names item objects "InventoryItem - " plus the key, so this comparison
                // matches the viewer's current item.
                if (MAUWorld.Instance.InventoryViewer.CurrentItem == null || "InventoryItem - " + MAUWorld.Instance.InventoryViewer.CurrentItem.name != item.name)
                {
                    if (item.Position > highestPositionBelowCurrentIndex && item.Position < currentIndex)
                    {
                        highestPositionBelowCurrentIndex = item.Position;
                    }
                    if (item.Position < lowestPositionAboveCurrentIndex && item.Position > currentIndex)
                    {
                        lowestPositionAboveCurrentIndex = item.Position;
                    }
                }
            }
        }
        /* The closest item below the current position has priority over the closest item above it.
         * If no item is found, -1 is returned.
         */
        return (highestPositionBelowCurrentIndex != -1) ? highestPositionBelowCurrentIndex
             : (lowestPositionAboveCurrentIndex != int.MaxValue) ? lowestPositionAboveCurrentIndex : -1;
    }

    /* Given a position, finds the item and focus it. This method also makes the scroll move to the new item. */
    private bool FocusItem(int position, bool isInfoItem)
    {
        // With position 0 or more, only the item at that position is tried. With -1, the first
        // eligible item met in dictionary order is taken, because the method returns on its first
        // match. Eligible means not the world's current item, no open use window and a position
        // other than -1.
        int lastIndex = int.MaxValue;
        foreach (MAUInventoryItem item in m_vItemsDictionary.Values)
        {
            if (item.IsInfoItem == isInfoItem)
            {
                if (position > -1 && item.Position != position) continue;

                if (item != MAUWorld.Instance.CurrentInventoryItem && !MAUInventoryManager.Instance.UseWindowController.IsItemOpened(item) && item.Position != -1 && (position != -1 || item.Position <= lastIndex))
                {
                    lastIndex = item.Position;

                    currentFocusedItem = item;

                    currentFocusedItem.OnPointerEnter(null);
                    if (!isInfoItem)
                    {
                        // Scrolls only when the target is known to be out of view.
                        if (itemsVisibleInScroll != null && position >= 0 && position < itemsVisibleInScroll.Count && !itemsVisibleInScroll[position])
                        {
                            if (position == 0)
                            {
                                inventoryScrollRect.SetSnap(0, 0);
                            }
                            else if (position == itemsVisibleInScroll.Count - 1)
                            {
                                // The last position snaps to the end, as after an add.
                                inventoryScrollRect.SetSnap((inventoryItemSlots - currentItems) * m_ItemWidth, 0);
                            }
                            else if (position == lastInventoryIndex)
                            {
                                // Re-focusing the same hidden position puts it in the first
                                // visible slot.
                                inventoryScrollRect.SetSnap(-position * m_ItemWidth, 0);
                            }
                            else if (position > lastInventoryIndex)
                            {
                                // Moving forward puts the item in the last visible slot: with 5
                                // slots, position 6 gives (5-6-1)*168 = -336.
                                inventoryScrollRect.SetSnap(((inventoryItemSlots - position - 1) * m_ItemWidth), 0);
                            }
                            else if (position < lastInventoryIndex)
                            {
                                // Moving backward puts the item in the first visible slot:
                                // position 3 gives -3*168 = -504.
                                inventoryScrollRect.SetSnap(-position * m_ItemWidth, 0);
                            }
                        }
                        // Kept for the next trigger press and for the direction test above.
                        lastInventoryIndex = currentFocusedItem.Position;
                    }
                    else
                    {
                        // Info items follow the same scrolling rules, using their own slot count
                        // and remembered index.
                        if (infoItemsVisibleInScroll != null && position >= 0 && position < infoItemsVisibleInScroll.Count && !infoItemsVisibleInScroll[position])
                        {
                            if (position == 0)
                            {
                                infoItemsScrollRect.SetSnap(0, 0);
                            }
                            else if (position == infoItemsVisibleInScroll.Count - 1)
                            {
                                infoItemsScrollRect.SetSnap((infoItemSlots - currentInfoItems) * m_ItemWidth, 0);
                            }
                            else if (position == lastInfoItemIndex)
                            {
                                infoItemsScrollRect.SetSnap(-position * m_ItemWidth, 0);
                            }
                            else if (position > lastInfoItemIndex)
                            {
                                infoItemsScrollRect.SetSnap(((infoItemSlots - position - 1) * m_ItemWidth), 0);
                            }
                            else if (position < lastInfoItemIndex)
                            {
                                infoItemsScrollRect.SetSnap(-position * m_ItemWidth, 0);
                            }
                        }
                        lastInfoItemIndex = currentFocusedItem.Position;
                    }

                    // Set minia tooltip to currentFocusedItem:
                    MAUWorld.Instance.UIController.GamePadUI.MiniA.transform.SetParent(currentFocusedItem.transform);
                    MAUWorld.Instance.UIController.GamePadUI.MiniA.SetPosition(new Vector2(96, 206));
                    StartCoroutine(ShowMiniAOnAnimationFinished());
                    if (currentFocusedItem != null)
                    {
                        MAUWorld.Instance.UIController.ViewportUI.ViewportButtonsController.Hide(false, true);
                        MAUWorld.Instance.UIController.ViewportUI.ViewportButtonsControllerClose.Hide(false, true);
                    }
                    return true;
                }
            }
        }

        return false;
    }

    private IEnumerator ShowMiniAOnAnimationFinished()
    {
        // Ensure MiniA Animation is stopped
        MAUWorld.Instance.UIController.GamePadUI.MiniA.Show(false);
        yield return null;
        while(InventoryPositionAnis.Count > 0 || InventorySizeAnis.Count > 0)
        {
            yield return null;
        }

        if (currentFocusedItem != null)
        {
            MAUWorld.Instance.UIController.GamePadUI.MiniA.Show(true);
        }

    }


    /* Listen to the event that fires after the inventory has showed up, that event provides with which items are visible for the
     * player, depending in that, the methods callend from input actions may move the scroll or not.*/
    protected virtual bool OnScrollItemsVisibleStateChange(GameEvent gameEvent, object[] param)
    {
        // Expects the scroll rect and its list of per-position flags. The list is kept as
        // received, and the scroll is identified by comparing it with the MAUScrollRect on each
        // viewport.
        if (param != null && param.Length == 2)
        {
            MAUScrollRect scrollRect = (MAUScrollRect)param[0];

            if (scrollRect == m_ItemsScroll.gameObject.GetComponent<MAUScrollRect>())
            {
                itemsVisibleInScroll = (List<bool>)param[1];
            }
            else if (scrollRect == m_InfoItemsScroll.gameObject.GetComponent<MAUScrollRect>())
            {
                infoItemsVisibleInScroll = (List<bool>)param[1];
            }
        }
        else
        {
            Debug.Log("[OnScrollItemsVisibleStateChange] Parámetros incorrectos.");
        }

        return false;
    }

    protected virtual bool OnViewportCloseAnimationEnds(GameEvent gameEvent, object[] param)
    {
        // A close deferred by a trigger release runs now; otherwise an open panel refocuses in the
        // scroll of the held trigger.
        if (closeInventoryPending)
        {
            AutoClose();
            closeInventoryPending = false;
        }
        else if (IsShowing)
        {
            if (MAUButtonsMapping.triggerButtonPressed == MAUGamePadButton.LT)
            {
                FocusInventoryItem();
            }
            else if (MAUButtonsMapping.triggerButtonPressed == MAUGamePadButton.RT)
            {
                FocusInfoItem();
            }
        }

        return false;
    }

    protected virtual bool OnItemsToUseWithWindowsClosed(GameEvent gameEvent, object[] param)
    {
        // Refocusing is delayed by one frame through RequeteFocus.
        StartCoroutine(RequeteFocus());

        return false;
    }

    private IEnumerator RequeteFocus()
    {
        yield return null;

        if (MAUButtonsMapping.triggerButtonPressed == MAUGamePadButton.LT)
        {
            FocusInventoryItem();
        }
        else if (MAUButtonsMapping.triggerButtonPressed == MAUGamePadButton.RT)
        {
            FocusInfoItem();
        }
    }

    protected virtual void SubscribeContinuousDisplacement()
    {
        MAUGamepadContinuousDisplacement continuousDisp = GetComponent<MAUGamepadContinuousDisplacement>();
        if (continuousDisp != null)
        {
            // DisplacementUpdateCondition decides when held directions repeat; the component calls
            // DisplacementCallback with the direction.
            continuousDisp.AddListener(DisplacementUpdateCondition, DisplacementCallback);
        }
    }

    protected virtual void UnsubscribeContinuousDisplacement()
    {
        MAUGamepadContinuousDisplacement continuousDisp = GetComponent<MAUGamepadContinuousDisplacement>();
        if (continuousDisp != null)
        {
            continuousDisp.RemoveListener(DisplacementUpdateCondition, DisplacementCallback);
        }
    }

    protected virtual bool DisplacementUpdateCondition()
    {
        // this != null uses Unity's destroyed-object check. Repeats happen only in gamepad mode,
        // for the controlling player, with the panel open and an item focused.
        return this != null && MAUWorld.Instance.InputMode == MAUInputMode.GamePad
            && PlayerNumber == MAUWorld.Instance.CurrentPlayerControl
            && !MAUInventoryManager.Instance.Lock
            && IsShowing
            && IsItemFocused;
    }

    protected virtual void DisplacementCallback(MAUGamePadButton dir)
    {
        // Held left or right goes back through OnGamepadButtonPressed as a single-button event, so
        // it passes the same checks and wraps the same way.
        switch (dir)
        {
            case MAUGamePadButton.DPadLeft:
                OnGamepadButtonPressed(GameEvent.GamepadButtonPressed, new object[] { MAUGamePadButton.DPadLeft });
                break;
            case MAUGamePadButton.DPadRight:
                OnGamepadButtonPressed(GameEvent.GamepadButtonPressed, new object[] { MAUGamePadButton.DPadRight });
                break;
        }
    }
    #endregion

    #endregion
}
