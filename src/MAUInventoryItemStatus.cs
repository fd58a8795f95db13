using System.IO;

/// <summary>
/// Class that define the different status of an object of the inventory
/// WHen the status change, the images and properties associated with the status also change
/// When an item is first created, it's in the Go status. There could be more status in the future
/// but for now we have only one. 
/// </summary>
public class MAUInventoryItemStatus
{
	// Key of the status
	private string m_strKey = string.Empty;

	// Path of the icon Image for this status
	private string m_strIconImagePath = string.Empty;

	// Path of the image for this status used in the GameViewport
	private string m_strGameViewportImagePath = string.Empty;

	// Path of the image for this status used in the Inventory Viewport
	private string m_strInventoryViewportImagePath = string.Empty;

	// Path of the image for this status used in the cursor
	private string m_strCursorImagePath = string.Empty;

	// 3D Viewport Key for this status. If we need to go to the status we will show this player in the Inventory Viewport Window
	private string m_strInventory3DViewportKey = string.Empty;

	// Property to indicate if the item will be automatically hidden when the player go to this status in the inventory
	// For example: When the player switch from one flashlight to other, the first one don't need to be visible in the inventory
	// (All this by default, if hideininventory is false, the user can drag the item from the inventory, in other cases he can't)
	private bool m_bHideInInventory = false;

	// Gettters and Setters for the previous properties
	public string Key
	{
		get{return m_strKey;}
		set{m_strKey = value;}
	}

	public bool HideInInventory
	{
		get{return m_bHideInInventory;}
		set{m_bHideInInventory = value;}
	}

	public string IconImagePath
	{
		get{return m_strIconImagePath;}
		set{m_strIconImagePath = ParsePathToUnityPath(value);}
	}

	public string GameViewportImagePath
	{
		get{return m_strGameViewportImagePath;}
		set{m_strGameViewportImagePath = ParsePathToUnityPath(value);}
	}

	public string InventoryViewportImagePath
	{
		get{return m_strInventoryViewportImagePath;}
		set{m_strInventoryViewportImagePath = ParsePathToUnityPath(value);}
	}

	public string CursorImagePath
	{
		get{return m_strCursorImagePath;}
		set{m_strCursorImagePath = ParsePathToUnityPath(value);}
	}

	public string Inventory3DVieportKey
	{
		get{return m_strInventory3DViewportKey;}
		set{m_strInventory3DViewportKey = value;}
	}

	private string ParsePathToUnityPath(string _strPath)
	{
		if(string.IsNullOrEmpty(_strPath)) return string.Empty;
		
		// Only the file name without extension is kept, under Items/. For example
		// "art/icons/Key.png" becomes "Items/Key". Two files with the same name in different
		// folders therefore map to the same path. Null or empty input gives an empty string.
		return "Items/" + Path.GetFileNameWithoutExtension(_strPath);
	}
}
