using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using UnityEngine.UI;

    /// <summary>
    /// Singleton that holds one CALVETIAInventory panel per player number, built from the inventory
    /// XML, and sends show, hide and button-mode changes to them.
    /// </summary>
    public class MAUInventoryManager : MonoBehaviour
{
    public enum FadeEffect
    {
        Basic,
        Gradient
    }

	#region UNITY PARAMETERS
	public MAUUseWindowController UseWindowController;
	#endregion

    #region SINGLETON INTERFAZ

	private static MAUInventoryManager instance = null;
	
	public static bool isLoaded {
		get { return instance != null; }
	}
	
	public static MAUInventoryManager Instance
	{
		get
		{
			return instance;
		}
	}
	#endregion
	
	#region PRIVATE VARS
	private bool locked = false;

    public PlayerButtonsMode playerButtonsMode;

    public bool IsDragging = false;

    private TextAsset m_InventoryItems;
    #endregion

    /// <summary>
    /// Keyed by the numberofplayer attribute from the XML; items without one, or with a value of
    /// zero or less, go under player 1.
    /// </summary>
    public Dictionary<int, MAUInventory> inventories = new Dictionary<int, MAUInventory>();

    public MAUInventory CurrentInventory
    {
        get
        {
            // Missing entries are logged and give null, so callers such as GetItem and
            // IsPointInside throw when the current player has no inventory.
            if (inventories.ContainsKey(MAUWorld.Instance.CurrentPlayerControl))
            {
                return inventories[MAUWorld.Instance.CurrentPlayerControl];
            }
            else
            {
                Debug.LogError("[CALVETIAInventory] No hay inventario para el player "+MAUWorld.Instance.CurrentPlayerControl);
                return null;
            }
        }
    }

    public bool SwappingPlayers
    {
        get
        {
            if (inventories.ContainsKey(MAUWorld.Instance.CurrentPlayerControl))
            {
               return inventories[MAUWorld.Instance.CurrentPlayerControl].Players.SwappingPlayer;
            }
            else
            {
                return false;
            }
        }
    }

    #region PROPERTIES
    public bool Lock
	{
		get
		{
			return locked;
		}
		set
		{
			if (locked != value) {
				Debug.Log ("[CALVETIAInventoryLocked] Lock = " + value);
			}
			locked = value;
		}
	}

	/// <summary>
	/// When set, the next request to close the inventory is skipped once
	/// </summary>
	public bool DontCloseInventoryNextTime { get; set; }
    #endregion

    /// <summary>
    /// Is the inventory currently displayed?
    /// </summary>
    public bool IsShowing
    {
        get
        {
            if (inventories.ContainsKey(MAUWorld.Instance.CurrentPlayerControl))
            {
                return CurrentInventory.IsShowing;
            }
            else
            {
                return false;
            }
        }
    }

    public bool TakingItem
    {
        get
        {
            if (CurrentInventory != null)
            {
                return CurrentInventory.takingItem;
            }
            else
            {
                return false;
            }
           
        }
        set
        {
            // Throws when the current player has no inventory, unlike the getter, which returns
            // false.
            CurrentInventory.takingItem = value;
        }
    }

    /// <summary>
    /// State of the current inventory (hidden when there is none)
    /// </summary>
    public UIElementState State
    {
        get
        {
            if (CurrentInventory == null)
            {
                return UIElementState.Hidden;
            }
            return CurrentInventory.State;
        }
    }

	// Use this for initialization
	void Awake ()
	{
		// Singleton Creation
		if (instance == null) {
			// Only the first instance becomes the singleton. Later ones still register listeners
			// but are never returned by Instance.
			instance = this;
			
			// Keep between scenes
			DontDestroyOnLoad(transform.parent);
		}
        
		MAUMessaging.AddListener (GameEvent.ResolutionChange, OnResolutionChange);
		MAUMessaging.AddListener (GameEvent.OnTouchUp, OnTouchUp);	
	}

	// Use this for initialization
	void Start ()
    {	
	}
    void OnDestroy()
    {
        MAUMessaging.RemoveListener(GameEvent.ResolutionChange, OnResolutionChange);
        MAUMessaging.RemoveListener(GameEvent.OnTouchUp, OnTouchUp);
    }
	
    // Update is called once per frame
    void Update()
    {
    }

	/// <summary>
	/// Clear this instance.
	/// </summary>
	public void Clear ()
	{
        // Clean the Inventory
        foreach (var inv in inventories.Values)
        {
            Destroy(inv.gameObject);
        }
        // The cached XML is dropped as well, so the next SetupInventoryItems call rebuilds
        // everything even if it is given the same file.
        inventories.Clear();

		// Clear Items Xml as well
		m_InventoryItems = null;

		// Send a message to clear the inventory
		MAUMessaging.Send (GameEvent.ClearInventory, null);
	}

	/// <summary>
	/// Setups the inventory items.
	/// </summary>
	/// <param name="_inventoryFile">File with the inventori.</param>
	/// <param name="_inventoryViewer">Items viewer.</param>
	public void SetupInventoryItems(TextAsset _inventoryFile, MAUInventoryItemViewer _inventoryViewer)
	{
		// Check if any file was imported		
		if(_inventoryFile == null)
		{
			return;
		}

		// Check if the inventory file is the same that the last cached
		if (m_InventoryItems != null)
		{
			// Compares the TextAsset objects' hash codes, so the same asset given twice is parsed
			// only once.
			if (m_InventoryItems.GetHashCode () == _inventoryFile.GetHashCode ())
				return;
		}
			
		// Remember the new inventory xml
		m_InventoryItems = _inventoryFile;

		try
		{
			// Create temp xml doc
			XmlDocument xmldoc = new XmlDocument();
			xmldoc.XmlResolver = null;
			// With the resolver set to null, the parser does not load any external resources
			// referenced by the XML.
			xmldoc.LoadXml(m_InventoryItems.text);
		
			// Get all the items
			XmlNodeList items = xmldoc.GetElementsByTagName("item");

            foreach (XmlElement item in items)
			{
				// GET ITEM / AMOUNT / INFO
                string itemName = item.GetAttribute("key");
				// Every item needs an incidentkey child, and every status needs iconimage,
				// gameviewport, inventoryviewport and cursor children. If one is missing, the
				// catch below stops the import, and items added up to that point are kept.
				string incidentKey = item.SelectSingleNode("incidentkey").InnerText;
               
				bool isInfoItem = false;
				bool.TryParse(item.GetAttribute("isinfoitem"), out isInfoItem);

                int numberofplayer = 1;
                // TryParse writes 0 when it fails, so a missing or bad value becomes 0 and then 1
                // below.
                int.TryParse(item.GetAttribute("numberofplayer"), out numberofplayer);
                if (numberofplayer <= 0)
                    numberofplayer = 1;

                // Create a new inventory if needed
                if (!inventories.ContainsKey(numberofplayer))
                {
                    GameObject instantiatedInventory = null;
                    // The 4:3 template is used only when the screen is 4:3 and that special
                    // behaviour is switched on.
                    if (MAUResolutionManager.aspectRatio == AspectRatio._4_3 && MAUConstants.SPECIAL_BEHAVIOUR_4_3)
                    {
                        instantiatedInventory = Instantiate(Resources.Load("UI/InventoryTemplate_4_3"), Vector3.zero, Quaternion.identity) as GameObject;
                    }
                    else
                    {
                        instantiatedInventory = Instantiate(Resources.Load("UI/InventoryTemplate"), Vector3.zero, Quaternion.identity) as GameObject;
                    }

                    if(instantiatedInventory !=null)
                    {
                        instantiatedInventory.transform.SetParent(this.transform);
                        instantiatedInventory.transform.localScale = Vector3.one;
                        instantiatedInventory.name = "Inventory_" + numberofplayer;
                        instantiatedInventory.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                        MAUInventory inventory_instance = instantiatedInventory.GetComponent<MAUInventory>();
                        inventory_instance.PlayerNumber = numberofplayer;
                        inventory_instance.Players.SetButtonsMode(playerButtonsMode, true);
                        // Sprites set before this inventory existed are applied here, so
                        // late-built panels match the earlier ones.
                        foreach (var pair in buttonSprites)
                        {
                            inventory_instance.Players.SetPlayerButtonSprite(pair.Key, pair.Value);
                        }
                        inventories.Add(numberofplayer, inventory_instance);
                    }
                    else
                    {
                        Debug.LogError("[CALVETIAInventory] Error al instanciar InventoryTemplate");
                    }
                }

                // Create Inventory Item
                MAUInventoryItem calvetiaInventoryItem = inventories[numberofplayer].AddItem(itemName, incidentKey, isInfoItem, numberofplayer);
                    
				// Add item to the items viewer
				if(_inventoryViewer != null)
                {
                    // Adding an item that is already in the viewer does nothing.
                    _inventoryViewer.Add3DItem(itemName);
                }
                
				// Create the status
				XmlNodeList states = item.GetElementsByTagName("status");

                foreach (XmlElement state in states)
                {
                    // Create one status
                    MAUInventoryItemStatus newInvitemStatus = new MAUInventoryItemStatus();

                    newInvitemStatus.IconImagePath = state.SelectSingleNode("iconimage").InnerText;
                    newInvitemStatus.GameViewportImagePath = state.SelectSingleNode("gameviewport").InnerText;
                    newInvitemStatus.InventoryViewportImagePath = state.SelectSingleNode("inventoryviewport").InnerText;
                    newInvitemStatus.CursorImagePath = state.SelectSingleNode("cursor").InnerText;

                    bool bHideInInventory = false;
                    bool.TryParse(state.GetAttribute("hideininventory"), out bHideInInventory);
                    newInvitemStatus.HideInInventory = bHideInInventory;

                    // Add it to the current item
                    calvetiaInventoryItem.AddStatus(state.GetAttribute("key"), newInvitemStatus);
                }
			}
		}
		catch(System.Exception e)
		{
			Debug.LogError("ERROR CRITICO - Error al importar archivo de inventario. " + e.Message);
		}
	}

    public void Show(bool _bShow, float _fTimeBeforceClose = 0.0f, int openInventoryOfPlayer = -1)
    {
        // Check if we are locked
        if(Lock)
        {
            return;
        }

        // Skip this close request once if asked to
        if (!_bShow && DontCloseInventoryNextTime)
        {
            DontCloseInventoryNextTime = false;
            return;
        }

        // -1 means the current player's inventory. Any other number shows that player's inventory
        // and hides all the others at once. If no inventory has that number, all of them are
        // hidden.
        if (openInventoryOfPlayer == -1)
        {
            if (CurrentInventory != null)
            {
                CurrentInventory.Show(_bShow, _fTimeBeforceClose);
            }
        }
        else
        {
            // Show the requested player's inventory and hide the others
            foreach (var inventory in inventories.Values)
            {
                if (inventory.PlayerNumber == openInventoryOfPlayer)
                {
                    inventory.Show(_bShow, _fTimeBeforceClose);
                }
                else
                {
                    inventory.Show(false, 0.0f);
                }
            }
        }
	}

    public MAUInventoryItem GetItem(string name)
    {
        return CurrentInventory.GetItem(name);
    }

    public bool IsPointInside(Vector2 point)
    {
        return CurrentInventory.IsPointInside(point);
    }
    #region HELPERS
    public void SetButtonsMode(PlayerButtonsMode mode)
    {
        playerButtonsMode = mode;
        foreach (var pair in inventories)
        {
            pair.Value.Players.SetButtonsMode(playerButtonsMode, true);
        }
    }

    public Dictionary<int, Sprite> buttonSprites = new Dictionary<int, Sprite>();

    public void SetPlayerButtonSprite(int player, Sprite sprite)
    {
        // Stored so inventories created later by SetupInventoryItems get the same sprite.
        buttonSprites[player] = sprite;
        foreach (var i in inventories)
        {
            i.Value.Players.SetPlayerButtonSprite(player, sprite);
        }
    }

    public void UpdatePlayersButton()
    {
        foreach (var inventory in inventories.Values)
        {
            inventory.UpdatePlayersButton();
        }
    }

	public void SetInteractable (bool interactable)
	{
		foreach (var inventory in inventories.Values) {
			inventory.Players.SetInteractable (interactable);
		}
	}

    #endregion

    #region EVENTS
    /// <summary>
    /// Handle vents on resolution change to adapt the inventory to the screen resolution
    /// </summary>
    /// <returns><c>true</c>, if resolution change was ed, <c>false</c> otherwise.</returns>
    /// <param name="gameEvent">Game event.</param>
    /// <param name="param">Parameter.</param>
    private bool OnResolutionChange(GameEvent gameEvent, object[] param)
    {
        // Fix height
        this.GetComponent<RectTransform>().SetHeight(MAUResolutionManager.WholeScreenReferenceResolution.y);
        return false;
    }
    #endregion
    public FadeEffect fadeEffect = FadeEffect.Basic;

    public float animationInventoryHideTime = 0.2f;
    public MAUEasingType animationInventoryHideEase = MAUEasingType.QuartEaseIn;

    public float animationInventoryShowTime = 0.3f;
    public MAUEasingType animationInventoryShowEase = MAUEasingType.CubicEaseOut;

    public MAUEasingType inventoryAnisEase = MAUEasingType.SineEaseOut;

    public AnimationCurve gradientFadeLeftCurve = AnimationCurve.Linear(0, 0, 1, 1);
    public AnimationCurve gradientFadeRightCurve = AnimationCurve.Linear(0, 0, 1, 1);

    /// <summary>
    /// Logica de respuesta al tocar en el inventario
    /// </summary>
    /// <returns><c>true</c>, if up was oned, <c>false</c> otherwise.</returns>
    /// <param name="gameEvent">Game event.</param>
    /// <param name="param">Parameter.</param>
    public bool OnTouchUp(GameEvent gameEvent, object[] param)
	{
		// Only if input mode is touch...
		if (MAUWorld.Instance.InputMode != MAUInputMode.Touch) {
			return false;
		}
			
		// On touch input, releasing a touch anywhere sends a UI focus change.
		MAUMessaging.Send(GameEvent.UIFocusChange, null);

		return false;
	}
}
