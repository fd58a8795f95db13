/*
 * Drives one selectable dialogue choice in the conversation UI. Each frame it resizes its own rect
 * to the height of its text child until the two match, then stops checking. On selection it
 * highlights the button, plays a sound and moves the shared gamepad prompt (MiniA) onto this
 * option, on the side set by the current hero position. On deselection it hides that prompt only
 * if this option still owns it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MAUConversationOptionController : MonoBehaviour, IPointerEnterHandler
{
	public GameObject m_TicGameObject;
	public Text text;
	public Button button;
	public RectTransform UIConversationRectTransform;
	public RectTransform UIConversationTextRectTransform;
	private RectTransform ticRectTransform;

	public GameObject imageBack;

	bool setHeight = true;

	private void Awake()
	{
		UIConversationRectTransform = GetComponent<RectTransform>();
		// The text is expected on the first child; GetChild(0) throws if the option has no
		// children.
		UIConversationTextRectTransform = transform.GetChild(0).GetComponent<RectTransform>();
		ticRectTransform = m_TicGameObject.GetComponent<RectTransform>();
	}

	private void Update()
	{
		// Text height can change after layout, so the height is copied frame by frame; once both
		// heights are equal setHeight turns false and resizing never runs again for this instance.
		if(UIConversationRectTransform != null && setHeight)
		{
			if(UIConversationRectTransform.rect.height != UIConversationTextRectTransform.rect.height)
			{
				UIConversationRectTransform.SetHeight(UIConversationTextRectTransform.rect.height);
			}else{
				setHeight = false;
			}
		}
	}

	/// <summary>
	/// Only the x coordinate moves; the tick keeps its current y, and any position other than Right
	/// uses the left-side value.
	/// </summary>
	public void SetTickPosition(HeroPosition _hpPos)
	{
		if(_hpPos == HeroPosition.Right)
		{
			ticRectTransform.anchoredPosition = new Vector2(-978, ticRectTransform.anchoredPosition.y);
		}else
		{
			ticRectTransform.anchoredPosition = new Vector2(34, ticRectTransform.anchoredPosition.y);
		}
			
	}

	public void SetTicActive(bool _bActive)
	{
		m_TicGameObject.SetActive(_bActive);
	}

    public void OnSelect()
    {
        button.OnSelect(null);
        MAUWorld.Instance.SoundController.PlayHighlightPhrase();

        // The prompt is a 48-unit square. For a Left hero and an option 600 wide, x = 600 + 24 - 8
        // = 616, just past the right edge; otherwise x = -24, centred on the left edge.
        float iSize = 48;
        //update minA
        HeroPosition hpPos = MAUDialogManager.Instance.ConversationSettings.GetHeroPosition(MAUDialogManager.Instance.CurrentConversationLevel);
        // Reparenting here is what OnDeselect later checks to decide whether this option may hide
        // the shared prompt.
        MAUWorld.Instance.UIController.GamePadUI.MiniA.transform.SetParent(this.transform);
       
        if (hpPos == HeroPosition.Left)
        {
			MAUWorld.Instance.UIController.GamePadUI.MiniA.SetPosition(new Vector2(UIConversationRectTransform.GetWidth() + iSize / 2 - 8, -2  - MAUResolutionManager.HalfExtraBottomSpace), new Vector2(iSize, iSize));
        }else
        {
			MAUWorld.Instance.UIController.GamePadUI.MiniA.SetPosition(new Vector2(-iSize / 2, -2  - MAUResolutionManager.HalfExtraBottomSpace), new Vector2(iSize, iSize));
        }

        MAUWorld.Instance.UIController.GamePadUI.MiniA.Show(true);
    }

    public void OnDeselect()
    {
        button.OnDeselect(null);
        // Another option may already have taken MiniA in its OnSelect, so hiding it
        // unconditionally would remove the prompt from the newly selected option.
        if (MAUWorld.Instance.UIController.GamePadUI.MiniA.transform.parent == this.gameObject.transform)
        {
            MAUWorld.Instance.UIController.GamePadUI.MiniA.Show(false);
        }
    }

    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
    {
        MAUWorld.Instance.SoundController.PlayHighlightPhrase();
    }
}
