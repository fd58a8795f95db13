/*
 * Keeps a row of dots, one per inventory item of a single player and of one kind (info items or
 * not), placed at spacing times the item's position. Message listeners are added in Start and
 * removed in OnDestroy. Status changes create or remove dots through coroutines that start size
 * animations and re-lay out the row. Highlight and visible-state messages change dot sizes and
 * colors. Every size change is stored in anis, and Update applies it each frame until it finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MAUScrollDots : MonoBehaviour
{
	/// <summary>
	/// Its PlayerNumber filters which items get dots, and its State blocks highlight handling while
	/// hidden.
	/// </summary>
	public MAUInventory inventory;
	/// <summary>
	/// Supplies all animation times and easings, and decides which visible-state messages apply
	/// here.
	/// </summary>
	public MAUScrollRect scrollRect;
	public bool infoItems;
	// distance between two dots
	public float spacing = 24f;
	/// <summary>
	/// Resting width and height of a dot; bigSize marks a highlighted or newly taken item, and
	/// smallSize marks the other dots during a highlight.
	/// </summary>
	public float normalSize = 8f;
	public float bigSize = 16f;
	public float smallSize = 8f;
	public Color visibleDotsColor = new Color(1, 1, 1, 1f);
	public Color hiddenDotsColor = new Color(1, 1, 1, 0.5f);
	// los puntitos de la barra inferior del inventario
	private Dictionary<MAUInventoryItem,RectTransform> dots = new Dictionary<MAUInventoryItem, RectTransform>();
	// las animaciones que tenemos en marcha de cada punto
	private Dictionary<RectTransform,MAUAnimatedFloat> anis = new Dictionary<RectTransform, MAUAnimatedFloat>();

	/// <summary>
	/// Returns the live dictionary, so callers see later additions and removals.
	/// </summary>
	public Dictionary<MAUInventoryItem, RectTransform> Dots {
		get { return dots; }
	}
	
	void Start () {
		MAUMessaging.AddListener(GameEvent.InventoryItemStatusChange,OnInventoryItemStatusChange,MAUMessaging.Priority.Lowest);
		MAUMessaging.AddListener(GameEvent.HighlightInventoryItem,OnHighlightInventoryItem);
		MAUMessaging.AddListener(GameEvent.ScrollItemsVisibleStateChange,OnScrollItemsVisibleStateChange);
		MAUMessaging.AddListener(GameEvent.ChangePlayer, OnChangePlayer);
		MAUMessaging.AddListener(GameEvent.ClearInventory, OnClearInventory);
	}

	void OnDestroy () {
		MAUMessaging.RemoveListener(GameEvent.InventoryItemStatusChange,OnInventoryItemStatusChange);
		MAUMessaging.RemoveListener(GameEvent.HighlightInventoryItem,OnHighlightInventoryItem);
		MAUMessaging.RemoveListener(GameEvent.ScrollItemsVisibleStateChange,OnScrollItemsVisibleStateChange);
		MAUMessaging.RemoveListener(GameEvent.ChangePlayer, OnChangePlayer);
		MAUMessaging.RemoveListener(GameEvent.ClearInventory, OnClearInventory);
	}

	/// <summary>
	/// Dot objects are destroyed at once, and pending animations are dropped so Update stops
	/// resizing them.
	/// </summary>
	private bool OnClearInventory(GameEvent gameEvent, object[] param)
	{
		foreach (RectTransform rt in dots.Values)
		{
			Destroy(rt.gameObject);
		}
		dots.Clear ();
		anis.Clear ();
		return false;
	}

	/// <summary>
	/// Position -1 removes the item: its dot leaves the dictionary now and shrinks away in
	/// removeDot. Any other position adds a zero-sized dot only if the item has none yet, and
	/// addDot then grows it.
	/// </summary>
	private bool OnInventoryItemStatusChange (GameEvent gameEvents, object[] param) {
		if (param != null && param.Length>0) {
			MAUInventoryItem item = (MAUInventoryItem) param[0];
			if (item.NumberOfPlayer != inventory.PlayerNumber) {
				return false;
			}
			if (item.IsInfoItem!=infoItems) {
				return false;
			}
			if (item.Position == -1) {
				if (dots.ContainsKey(item)) {
					StartCoroutine(removeDot(dots[item]));
					dots.Remove(item);
				}
			} else {
				if (!dots.ContainsKey(item)) {
					GameObject o = GameObject.Instantiate(Resources.Load<GameObject>("UI/ScrollDot"));
					o.name = "Dot_"+item.name;
					o.transform.SetParent(this.transform);
					RectTransform rt = o.GetComponent<RectTransform>();
					rt.SetWidth(0);
					rt.SetHeight(0);
					dots[item] = rt;
					StartCoroutine(addDot(rt));
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// A null param returns dots to normalSize. An item that has a dot grows to bigSize while the
	/// others shrink to smallSize. Any other value shrinks all dots. Each animation starts from the
	/// dot's current width, so an interrupted animation continues without jumping.
	/// </summary>
	private bool OnHighlightInventoryItem (GameEvent gameEvent, object[] param) {
		if (inventory.State == UIElementState.Hidden) {
			return false;
		}
		if (param==null) {
			foreach (KeyValuePair<MAUInventoryItem,RectTransform> p in Dots) {
				if (p.Value.GetWidth()!=normalSize) {
					anis[p.Value] = new MAUAnimatedFloat(p.Value.GetWidth(),normalSize,scrollRect.highlightAniTimeOut,scrollRect.highlightAniEaseOut);
				}
			}
		} else {
			if (param[0] is MAUInventoryItem ) {
				MAUInventoryItem item = (MAUInventoryItem) param[0];
				if (Dots.ContainsKey(item)) {
					foreach (KeyValuePair<MAUInventoryItem,RectTransform> p in Dots) {
						if (p.Key == item) {
							anis[p.Value] = new MAUAnimatedFloat(p.Value.GetWidth(),bigSize,scrollRect.highlightAniTimeIn,scrollRect.highlightAniEaseIn);
						} else {
							anis[p.Value] = new MAUAnimatedFloat(p.Value.GetWidth(),smallSize,scrollRect.highlightAniTimeOut,scrollRect.highlightAniEaseOut);
						}
					}
				}
			} else {
				foreach (KeyValuePair<MAUInventoryItem,RectTransform> p in Dots) {
					anis[p.Value] = new MAUAnimatedFloat(p.Value.GetWidth(),smallSize,scrollRect.highlightAniTimeOut,scrollRect.highlightAniEaseOut);
				}
			}
		}
		return false;
	}
	
	private bool OnScrollItemsVisibleStateChange (GameEvent gameEvent, object[] param) {
		// The list is indexed by item position. For example, state [true, false] gives the dot at
		// position 1 hiddenDotsColor, and dots at positions past the list keep their color.
		if (param!=null && param.Length==2) {
			MAUScrollRect scroll = (MAUScrollRect) param[0];
			if (scroll == scrollRect) {
				List<bool> state = (List<bool>) param[1];
				foreach (KeyValuePair<MAUInventoryItem,RectTransform> p in Dots) {
					if (p.Key.Position<state.Count) {
							p.Value.GetComponent<UnityEngine.UI.Image>().color = (state[p.Key.Position] ? visibleDotsColor : hiddenDotsColor);
					}
				}
			}
		} else {
			Debug.Log("[OnScrollItemsVisibleStateChange] Parámetros incorrectos.");
		}
		return false;
	}

	private bool OnChangePlayer(GameEvent gameEvent, object[] param)
	{
		return false;
	}
	
	/// <summary>
	/// After one frame, the row is re-laid out and the dot grows to bigSize. It stays there for the
	/// wait time, then settles to normalSize. The null checks skip a dot destroyed in between.
	/// </summary>
	private IEnumerator addDot (RectTransform trans) {
		yield return null;
		putDots();
		if (trans != null) {
			anis[trans] = new MAUAnimatedFloat(trans.GetWidth(),bigSize,scrollRect.takeObjectAniTimeIn,scrollRect.takeObjectAniEaseIn);
		}
		yield return new WaitForSeconds(scrollRect.takeObjectAniTimeIn+scrollRect.takeObjectAniWaitTime);
		if (trans != null) {
			anis[trans] = new MAUAnimatedFloat(trans.GetWidth(),normalSize,scrollRect.takeObjectAniTimeOut,scrollRect.takeObjectAniEaseOut);
		}
	}
	
	/// <summary>
	/// The extra 0.2 s lets the shrink finish before the object is destroyed. The item has already
	/// left dots, so putDots closes the gap.
	/// </summary>
	private IEnumerator removeDot(RectTransform trans) {
		anis[trans] = new MAUAnimatedFloat(trans.GetWidth(),0,scrollRect.highlightAniTimeOut,scrollRect.highlightAniEaseOut);
		yield return new WaitForSeconds(scrollRect.highlightAniTimeOut+0.2f);
		Destroy(trans.gameObject);
		putDots();
	}
	
	/// <summary>
	/// With spacing 24, four dots give a row width of 72, and the item at position 3 sits at x =
	/// 72.
	/// </summary>
	private void putDots() {
		RectTransform rt = GetComponent<RectTransform>();
		rt.SetWidth((Dots.Count-1)*spacing);

		Dictionary<MAUInventoryItem,RectTransform> d = Dots;
		foreach (KeyValuePair<MAUInventoryItem,RectTransform> p in d) {
			p.Value.localScale = Vector3.one;
			p.Value.localPosition = Vector3.zero;
			p.Value.anchoredPosition = new Vector3(spacing * p.Key.Position,0,0);
		}
	}
	
	/// <summary>
	/// Width and height get the same value. Finished entries are collected first and removed after
	/// the loop, because the dictionary cannot change while it is being enumerated.
	/// </summary>
	void Update () {
		if (anis.Count>0) {
			List<RectTransform> aux =new List<RectTransform>();
			foreach (KeyValuePair<RectTransform,MAUAnimatedFloat> p in anis) {
				if (!p.Value.IsDone) {
					float w = p.Value.Value;
					if (p.Key!=null) {
						p.Key.SetWidth(w);
						p.Key.SetHeight(w);
					}
				} else {
					aux.Add(p.Key);
				}
			}	
			foreach (RectTransform t in aux) {
				anis.Remove(t);
			}
		}
	}
}
