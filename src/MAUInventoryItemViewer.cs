using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Shows one inventory item at a time as a child of this object, rotated by drag input from the
/// sibling CALVETIAViewport3D, or plays its info video instead. Every item added here stays cached
/// until a ClearInventory event destroys them all.
/// </summary>
public class MAUInventoryItemViewer : MonoBehaviour 
{
	#region UNITY PARAMETERS

	/// <summary>
	/// Lights of this viewer (need reference)
	/// </summary>
	public Light [] m_ViewerLights;

	/// <summary>
	/// Speed of viewer rotation
	/// </summary>
	public float m_RotationSpeed = 1.0f;
	#endregion
	
	#region PRIVATE VARS
	
	/// <summary>
	/// Dictionary of all items in this viewer
	/// </summary>
	private Dictionary<string, GameObject> m_vItems = new Dictionary<string, GameObject>();
	
	/// <summary>
	/// Current Camera
	/// </summary>
	private Camera m_CurrentViewerCamera = null;

	/// <summary>
	/// The viewport's own camera, kept so an item without a camera of its own can fall back to it
	/// in Open3DItem.
	/// </summary>
	private Camera m_ViewerCamera = null;
	
	/// <summary>
	/// Current open item of the viewer
	/// </summary>
	private GameObject m_CurrentItem = null;
	
	/// <summary>
	/// Flag to indicate if the current item has video or sound
	/// so the item doesn´t move
	/// </summary>
	private bool m_bIsInfoItem = false;

	/// <summary>
	/// Filled lazily by the Viewport getter; code that reads this field directly should run after
	/// Viewport has been used once, as Awake already does.
	/// </summary>
	MAUViewport3D viewport;
	public MAUViewport3D Viewport {
		get {
			if (viewport == null)
				viewport = GetComponent<MAUViewport3D>();
			return viewport;
		}
	}

	MAUVideoPlayer videoPlayer;
	#endregion

	#region PROPERTIES
	/// <summary>
	/// Property to get the current item of the viewer
	/// </summary>
	/// <value>The current item.</value>
	public GameObject CurrentItem
	{
		get 
		{
			return m_CurrentItem;
		}
	}

	public Camera CurrentCamera
	{
		get
		{
			return m_CurrentViewerCamera;
		}
	}
	#endregion

	#region PUBLIC FUNCTIONS	
	// Use this for initialization
	void Awake () 
	{
		// Awake sets up 3D rotation mode; Open3DItem switches the viewport to Basic with no move
		// callback for video items, and back again for 3D ones.
		Viewport.MoveContent = Move;
		Viewport.Type = Viewport3DType.Items;

		m_ViewerCamera = Viewport.ViewportCamera;
		ReplaceViewerCamera(m_ViewerCamera);

		MAUMessaging.AddListener(GameEvent.ClearInventory, OnClearInventory);
		MAUMessaging.AddListener(GameEvent.ViewportCloseAnimationEnds, OnViewportCloseAnimationEnds);
	}

    void OnDestroy()
    {
        MAUMessaging.RemoveListener(GameEvent.ClearInventory, OnClearInventory);
        MAUMessaging.RemoveListener(GameEvent.ViewportCloseAnimationEnds, OnViewportCloseAnimationEnds);
    }

    // -----------------------------------------------------------------------------
    // Clear Inventory Event
    // -----------------------------------------------------------------------------
    private bool OnClearInventory (GameEvent gameEvent, object[] param)
	{
		// Every cached item object is destroyed before the dictionary is cleared, so no scene
		// object is left behind without a key.
		foreach (KeyValuePair<string, GameObject> item in m_vItems)
			Destroy(item.Value);

		m_vItems.Clear ();
		
		// Returns false, the same result every handler in these files gives.
		return false;
	}

	/// <summary>
	/// Moves the current item of the viewer using the delta mouse movement
	/// and the default rotation speed vlue
	/// </summary>
	/// <param name="delta">Delta.</param>
	private void Move(Vector3 delta)
	{
		if(!m_bIsInfoItem)
		{
			// Converts a drag into degrees, so one full viewport width of drag is one full turn at
			// speed 1. For example, a 100 px drag on an 800 px wide viewport gives 45 degrees.
			float rotX = (delta.x * 360f / Viewport.Width) * m_RotationSpeed;
			float rotY = (delta.y * 360f / Viewport.Height) * m_RotationSpeed;
			
			// Both rotations are in world space, so a horizontal drag always turns the item about
			// the world up axis, whatever its current tilt.
			m_CurrentItem.transform.Rotate(0, -rotX, rotY, Space.World);
		}
	}

	/// <summary>
	/// Adds a 3d item to this items viewer
	/// </summary>
	/// <param name="_strItemName">String item name.</param>
	public void Add3DItem(string _strItemName)
	{
		// Check if it was not loaded before
		if(m_vItems.ContainsKey(_strItemName)) return;
		
		// Load the item from resources folder
		Object objItem = Resources.Load("3DItems/" + _strItemName);
		
		// When no prefab is found, an empty object is made instead, and that item becomes a video
		// item below.
		GameObject itemGO = null;
		
		// Check if the object was succesfully loaded
		if(objItem != null)
		{
			itemGO = Instantiate(objItem) as GameObject;	
		}
		else
		{
			itemGO = new GameObject();
		}
		
		if(itemGO != null)
		{
			// Add it as child to this
			// and set the position to 0
			itemGO.transform.SetParent(this.transform);
			itemGO.transform.localPosition = Vector3.zero;
		
			// Name it after the item
			itemGO.name = _strItemName;
			
			// Obtain the viewport component if it has one
			MAUItemViewportInfo itemInfo = itemGO.GetComponent<MAUItemViewportInfo>();
			
			if(itemInfo == null)
			{
				// Or create one if it doesnt exist
				itemInfo = itemGO.AddComponent<MAUItemViewportInfo>();
				// A missing prefab is the only thing that makes an item a video, and it is then
				// closed when its dialog ends.
				itemInfo.IsVideo = (objItem == null);
				itemInfo.CloseAfterDialogEnds = itemInfo.IsVideo;

				// The video name is V, then the first letter of the active scene's name, an
				// underscore and the item name. It is taken from the scene active when the item is
				// added, not when it is opened. An empty scene name would throw here.
				itemInfo.videoName = "V" + SceneManager.GetActiveScene().name[0] + "_" + _strItemName;
			}

			MAUHotspot hotspot = itemGO.GetComponent<MAUHotspot>();
			if (hotspot == null) {
				hotspot = itemGO.AddComponent<MAUHotspot>();
			}
			hotspot.MarkAsItemHotspot();
			hotspot.MarkAsDoNotDestroyOnLoad();

			// The first child hotspot whose name contains "OnOpen" is used, and one is made when
			// there is none. This way every item has an open hotspot hidden from the UI.
			GameObject onOpen = null;
			// Find the OnOpen sub-hotspot
			foreach (var subHotspot in itemGO.GetComponentsInChildren<MAUHotspot>(true))
			{
				if (subHotspot.gameObject.name.Contains("OnOpen"))
				{
					onOpen = subHotspot.gameObject;
					break;
				}
			}
				
			if (onOpen == null) {
				onOpen = new GameObject(itemGO.name + "_OnOpen");
				onOpen.transform.SetParent(itemGO.transform); 
				var _hotspot = onOpen.AddComponent<MAUHotspot>();
				_hotspot.SetParentHotspot(hotspot);
				_hotspot.MarkAsItemHotspot();
				_hotspot.MarkAsDoNotDestroyOnLoad();
				_hotspot.IsHiddenOnUI = true;
			}
			
			// The item is registered before its sub-hotspots are initialised. A duplicate name
			// never gets this far, because of the earlier ContainsKey check.
			m_vItems.Add (_strItemName, itemGO);

			// Initialize sub-hotspots
			var hotspots = itemGO.GetComponentsInChildren<MAUHotspot>(true);
			foreach (var subHotspot in hotspots)
			{
				subHotspot.MarkAsItemHotspot();
				subHotspot.MarkAsDoNotDestroyOnLoad();
				subHotspot.Initialize();
			}
				
			// 3D Item is inactive by default
			itemGO.SetActive(false);

			// If the world already has an incident for this item it is disabled now, as the item
			// object starts inactive. Otherwise one is created only when the hotspot forces it.
			if (MAUWorld.Instance.HasIncident(hotspot.IncidentKey))
			{
				var incident = MAUWorld.Instance.GetIncident(hotspot.IncidentKey) as MAUIncidentHotspot;
				incident.OnHotspotDisable();
			}
			else if (hotspot.ForceCreateIncident)
			{
				// The instance is not stored here; the constructor call alone is what creates the
				// incident.
				var incident = new MAUIncidentHotspot(hotspot);
			}
		}
		else
		{
			// Register the error
			Debug.LogError("[CALVETIAInventoryViewer][Open3DItem] ERROR! For some reason the object couldn't be instantiated: Resources/3DItems/" + _strItemName);
		}		
	}

	/// <summary>
	/// Opens a 3D item with the received name isInfoItem flag
	/// </summary>
	/// <param name="_strItemName">String item name.</param>
	/// <param name="_bIsInfoItem">If set to <c>true</c> b is info item.</param>
	public bool Open3DItem(string _strItemName, bool _bIsInfoItem, bool launchHotspot = true, bool fromCenter = false)
	{
        // Flag to indicate if we need to open a Inventory Viewport or a Video one
        bool bOpenInventoryViewport = false;

		// Hide prev Item if there was one
		if(m_CurrentItem != null) m_CurrentItem.SetActive(false);
		
		// Check that we need to use an item that we have cached
		if(m_vItems.ContainsKey(_strItemName))
		{
			// Names never added with Add3DItem are ignored: nothing is shown and false is
			// returned. Any previous item has still been hidden by then.
			m_CurrentItem = m_vItems[_strItemName];
			m_CurrentItem.SetActive(true);

			// Each opening resets the rotation, so a drag from an earlier viewing does not carry
			// over.
			m_CurrentItem.transform.localRotation = Quaternion.identity;

			// Remember if its an info item (a video item) or not
			m_bIsInfoItem = _bIsInfoItem;
			
			// Check if its a video or not
			MAUItemViewportInfo itemInfo = m_CurrentItem.GetComponent<MAUItemViewportInfo>();
			if(itemInfo != null)
			{
                // Take if the current item has a registered inventory viewport o not
                bOpenInventoryViewport = itemInfo.OpenInventoryViewport;
                

				// Check whether the item is a video
				bool isVideo = itemInfo.IsVideo;

				if (isVideo) {
					Viewport.MoveContent = null;
					Viewport.Type = Viewport3DType.Basic;
					videoPlayer = MAUWorld.Instance.VideoManager.Get(false);
					// The video player is held until the viewport's close animation ends, and is
					// stopped and released there.
					videoPlayer.LoadAndPlayOverlaping(itemInfo.videoName, (MAUIViewport)viewport, 1, false, OnInfoItemVideoEnds);
				} else {
					Viewport.MoveContent = Move;
					Viewport.Type = Viewport3DType.Items;

					Camera itemCamera = m_CurrentItem.GetComponentInChildren<Camera>(true);
					// An item's own camera, including an inactive one, takes the place of the
					// viewer camera.
					if (itemCamera == null) itemCamera = m_ViewerCamera;

					if (itemCamera != null) {
						itemCamera.enabled = true;
						// The 1x1 pixel rect is set before the camera becomes the current viewer
						// camera.
						itemCamera.pixelRect = new Rect (0, 0, 1, 1);
						ReplaceViewerCamera (itemCamera);
					}
				
					// Disable inventory lights to replace them for the current item ones
					if (m_CurrentItem.GetComponentInChildren<Light> () != null)
						EnableDisableViewerLights (false);
					else
						EnableDisableViewerLights (true);

					// The sub-hotspot list is rebuilt on each opening, so those of earlier items
					// are dropped. Hotspots on inactive children are left out here.
					Viewport.Subhotspots = new List<MAUHotspot> ();
				
					var itemHotspots = m_CurrentItem.GetComponentsInChildren<MAUHotspot> ();
					foreach (var subhotspot in itemHotspots) {
						if (subhotspot.IsSubHotspot) {
							Viewport.Subhotspots.Add (subhotspot);
						}
					}
						
						// Make sur all the related hotspot are visible
					MAUWorld.Instance.UIController.ViewportUI.HotspotsController.Show (Viewport, null);
				}
			}

			// Open Item Hotspot.
			if (launchHotspot)
			{
                // The return value tells the caller whether this method opened the inventory
                // viewport itself.
                if (bOpenInventoryViewport)
                {
                    viewport.SetCamera(CurrentCamera);
                    MAUViewportManager.Instance.OpenViewport(viewport, false, fromCenter);
                }
                MAUHotspotManager.Instance.OpenHotspot(_strItemName + "_Item");
			}
		}
		// Always false when the item is unknown or has no CALVETIAItemViewportInfo.
		return bOpenInventoryViewport;
	}

	void OnInfoItemVideoEnds()
	{
		MAUMessaging.Send (GameEvent.InfoItemVideoEnds, null);
	}

	/// <summary>
	/// Replaces the viewer camera with the one received
	/// </summary>
	/// <param name="_camera">Camera.</param>
	public void ReplaceViewerCamera(Camera _camera)
	{		
		// Only swaps which camera CurrentCamera reports; the camera itself is not enabled or
		// disabled here.
		m_CurrentViewerCamera = _camera;
	}

	/// <summary>
	/// Enables of disables the viewer lamps (spotlights attached to the viewer camera)
	/// </summary>
	/// <param name="_bEnable">If set to <c>true</c> enable disable viewer lights.</param>
	public void EnableDisableViewerLights(bool _bEnable)
	{
		foreach (Light light in m_ViewerLights)
			light.enabled = _bEnable;
	}

	private bool OnViewportCloseAnimationEnds (GameEvent gameEvent, object[] param)
	{
		// Only acts when the viewport that closed is this viewer's own, so other viewports closing
		// leave the video running.
		if (param.Length > 0) {
			var viewport = param [0] as MAUIViewport;
			if (viewport == this.viewport) {
				if (videoPlayer != null) {
					videoPlayer.Stop ();
					MAUWorld.Instance.VideoManager.Release (videoPlayer);
					videoPlayer = null;
				}
			}
		}
		return false;
	}
	#endregion		
}
