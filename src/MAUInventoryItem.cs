/*
 * Drives one slot of a horizontally scrolling inventory strip in Unity UI. The slot holds named
 * statuses, each with an icon path and a hide flag, and follows an incident's current status
 * through messaging events, swapping its sprite or shrinking away to match. Event handlers only
 * create size, scale and shake animations; Update applies them each frame, together with edge
 * fading by alpha or gradient while the strip moves. Configure has to set the keys and scroll rect
 * before Start runs, because Start binds the incident by key and subscribes the listeners, and
 * OnDestroy removes those listeners and releases any input lock still held.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

public class MAUInventoryItem : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, System.IComparable
{
	/// <summary>
	/// Used in status log messages, in the translated name lookup for the info box, and as the
	/// object name that other items record when used with this one.
	/// </summary>
	private string m_Key = string.Empty;
	public string Key
	{
		get { return m_Key; }
		set { m_Key = value; }
	}

	/// <summary>
	/// Compared with MAUIncidentItem.IncidentKey, both in Start and in OnIncidentRegistered, to
	/// decide which incident this slot follows.
	/// </summary>
	private string m_IncidentKey = string.Empty;
	public string IncidentKey
	{
		get { return m_IncidentKey; }
		set { m_IncidentKey = value; }
	}

	/// <summary>
	/// Decides whether the info box shows text, how many gradient targets get a gradient, and which
	/// fade curve is used for each side.
	/// </summary>
	public bool IsInfoItem { get; set; }
	public int NumberOfPlayer { get; set; }

	/// <summary>
	/// Filled by AddStatus and read by ChangeStatus, GetCurrentStatus and Restore.
	/// GetAvailableStatus hands out this same instance, so callers can change it.
	/// </summary>
	private Dictionary<string, MAUInventoryItemStatus> m_vStatusDictionary = new Dictionary<string, MAUInventoryItemStatus>();
	public Dictionary<string, MAUInventoryItemStatus> GetAvailableStatus()
	{
		return m_vStatusDictionary;
	}

	public Image m_UIImageObject = null;
	public Image m_UIForbiddenImageObject = null;
	public Image m_infobox = null;
	public Text m_infoText = null;
	public Image boundingBoxImage = null;
	/// <summary>
	/// Holds the last status name ChangeStatus was given, including names missing from the table.
	/// OnIncidentChanged can then skip repeats, and GetCurrentStatus returns null for unknown
	/// names.
	/// </summary>
	string m_strLastIncidentStatus  = string.Empty;
	
	/// <summary>
	/// Stays null until Start or a later IncidentRegistered event finds an incident with a matching
	/// key.
	/// </summary>
	private MAUIncidentItem m_Incident;
	public MAUIncidentItem Incident
	{
		get { return m_Incident; }
	}

	private RectTransform uiRectTransform;
	public RectTransform UIRectTransform
	{
		get
		{
			if (uiRectTransform == null)
			{
				uiRectTransform = GetComponent<RectTransform>();
			}
			return uiRectTransform;
		}
	}

	public Sprite CurrentSprite
	{
		get { return m_UIImageObject.sprite; }
	}

	/// <summary>
	/// Maps an object name to how many times this item was used with it; OnUseItem increments it
	/// and GetUsedTimesWithObject reads it.
	/// </summary>
	private Dictionary<string, int> m_vUsedWithDictionary = new Dictionary<string, int>();
	public Dictionary<string, int> UsedWithDictionary
	{
		get { return m_vUsedWithDictionary; }
	}

	/// <summary>
	/// Sort key read by CompareTo.
	/// </summary>
	public int Position = -1;
	public MAUScrollRect scrollRect;
	public AnimationCurve m_scaleToCurve;
	public AnimationCurve m_scaleFromCurve;
	public float m_scaleMax = 1.25f;
	/// <summary>
	/// Pointer position stored at the end of DoClick; Restore measures against it to decide whether
	/// to re-highlight.
	/// </summary>
	Vector3 backupMousePosition;
	/// <summary>
	/// True while HighlightBeforeDoClick holds one increment of the input semaphore, so OnDestroy
	/// can send the matching decrement if the object dies mid-coroutine.
	/// </summary>
	bool m_inputLockHeld = false;
	/// <summary>
	/// itemAnimation animates the icon size, scaleAni scales the info box alongside it, and
	/// forbbidenAni shakes the icon sideways. Handlers replace them, and Update reads them each
	/// frame.
	/// </summary>
	MAUAnimatedVector2 itemAnimation;
	MAUAnimatedFloat forbbidenAni;
	MAUAnimatedFloat scaleAni;
	public MAUInventory Inventory;
	/// <summary>
	/// Set by HideToShowViewport and cleared by Restore; while it is true, highlight and taking
	/// events leave the size alone.
	/// </summary>
	public bool showingInViewPort = false;
	bool m_isShowingForbbiden = false;
	const float forbbidenOffset = 10f;

	/// <summary>
	/// If the item has several images that must be colored
	/// </summary>
	public GameObject[] gradientTargets;
	/// <summary>
	/// Built by ConfigureGradient, one entry per styled target; it stays null when gradient fading
	/// is off or there are no targets.
	/// </summary>
	private MAUUIGradient[] gradient;
	public enum GradientSide
	{
		Left,
		Right
	}
	// These properties will update the gradient
	[Range(0f, 1f)]
	public float gradientOffset;
	/// <summary>
	/// Starts at 1 so that, with gradientOffset at its default of 0, the first UpdateGradient sees
	/// a change and writes the gradient.
	/// </summary>
	private float lastGradientOffset = 1f;
	public GradientSide gradientSide = GradientSide.Left;
	private GradientSide lastGradientSide = GradientSide.Left;

	/// <summary>
	/// Fully transparent white, used as the faded end of the gradient.
	/// </summary>
	static Color WhiteAlpha = new Color(1f, 1f, 1f, 0f);

	private bool GradientValuesChanged { get { return lastGradientOffset != gradientOffset || lastGradientSide != gradientSide; } }

	/// <summary>
	/// If the incident is not found here, binding waits for IncidentRegistered. The forbidden image
	/// starts hidden.
	/// </summary>
	private void Start()
	{
		m_UIForbiddenImageObject.gameObject.SetActive(false);

		//ENTRY EVENTS
		MAUMessaging.AddListener(GameEvent.HighlightInventoryItem, OnHighlightInventoryItem);
		MAUMessaging.AddListener(GameEvent.TakingObject, OnTakingObject);
		MAUMessaging.AddListener(GameEvent.IncidentChanged, OnIncidentChanged);
		MAUMessaging.AddListener(GameEvent.IncidentRegistered, OnIncidentRegistered);
		MAUMessaging.AddListener(GameEvent.Click, OnClick);
		MAUMessaging.AddListener(GameEvent.ChangeLanguage, OnChangeLanguage);

		//DIRECT EVENTS
		m_Incident = MAUWorld.Instance.GetIncident(m_IncidentKey) as MAUIncidentItem;
		if (m_Incident != null)
			ChangeStatus(m_Incident.CurrentStatus);
	}

	void OnDestroy()
	{
		//ENTRY EVENTS
		MAUMessaging.RemoveListener(GameEvent.HighlightInventoryItem, OnHighlightInventoryItem);
		MAUMessaging.RemoveListener(GameEvent.TakingObject, OnTakingObject);
		MAUMessaging.RemoveListener(GameEvent.IncidentChanged, OnIncidentChanged);
		MAUMessaging.RemoveListener(GameEvent.IncidentRegistered, OnIncidentRegistered);
		MAUMessaging.RemoveListener(GameEvent.Click, OnClick);
		MAUMessaging.RemoveListener(GameEvent.ChangeLanguage, OnChangeLanguage);

		// Balances an increment left by an interrupted HighlightBeforeDoClick, so the shared input
		// semaphore does not stay raised.
		if (m_inputLockHeld)
		{
			m_inputLockHeld = false;
			MAUMessaging.Send(GameEvent.LockInputSemaphoreDecrement);
		}
	}

	/// <summary>
	/// Not is posible to find this incident if it not have been declared on this process.
	/// </summary>
	/// <param name="gameEvent"></param>
	/// <param name="param"></param>
	/// <returns></returns>
	bool OnIncidentRegistered(GameEvent gameEvent, object[] param)
	{
		// Expects the registered incident in param[0]. When its key matches, the slot binds it and
		// applies its current status, and the method returns true; every other case returns false.
		if (param != null && param.Length > 0)
		{
			MAUIncidentItem _Incident = param[0] as MAUIncidentItem;
			if (_Incident != null && _Incident.IncidentKey == m_IncidentKey)
			{
				m_Incident = _Incident;
				ChangeStatus(m_Incident.CurrentStatus);
				return true;
			}
		}
		else
		{
			Debug.LogError("[MAUInventoryItem] OnIncidentChanged requiere un par" + '\u00E1'.ToString() + "metro");
		}
		return false;
	}

	bool OnIncidentChanged(GameEvent gameEvent, object[] param)
	{
		if (param != null && param.Length > 0)
		{
			MAUIncidentItem _Incident = param[0] as MAUIncidentItem;
			// Reacts only to the bound incident and only when its status name differs from the
			// last one applied. param[1] carries the animated flag passed to ChangeStatus.
			if (_Incident != null && _Incident == m_Incident && !m_Incident.CurrentStatus.Equals(m_strLastIncidentStatus))
			{
				ChangeStatus((m_Incident as MAUIncidentItem).CurrentStatus,(bool)param[1]);
			}
		}
		else
		{
			Debug.LogError("[MAUInventoryItem] OnIncidentChanged requiere un par" + '\u00E1'.ToString() + "metro");
		}
		return false;
	}

	/// <summary>
	/// Reapplies the translated name, font and box width when the language changes.
	/// </summary>
	bool OnChangeLanguage(GameEvent gameEvent, object[] param)
	{
		InfoItemConfigure();
		return false;
	}

	/// <summary>
	/// Applies the animations the handlers created. ControlOpacity runs before UpdateGradient, so a
	/// gradient offset computed this frame is pushed in the same frame.
	/// </summary>
	void Update()
	{
		// ITEM ANIMATION -----
		if (itemAnimation != null)
		{
			if (!itemAnimation.IsDone)
			{
				m_UIImageObject.rectTransform.SetWidth(itemAnimation.Value.x);
				m_UIImageObject.rectTransform.SetHeight(itemAnimation.Value.y);
			}
			else
			{
				// Dropping the finished animation stops Update from rewriting the size, so later
				// direct sizeDelta changes stick.
				itemAnimation = null;
			}
		}
		if (IsInfoItem)
		{
			// SCALE INPUT TEXTBALLOON
			if (scaleAni != null && !scaleAni.IsDone)
				m_infobox.rectTransform.localScale = new Vector3 (scaleAni.Value, scaleAni.Value, 1f);
		}

		ControlOpacity();

		// FORBBIDEN ANIMATION -----
		if (forbbidenAni != null && !forbbidenAni.IsDone)
		{
			m_UIImageObject.rectTransform.anchoredPosition = new Vector2(forbbidenAni.Value, m_UIImageObject.rectTransform.anchoredPosition.y);
		}

		UpdateGradient();
	}

	/// <summary>
	/// Fades the slot only while the scroll rect is moving; hidden statuses are skipped. Opacity
	/// stays 1 inside the window, ramps down across one item width at either edge, and is 0 when
	/// fully outside.
	/// </summary>
	private void ControlOpacity()
	{
		if (!scrollRect.IsMoving)
			return;
		if (GetCurrentStatus() != null && GetCurrentStatus().HideInInventory)
			return;

		// Calculate the targets of the item, where it's going to be
		float _localX = scrollRect.content.anchoredPosition.x + UIRectTransform.anchoredPosition.x;
		float _leftTarget = _localX + scrollRect.itemWidth * 0.5f;
		float _rightTarget = _localX - scrollRect.itemWidth * 0.5f;
		float _width = scrollRect.GetComponent<RectTransform>().GetWidth();

		float opacity = 1f;
		// Check out if the item is going to be out of the window to the right
		if (_leftTarget > _width && _leftTarget < _width + scrollRect.itemWidth)
		{
			gradientSide = GradientSide.Right;
			// Opacity drops linearly from 1 at the right border to 0 one item width past it. With
			// Basic fade, fadeSpeed steepens the slope and can push opacity below 0.
			opacity = 1f - ((_leftTarget - _width) / scrollRect.itemWidth) * (MAUInventoryManager.Instance.fadeEffect == MAUInventoryManager.FadeEffect.Basic ? scrollRect.fadeSpeed : 1f);
		}
		// Check out if the item is going to be out of the window to the left it's a little bit funny...
		else if (_rightTarget < 0 && _rightTarget > -scrollRect.itemWidth)
		{
			gradientSide = GradientSide.Left;
			opacity = 1f - (1f - Mathf.Abs(_leftTarget/scrollRect.itemWidth)) * (MAUInventoryManager.Instance.fadeEffect == MAUInventoryManager.FadeEffect.Basic ? scrollRect.fadeSpeed : 1f);
		}
		else if (_rightTarget > _width || _leftTarget < 0)
		{
			opacity = 0f;
		}

		// Calculate the gradient offset
		if (gradientSide == GradientSide.Left)
			gradientOffset = IsInfoItem ? MAUInventoryManager.Instance.gradientFadeRightCurve.Evaluate(opacity) : MAUInventoryManager.Instance.gradientFadeLeftCurve.Evaluate(opacity);
		else
			gradientOffset = IsInfoItem ? MAUInventoryManager.Instance.gradientFadeLeftCurve.Evaluate(opacity) : MAUInventoryManager.Instance.gradientFadeRightCurve.Evaluate(opacity);

		// Only Basic fade writes alpha; in Gradient mode the fade comes from UpdateGradient
		// through gradientOffset.
		if (MAUInventoryManager.Instance.fadeEffect == MAUInventoryManager.FadeEffect.Basic)
		{
			// Comparing first avoids assigning a new color every frame while the value is
			// unchanged.
			if (m_UIImageObject.color.a != opacity)
				m_UIImageObject.color = new Color(1f, 1f, 1f, opacity);

			// OPACITY ON INFO ITEM -----
			if (IsInfoItem)
			{
				if (m_infobox.color.a != opacity)
					m_infobox.color = new Color(1f, 1f, 1f, opacity);

				if (m_infoText.color.a != opacity)
					m_infoText.color = new Color(1f, 1f, 1f, opacity);
			}
		}
	}

	/// <summary>
	/// Must run before Start, which looks up the incident by IncidentKey. InfoItemConfigure does
	/// not touch scrollRect, so the order of the calls that follow is safe.
	/// </summary>
	public void Configure(string _strKey, string _strIncidentKey, bool _bIsInfoItem, int _iNumberOfPlayer, Transform _scrollTransform, MAUInventory _inventory)
	{
		this.Key = _strKey;
		this.IncidentKey = _strIncidentKey;
		this.IsInfoItem = _bIsInfoItem;
		this.NumberOfPlayer = _iNumberOfPlayer;
		this.Inventory = _inventory;

		InfoItemConfigure();
		scrollRect = _scrollTransform.GetComponent<MAUScrollRect>();
		if (scrollRect == null)
			Debug.LogWarning("[MAUInventoryItem] No se ha encontrado el MAUScrollRect");

		ConfigureGradient();
	}

	/// <summary>
	/// Spaces become non-breaking spaces so the name stays on one line. Non-info items get a clear
	/// box and no text.
	/// </summary>
	private void InfoItemConfigure()
	{
		if (IsInfoItem)
		{
			m_infobox.color = Color.white;
			m_infoText.text = MAUWorld.Instance.Script.GetTranslatedItemName(Key).Replace(" ", '\u00A0'.ToString());
			m_infoText.font = MAUWorld.Instance.UIController.GetLanguageFont();
			m_infoText.fontSize = MAUWorld.Instance.UIController.GetLanguageFontSizeInfoItem();
			StartCoroutine(WaitForRecalculate());
		}else
		{
			m_infobox.color = Color.clear;
			m_infoText.text = string.Empty;
		}
	}

	/// <summary>
	/// The first width reading is discarded; after one frame the text layout has updated, and the
	/// second reading sizes the box. Example: a text width of 50 at scale 1 gives 82, and a width
	/// of 200 gives 232, which is clamped to 160.
	/// </summary>
	IEnumerator WaitForRecalculate()
	{
		float textwidth = MAUGUIUtils.GetTextWidth(m_infoText);
		yield return null;
		textwidth = MAUGUIUtils.GetTextWidth(m_infoText);
		float width = Mathf.Clamp((textwidth * m_infoText.rectTransform.localScale.x) + 32f, 20f, 160f);
		m_infobox.rectTransform.SetWidth(width);
	}

	/// <summary>
	/// Dictionary.Add throws when the key is already present, so each status name can be added only
	/// once.
	/// </summary>
	public void AddStatus(string _strKey, MAUInventoryItemStatus _status)
	{
		m_vStatusDictionary.Add(_strKey, _status);
		Debug.Log ("[MAUInventoryItem][AddStatus] Added status " + _strKey + " to item " + Key);
	}

	/// <summary>
	/// With an unknown name, the method logs the valid names, records the name, and returns without
	/// broadcasting. GetCurrentStatus then returns null, so clicks and highlights ignore the item.
	/// </summary>
	public void ChangeStatus(string _strNewStatus, bool animated = true)
	{
		Debug.Log ("[MAUInventoryItem][ChangeStatus] Item " + Key + " changed status to " + _strNewStatus);
		if (m_vStatusDictionary.ContainsKey(_strNewStatus) == false)
		{
			Debug.LogWarning("[MAUInventoryItem][ChangeStatus] WARNING! Inventory object " + Key + " tries to change its status to one not set in Inventory Tool! New status =" + _strNewStatus);
			string _strAvailableList = string.Empty;
			foreach (string _str in m_vStatusDictionary.Keys)
			{
				_strAvailableList += _str + ",";
			}
			Debug.LogWarning("[MAUInventoryItem][ChangeStatus] Possible status are:" + _strAvailableList + " Add " + _strNewStatus + " with the MAU Inventory Tool");
			
			m_strLastIncidentStatus = _strNewStatus;

			return;
		}

		MAUInventoryItemStatus _status = m_vStatusDictionary[_strNewStatus];

		// A hidden status shrinks the icon to zero size; the info box scale target is 0 divided by
		// the normal width, which is 0.
		if (_status.HideInInventory)
		{
			itemAnimation = new MAUAnimatedVector2(m_UIImageObject.rectTransform.GetSize(), Vector2.zero, scrollRect.highlightAniTimeOut, scrollRect.highlightAniEaseOut);
			scaleAni = new MAUAnimatedFloat(m_infobox.rectTransform.localScale.x, (itemAnimation.EndValue.x / scrollRect.itemNormalSize.x), itemAnimation.Length, itemAnimation.EasingType);
			boundingBoxImage.enabled = false;
		}else
		{
			boundingBoxImage.enabled = true;
			// If the sprite is missing, the old sprite stays, but the status name is still
			// recorded and broadcast.
			Sprite newSprite = Resources.Load<Sprite>(m_vStatusDictionary[_strNewStatus].IconImagePath);
			if (newSprite == null)
			{
				Debug.LogError("ERROR - Sprite no existe! " + m_vStatusDictionary[_strNewStatus].IconImagePath);
			}
			else
			{
				m_UIImageObject.sprite = newSprite;
				// GetCurrentStatus still returns the previous status at this point, because the
				// name is updated only afterwards. The take sequence therefore fires when the item
				// goes from a hidden status to a visible one.
				if (GetCurrentStatus() != null && GetCurrentStatus().HideInInventory)
				{
					if (animated)
					{
						LaunchTakeObjectAnimation();
					}else
					{
						TakeObjectWithoutAniDEBUG();
					}
				}
			}
		}

		m_strLastIncidentStatus = _strNewStatus;

		MAUMessaging.Send(GameEvent.InventoryItemStatusChange, new object[] {this});
	}

	/// <summary>
	/// The delay is 0 when the inventory manager reports it is showing, and the show time
	/// otherwise, so the strip can open first. TakingItem stays true until TakeObjectAni ends.
	/// </summary>
	public void LaunchTakeObjectAnimation()
	{
		StartCoroutine(TakeObjectAni(MAUInventoryManager.Instance.IsShowing ? 0f : MAUInventoryManager.Instance.animationInventoryShowTime));

		MAUInventoryManager.Instance.TakingItem = true;

		if (!Inventory.IsShowing)
			MAUMessaging.Send(GameEvent.ShowInventory, new object[] {true, 0f, NumberOfPlayer});
	}

	/// <summary>
	/// Sending TakingObject with this item makes it grow and the other items of its kind shrink;
	/// sending null returns them to normal size. The last wait pads the span after the first
	/// TakingObject to 3 seconds, so 0.5 in, 1 wait and 0.5 out add 1 more second before the
	/// inventory hides.
	/// </summary>
	IEnumerator TakeObjectAni(float delay)
	{
		yield return new WaitForSeconds(delay);

		MAUWorld.Instance.SoundController.PlayTakeObject();

		MAUMessaging.Send(GameEvent.TakingObjectAnimationBegin);
		MAUMessaging.Send(GameEvent.TakingObject, new object[] {this, true});

		yield return new WaitForSeconds(scrollRect.takeObjectAniTimeIn + scrollRect.takeObjectAniWaitTime);
		MAUMessaging.Send(GameEvent.TakingObject, null);

		yield return new WaitForSeconds(scrollRect.takeObjectAniTimeOut);
		yield return new WaitForSeconds(3f - (scrollRect.takeObjectAniTimeIn + scrollRect.takeObjectAniWaitTime + scrollRect.takeObjectAniTimeOut));

		MAUInventoryManager.Instance.TakingItem = false;
		MAUMessaging.Send(GameEvent.TakingObjectAnimationEnd);
		MAUMessaging.Send(GameEvent.ShowInventory, new object[] {false, 0f, NumberOfPlayer});
	}

	/// <summary>
	/// The false flag makes OnTakingObject snap sizes instead of animating them.
	/// </summary>
	void TakeObjectWithoutAniDEBUG()
	{
		MAUMessaging.Send(GameEvent.TakingObject, new object[] {this, false});		
	}

	public MAUInventoryItemStatus GetCurrentStatus()
	{
		if (string.IsNullOrEmpty(m_strLastIncidentStatus) == false && m_vStatusDictionary.ContainsKey(m_strLastIncidentStatus))
			return m_vStatusDictionary[m_strLastIncidentStatus];
		return null;
	}

	public int GetUsedTimesWithObject(string _strObjectName)
	{
		if (m_vUsedWithDictionary.ContainsKey(_strObjectName))
		{
			return m_vUsedWithDictionary[_strObjectName];
		}
		return 0;
	}

	public void OnUseItem(MAUInventoryItem _item)
	{
		OnUseItem(_item.Key);
	}

	public void OnUseItem(MAUHotspot _hotspot)
	{
		OnUseItem(_hotspot.FullName);
	}

	/// <summary>
	/// The first use stores 1 and each later use adds 1.
	/// </summary>
	void OnUseItem(string _strObjectName)
	{
		if (!m_vUsedWithDictionary.ContainsKey(_strObjectName))
		{
			m_vUsedWithDictionary.Add(_strObjectName, 1);
		}else
		{
			m_vUsedWithDictionary[_strObjectName]++;
		}
	}

	/// <summary>
	/// Calls made while a shake is already running are ignored.
	/// </summary>
	public void ShowForbidden()
	{
		if (GetCurrentStatus().HideInInventory)
			return;

		if (!m_isShowingForbbiden)
			StartCoroutine(ForbiddenAni());
	}

	/// <summary>
	/// The shake moves 8 left, 16 right, 16 left and 16 right, then returns to the starting x
	/// captured in end, each step lasting 0.05 s. Each step starts from the position Update reached
	/// during the previous one.
	/// </summary>
	IEnumerator ForbiddenAni()
	{
		m_isShowingForbbiden = true;
		MAUGamePad.Instance.Vibrate(MAUGamePad.VibrationMotor.Small, 0.5f, 0.25f);
		MAUWorld.Instance.SoundController.PlayForbiden();

		var rectImage = m_UIImageObject.rectTransform;
		var w = 8f;
		var t = 0.05f;
		var end = rectImage.anchoredPosition.x;
		Vector3 cachePos = transform.localPosition;

		// This way the effect in the forbid is nicer
		forbbidenAni = new MAUAnimatedFloat(rectImage.anchoredPosition.x, rectImage.anchoredPosition.x - w, t, MAUEasingType.Linear);
		yield return new WaitForSeconds(t);
		forbbidenAni = new MAUAnimatedFloat(rectImage.anchoredPosition.x, rectImage.anchoredPosition.x + (w * 2), t, MAUEasingType.Linear);
		yield return new WaitForSeconds(t);
		forbbidenAni = new MAUAnimatedFloat(rectImage.anchoredPosition.x, rectImage.anchoredPosition.x - (w * 2), t, MAUEasingType.Linear);
		yield return new WaitForSeconds(t);
		forbbidenAni = new MAUAnimatedFloat(rectImage.anchoredPosition.x, rectImage.anchoredPosition.x + (w * 2), t, MAUEasingType.Linear);
		yield return new WaitForSeconds(t);
		forbbidenAni = new MAUAnimatedFloat(rectImage.anchoredPosition.x, end, t, MAUEasingType.Linear);

		yield return new WaitForSeconds(t);

		// On touch the item was highlighted by the tap, so the highlight is cleared once the shake
		// ends.
		if (MAUWorld.Instance.InputMode == MAUInputMode.Touch)
			MAUMessaging.Send(GameEvent.HighlightInventoryItem, null);

		m_isShowingForbbiden = false;
	}

	/// <summary>
	/// Mouse clicks arrive through this broadcast and act only when the cursor's focused object is
	/// this one; OnPointerClick handles touch only.
	/// </summary>
	bool OnClick(GameEvent gameEvent, object[] param)
	{
		if (MAUWorld.Instance.InputMode == MAUInputMode.Mouse && MAUWorld.Instance.UIController.Cursor.currentFocusedUIGameObject == gameObject)
		{
			DoClick(null);
		}
		return false;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (MAUWorld.Instance.LockInput || !MAUWorld.Instance.InputSemaphoreIsGreen)
			return;

		// Touch
		if (MAUWorld.Instance.InputMode == MAUInputMode.Touch)
		{
			StartCoroutine(HighlightBeforeDoClick());
		}
	}
	/// <summary>
	/// Raises the input semaphore, highlights the item and waits for the highlight animation before
	/// clicking. If DoClick throws, the catch lowers the semaphore and rethrows; otherwise the
	/// semaphore is lowered 0.3 s after the click.
	/// </summary>
	IEnumerator HighlightBeforeDoClick()
	{
		MAUMessaging.Send(GameEvent.LockInputSemaphoreIncrement);
		m_inputLockHeld = true;
		MAUMessaging.Send(GameEvent.HighlightInventoryItem, new object[] { this });
		yield return new WaitForSeconds(scrollRect.highlightAniTimeIn);
		try
		{
			DoClick(null);
		}
		catch
		{
			m_inputLockHeld = false;
			MAUMessaging.Send(GameEvent.LockInputSemaphoreDecrement);
			throw;
		}
		yield return new WaitForSeconds(0.3f);
		m_inputLockHeld = false;
		MAUMessaging.Send(GameEvent.LockInputSemaphoreDecrement);
	}

	/// <summary>
	/// The checks run in priority order: hidden or unknown statuses do nothing, an active dialog
	/// only advances, dragging does nothing, an open viewport receives the item, and otherwise the
	/// item is viewed.
	/// </summary>
	public void DoClick(PointerEventData eventData)
	{
		if (GetCurrentStatus() == null || GetCurrentStatus().HideInInventory)
			return;

		if (MAUDialogManager.Instance.IsWorking)
		{
			MAUDialogManager.Instance.GoToNextDialogRow();
			return;
		}

		if (scrollRect.IsDragging)
			return;

		//VIEWPORT?
		if (MAUViewportManager.Instance.HasViewportsOpened)
		{
			MAUWorld.Instance.UseItem(this);
			if (MAUInventoryManager.Instance.UseWindowController.IsItemOpened(this))
			{
				MAUWorld.Instance.UIController.GamePadUI.MiniA.Show(false);
				if (MAUWorld.Instance.InputMode == MAUInputMode.Touch)
					MAUMessaging.Send(GameEvent.HighlightInventoryItem, null);
			}
		}
		else
		{
			if (MAUWorld.Instance.InputMode == MAUInputMode.GamePad)
			{
				MAUUtils.LastClickPosition = new Vector2(960f, 540f);
				MAUWorld.Instance.UIController.GamePadUI.MiniA.Show(false);
			}

			MAUWorld.Instance.UIController.InventoryOpenedButUserHasNotInteractedWith = false;
			MAUWorld.Instance.ViewInventoryItem(this);
		}
		backupMousePosition = MAUInput.mousePosition;
	}

	/// <summary>
	/// The sound plays before any check, so it also plays when input is locked or on touch.
	/// </summary>
	public void OnPointerEnter(PointerEventData eventData)
	{
		MAUWorld.Instance.SoundController.PlayHighlightInventoryItem();

		if (MAUWorld.Instance.LockInput)
			return;

		//Mouse or Gamepad
		if (MAUWorld.Instance.InputMode == MAUInputMode.Touch)
			return;
		else
		{
			if (GetCurrentStatus() == null || GetCurrentStatus().HideInInventory)
				return;
			if (MAUDialogManager.Instance.IsWorking)
				return;
			if (MAUInventoryManager.Instance.IsDragging)
				return;

			MAUWorld.Instance.UIController.Cursor.HideExitArrow();
			MAUMessaging.Send(GameEvent.UIFocusChange, new object[] {this.gameObject});
			MAUMessaging.Send(GameEvent.HighlightInventoryItem, new object[] { this });
		}
	}

	/// <summary>
	/// Clears focus and highlight for mouse and gamepad; touch clears them elsewhere.
	/// </summary>
	public void OnPointerExit(PointerEventData eventData)
	{
		//Mouse or Gamepad
		if (MAUWorld.Instance.InputMode == MAUInputMode.Touch)
			return;
		else
		{
			if (GetCurrentStatus() == null || GetCurrentStatus().HideInInventory)
				return;
			MAUMessaging.Send(GameEvent.UIFocusChange, null);
			MAUMessaging.Send(GameEvent.HighlightInventoryItem, null);
		}
	}

	/// <summary>
	/// Shrinks the icon to zero, disables this object's Image and sets showingInViewPort. Focus is
	/// cleared one frame later.
	/// </summary>
	public IEnumerator HideToShowViewport()
	{
		MAUMessaging.Send(GameEvent.HighlightInventoryItem, null);
		itemAnimation = new MAUAnimatedVector2(m_UIImageObject.rectTransform.GetSize(), Vector2.zero, scrollRect.hideToShowViewportTime, scrollRect.highlightAniEaseOut);
		scaleAni = new MAUAnimatedFloat(m_infobox.rectTransform.localScale.x, (itemAnimation.EndValue.x / scrollRect.itemNormalSize.x), itemAnimation.Length, itemAnimation.EasingType);
		this.gameObject.GetComponent<Image>().enabled = false;
		showingInViewPort = true;

		// Wait a frame before the gamepad "find" comes
		yield return null;
		MAUMessaging.Send(GameEvent.UIFocusChange, null);
	}

	/// <summary>
	/// The icon returns to big size with a highlight only in mouse mode and when the pointer is
	/// within 20 units of where DoClick left it; otherwise it returns to normal size. Hidden
	/// statuses stay shrunk.
	/// </summary>
	public void Restore()
	{
		MAUInventoryItemStatus _status = m_vStatusDictionary[m_strLastIncidentStatus];

		if (!_status.HideInInventory)
		{
			if (Vector3.Distance(backupMousePosition, MAUInput.mousePosition) < 20f && MAUWorld.Instance.InputMode == MAUInputMode.Mouse)
			{
				MAUMessaging.Send(GameEvent.HighlightInventoryItem, new object[] { this });
				itemAnimation = new MAUAnimatedVector2(m_UIImageObject.rectTransform.GetSize(), scrollRect.itemBigSize, scrollRect.highlightAniTimeIn, scrollRect.highlightAniEaseIn);
				scaleAni = new MAUAnimatedFloat(m_infobox.rectTransform.localScale.x, (itemAnimation.EndValue.x / scrollRect.itemNormalSize.x), itemAnimation.Length, itemAnimation.EasingType);
			}else
			{
				itemAnimation = new MAUAnimatedVector2(m_UIImageObject.rectTransform.GetSize(), scrollRect.itemNormalSize, scrollRect.highlightAniTimeIn, scrollRect.highlightAniEaseIn);
				scaleAni = new MAUAnimatedFloat(m_infobox.rectTransform.localScale.x, (itemAnimation.EndValue.x / scrollRect.itemNormalSize.x), itemAnimation.Length, itemAnimation.EasingType);
			}
			this.gameObject.GetComponent<Image>().enabled = true;
		}
		showingInViewPort = false;
	}
	
	/// <summary>
	/// Broadcast to every slot. A null parameter, or a MAUScrollRect with the same info flag,
	/// returns the slot to normal size; otherwise the highlighted item grows to big and the rest
	/// shrink to small. Shrinking uses the out timing and easing, and growing uses the in ones.
	/// </summary>
	bool OnHighlightInventoryItem(GameEvent gameEvent, object[] param)
	{
		if (MAUWorld.Instance.UIController.CurrentUIBehaviour == UIBehaviour.Mouse_Touch_4_3 && MAUConstants.SPECIAL_BEHAVIOUR_4_3)
		{
			if (GetCurrentStatus() == null || GetCurrentStatus().HideInInventory || (Inventory.State == UIElementState.Hidden && !((MAUInventory_4_3)Inventory).ForceShow))
				return false;
		}else
		{
			if (GetCurrentStatus() == null || GetCurrentStatus().HideInInventory || Inventory.State == UIElementState.Hidden)
				return false;
		}

		if (showingInViewPort)
			return false;

		var _start = m_UIImageObject.rectTransform.GetSize();
		var _end = _start;
		if (param == null)
		{
			_end = scrollRect.itemNormalSize;
		}else
		{
			var _param = param[0];
			if (_param is MAUScrollRect && (_param as MAUScrollRect).isInfoItem == IsInfoItem)
			{
				_end = scrollRect.itemNormalSize;
			}else
			{
				_end = _param == this ? scrollRect.itemBigSize : scrollRect.itemSmallSize;
			}
		}

		itemAnimation = new MAUAnimatedVector2(_start, _end, (_start.x > _end.x) ? scrollRect.highlightAniTimeOut : scrollRect.highlightAniTimeIn, (_start.x > _end.x) ? scrollRect.highlightAniEaseOut : scrollRect.highlightAniEaseIn);
		scaleAni = new MAUAnimatedFloat(m_infobox.rectTransform.localScale.x, (itemAnimation.EndValue.x / scrollRect.itemNormalSize.x), itemAnimation.Length, itemAnimation.EasingType);
		return false;
	}

	/// <summary>
	/// A null parameter restores normal size with the out timing. Otherwise only items with the
	/// same info flag as the taken one resize, and a false second element applies the size at once.
	/// </summary>
	bool OnTakingObject(GameEvent gameEvent, object[] param)
	{
		if (GetCurrentStatus() == null || GetCurrentStatus().HideInInventory)
			return false;
		
		if (showingInViewPort)
			return false;

		var _start = m_UIImageObject.rectTransform.GetSize();
		var _end = _start;
		float _time = scrollRect.takeObjectAniTimeIn;
		MAUEasingType _easing = scrollRect.takeObjectAniEaseIn;
		if (param == null)
		{
			_end = scrollRect.itemNormalSize;		
			_time = scrollRect.takeObjectAniTimeOut;
			_easing = scrollRect.takeObjectAniEaseOut;
		}else
		{
			var launchAnim = true;
			if (param.Length >= 2)
			{
				launchAnim = (bool)param[1];
			}

			var _param = (MAUInventoryItem)param[0];
			if (_param.IsInfoItem == IsInfoItem)
			{
				_end = _param == this ? scrollRect.itemBigSize : scrollRect.itemSmallSize;
			}

			if (launchAnim == false)
			{
				_time = 0f;
				_start = _end;
				m_UIImageObject.rectTransform.sizeDelta = _end;
			}
		}
		// An animation is created only when the size actually changes, so unchanged slots keep any
		// animation already running.
		if (_start != _end)
		{
			itemAnimation = new MAUAnimatedVector2(_start, _end, _time, _easing);
			scaleAni = new MAUAnimatedFloat(m_infobox.rectTransform.localScale.x, (itemAnimation.EndValue.x / scrollRect.itemNormalSize.x), itemAnimation.Length, itemAnimation.EasingType);
		}
		return false;
	}

	/// <summary>
	/// Grows the object to m_scaleMax and polls until the tween component disables itself, then
	/// waits and scales back to 1.
	/// </summary>
	IEnumerator LaunchTakeItem(float timeIn, float wait, float timeOut)
	{
		if (GetCurrentStatus() == null || GetCurrentStatus().HideInInventory)
			yield break;
		
		if (showingInViewPort)
			yield break;

		var _scale = TweenScale.Begin(this.gameObject, timeIn, Vector3.one * m_scaleMax, m_scaleToCurve);
		while (_scale.enabled)
		{
			yield return null;
		}
		yield return new WaitForSeconds(wait);
		TweenScale.Begin(this.gameObject, timeOut, Vector3.one, m_scaleFromCurve);
	}

	/// <summary>
	/// Integer difference, order an ArrayList!
	/// </summary>
	/// <param name="obj"></param>
	/// <returns></returns>
	public int CompareTo(object obj)
	{
		return this.Position - (obj as MAUInventoryItem).Position;
	}

	/// <summary>
	/// Configure the gradients to avoid problems with anchors
	/// </summary>
	public void ConfigureGradient()
	{
		if (MAUInventoryManager.Instance.fadeEffect != MAUInventoryManager.FadeEffect.Gradient)
			return;

		if (gradientTargets == null || gradientTargets.Length == 0)
			return;

		gradient = new MAUUIGradient[IsInfoItem ? gradientTargets.Length : 1];

		for (int i = 0; i < gradient.Length; i++)
		{
			if (gradientTargets[i] != null)
			{
				gradient[i] = gradientTargets[i].GetComponent<MAUUIGradient>();
				if (gradient[i] == null)
					gradient[i] = gradientTargets[i].AddComponent<MAUUIGradient>();

				// Initial config
				gradient[i].GradientType = MAUUIGradient.Type.Horizontal;
				gradient[i].m_keepAlpha = false;
				gradient[i].StartColor = Color.white;
				gradient[i].EndColor = Color.white;
				gradient[i].enabled = true;
			}
		}
	}

	/// <summary>
	/// Maps gradientOffset from the range 0 to 1 onto -1.5 to 1.5 for the right side, and onto the
	/// negated value for the left side; an offset of 0.5 gives 0 either way.
	/// </summary>
	public void UpdateGradient()
	{
		if (MAUInventoryManager.Instance.fadeEffect != MAUInventoryManager.FadeEffect.Gradient)
			return;

		if (gradient == null)
			return;

		if (GradientValuesChanged)
		{
			for (int i = 0; i < gradient.Length; i++)
			{
				if (gradient[i] != null && gradient[i].isActiveAndEnabled)
				{
					// Update the gradient side of the gradient
					switch (gradientSide)
					{
						case GradientSide.Left:
							gradient[i].StartColor = WhiteAlpha;
							gradient[i].EndColor = Color.white;
							gradient[i].Offset = -((gradientOffset * 3f) - 1.5f);
							break;
						case GradientSide.Right:
							gradient[i].StartColor = Color.white;
							gradient[i].EndColor = WhiteAlpha;
							gradient[i].Offset = (gradientOffset * 3f) - 1.5f;
							break;
					}
					// Toggling enabled puts the component through its disable and enable callbacks
					// after the new values are set.
					gradient[i].enabled = false;
					gradient[i].enabled = true;
				}
			}
		}

		// Recorded on every call, so the next frame's change check compares against the values
		// just applied.
		lastGradientOffset = gradientOffset;
		lastGradientSide = gradientSide;
	}
}
