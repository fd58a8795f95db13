/*
 * Shows one conversation level's options as a column of buttons cloned from a template and slides
 * them in from the side opposite the hero. It turns mouse clicks and gamepad buttons into choosing
 * an option, going back a level or leaving. A level is shown by calling Initialize, then
 * SetOptionText for each option, then LocateOptions, which measures, stacks and centres the
 * options and starts Animation; Update then moves them each frame. The conversationOptions and
 * anis lists stay parallel: they grow together, never shrink, and their objects are reused after
 * RemoveOptions hides them. Gamepad focus lives in currentOption and currentOptionIndex.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MAUConversationController : MonoBehaviour
{
    /// <summary>
    /// Pattern for every option. Initialize clones it and copies its position onto each clone
    /// before LocateOptions offsets them.
    /// </summary>
    public GameObject m_OptionTemplate;
    public GameObject m_ExitButton;
    /// <summary>
    /// Hidden in Awake. While it is active in the hierarchy, Accept with nothing selected goes back
    /// a level, and the option search stops at the end of the list instead of wrapping.
    /// </summary>
    public Button m_ReturnButton;

    /// <summary>
    /// Scratch references to the option being laid out, overwritten on each pass of LocateOptions.
    /// </summary>
    private RectTransform m_UIConversationRectTransform;
    private RectTransform m_UIConversationTextRectTransform;

    /// <summary>
    /// Area, in reference-resolution units, that counts as inside the conversation;
    /// IsPointInConversation widens it by extraBoundingBox on every side.
    /// </summary>
    public Rect boundingBox;

    public float phrasesYoffset_other;

    /// <summary>
    /// Pooled options the current level uses, the Return option included; it can be smaller than
    /// conversationOptions.Count.
    /// </summary>
    private int currentOptionsNumber;

    private float offsetToCenter;

    private List<MAUConversationOptionController> conversationOptions = new List<MAUConversationOptionController>();

    private HeroPosition currentHeroPosition;

    /// <summary>
    /// One slide per option, at the same index as conversationOptions. Null means no slide is
    /// pending.
    /// </summary>
    private List<MAUAnimatedVector2> anis = new List<MAUAnimatedVector2>();
    public MAUEasingType easeType = MAUEasingType.SineEaseOut;
    public float animationTime = 0.2f;
    /// <summary>
    /// Extra duration per option index, so options arrive one after another: with the defaults,
    /// option 0 takes 0.2 s, option 1 0.28 s and option 2 0.36 s.
    /// </summary>
    public float animationTimeIncrement = 0.08f;
    public float viewportConversationHeight = 774;

    public delegate void OnConversationExitType();
    /// <summary>
    /// When set, leaving calls this instead of OnExitClick and then clears it, so it runs only
    /// once.
    /// </summary>
    public OnConversationExitType OnConversationExit;

    private Vector2 extraBoundingBox = new Vector2(32, 32);

    private int currentOptionIndex;
    private int nextSelectedOption;
    private MAUConversationOptionController currentOption;

    public float phrasesYoffset_16_9 = 10;
    public float phrasesYoffset_4_3 = 28;

    public bool ExitWithClickEnabled = true;

    /// <summary>
    /// Text of the option last accepted with the gamepad, used by Animation to give focus back to
    /// the option with the same text; empty after going back a level.
    /// </summary>
    private string lastOptionText = string.Empty;

    public string backText = "..";

    /// <summary>
    /// RemoveOptions makes this false. While it is false, the click, gamepad and displacement
    /// handlers do nothing.
    /// </summary>
    public bool IsShowingLevelOptions
    {
        get
        {
            for (int i = 0; i < conversationOptions.Count; i++)
            {
                if (conversationOptions[i].gameObject.activeSelf)
                    return true;
            }
            return false;
        }
    }

    void Awake()
    {
        m_ReturnButton.gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
        // The template stays inactive so only its clones appear.
        m_OptionTemplate.SetActive(false);

        MAUMessaging.AddListener(GameEvent.Click, OnClick);
        // Registered here and removed in OnDestroy.
        MAUMessaging.AddListener(GameEvent.GamepadButtonPressed, OnGamepadButtonPressed, MAUMessaging.Priority.High);

        SubscribeContinuousDisplacement();
    }

    void OnDestroy()
    {
        MAUMessaging.RemoveListener(GameEvent.Click, OnClick);
        MAUMessaging.RemoveListener(GameEvent.GamepadButtonPressed, OnGamepadButtonPressed);

        UnsubscribeContinuousDisplacement();
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < conversationOptions.Count; i++)
        {
            // Positions are written only while the slide is not done. IsDone turns true only after
            // the end value has been handed out, so each option ends exactly at its target.
            if (anis[i] != null && !anis[i].IsDone)
            {
                conversationOptions[i].transform.localPosition = anis[i].Value;
            }
        }

        // In gamepad mode, clearing the entry makes this run once per slide. In mouse mode the
        // finished slide stays, and the check repeats each frame.
        if (anis[nextSelectedOption] != null && anis[nextSelectedOption].IsDone && MAUWorld.Instance.InputMode == MAUInputMode.GamePad)
        {
            anis[nextSelectedOption] = null;
            conversationOptions[nextSelectedOption].button.OnSelect(null);

            currentOption = conversationOptions[nextSelectedOption];
            currentOptionIndex = nextSelectedOption;
        }
    }

    void LateUpdate()
    {
        // The close cursor is handled in mouse mode only.
        if (MAUWorld.Instance.InputMode != MAUInputMode.Mouse)
            return;

        if (ExitWithClickEnabled && !IsPointInConversation(MAUResolutionManager.GetMousePositionUsingReferenceResolution()))
        {
            MAUWorld.Instance.UIController.Cursor.ShowCursorClose();
        }
        else
        {
            MAUWorld.Instance.UIController.Cursor.HideCursorClose();
        }
    }

    private int CalcTextNumberOfLines(string _sText)
    {
        // Fewer than 40 characters count as one line, anything longer as two: 39 characters give
        // 1, and 40 give 2.
        if (_sText.Length < 40)
        {
            return 1;
        }
        else
        {
            return 2;
        }
    }

    private float CalcPreferredHeightOfOption(int iTextNumberOfLines)
    {
        // One line gives (52 + 44) × 1.25 = 120 units, and two lines give (104 + 44) × 1.25 = 185.
        return (((float)iTextNumberOfLines) * 52f + 44f) * 1.25f;
    }

    /// <summary>
    /// Line counts come from text length, so SetOptionText must come first. Every offset is added
    /// to the template position that Initialize put on each option.
    /// </summary>
    public void LocateOptions()
    {
        var deltaNormal = 110;
        var deltaMore = 160;

        // startHeight is subtracted from the next option's y, and totalHeight sums the column
        // height. Three one-line options land at template y + 112, + 2 and − 108, and totalHeight
        // becomes −20 + 330 = 310.
        float startHeight = -112f;
        float totalHeight =  -22f + 2;

        offsetToCenter = 0;

        for (int i = 0; i < currentOptionsNumber; i++)
        {
            int iTextNumberOfLines  = CalcTextNumberOfLines(conversationOptions[i].text.text);
            float newPrefferedHeigth = CalcPreferredHeightOfOption(iTextNumberOfLines);

            conversationOptions[i].GetComponentInChildren<LayoutElement>().preferredHeight = newPrefferedHeigth;

            m_UIConversationRectTransform = conversationOptions[i].UIConversationRectTransform;
            m_UIConversationTextRectTransform = conversationOptions[i].UIConversationTextRectTransform;

            m_UIConversationTextRectTransform.anchoredPosition = new Vector2(m_UIConversationTextRectTransform.anchoredPosition.x + 1f, m_UIConversationTextRectTransform.anchoredPosition.y);

            m_UIConversationRectTransform.SetHeight(newPrefferedHeigth);

            if (iTextNumberOfLines == 1)
            {
                conversationOptions[i].transform.localPosition -= new Vector3(0, startHeight);
                m_UIConversationTextRectTransform.pivot = new Vector2(m_UIConversationRectTransform.pivot.x, 0.555f);
                startHeight += deltaNormal;
                totalHeight += deltaNormal;
            }
            else
            {
                // A two-line option sits 26 units lower and takes 160 units of the column instead
                // of 110.
                conversationOptions[i].transform.localPosition -= new Vector3(0, startHeight + 26);
                m_UIConversationTextRectTransform.pivot = new Vector2(m_UIConversationRectTransform.pivot.x, .54f);
                startHeight += deltaMore;
                totalHeight += deltaMore;
            }
            if (currentHeroPosition == HeroPosition.Left)
                conversationOptions[i].transform.localPosition += new Vector3(
                        MAUConstants.HORIZONTAL_INCREMENT_FOR_CONVERSATION_OPTIONS_POSITION,
                        0);
        }

        // Example: a totalHeight of 310 in a 774 viewport gives (774 − 310) / 2 = 232. A column
        // taller than the viewport gives a negative value, which the clamp turns into 0.
        offsetToCenter = (viewportConversationHeight - totalHeight) / 2f;
        offsetToCenter = Mathf.Clamp(offsetToCenter, 0, offsetToCenter);

        Animation();
    }

    public void Animation()
    {
        // Focus defaults to option 0. The loop keeps the last option whose text equals
        // lastOptionText, so an empty lastOptionText matches an option whose text is still empty.
        nextSelectedOption = 0;
        for (int i = 0; i < currentOptionsNumber; i++)
        {
            if (conversationOptions[i].text.text == lastOptionText)
            {
                nextSelectedOption = i;
            }

            // Moves the option down by offsetToCenter and up by the aspect-ratio offset.
            conversationOptions[i].transform.localPosition -= new Vector3(0, offsetToCenter - GetResolutionOffset());
            // The slide starts one reference-screen width to the side at the final y and ends at
            // the final position. The initializer replaces the Linear easing with easeType.
            anis[i] = new MAUAnimatedVector2(
                new Vector2((currentHeroPosition == HeroPosition.Left) ? MAUConstants.REFERENCE_RESOLUTION_WIDTH : -MAUConstants.REFERENCE_RESOLUTION_WIDTH, conversationOptions[i].transform.localPosition.y),
                conversationOptions[i].transform.localPosition,
                animationTime + i * animationTimeIncrement,
                MAUEasingType.Linear)
                {
                EasingType = easeType,
            };
            // The option is placed at the start point at once, so it is never drawn at its final
            // spot before sliding.
            conversationOptions[i].transform.localPosition = anis[i].StartValue;
        }

        if (MAUGamePad.Instance.GamepadEnabled)
        {
            conversationOptions[nextSelectedOption].OnSelect();
        }
    }

    /// <summary>
    /// Slot i takes the id _vIdOptions[i] in its name, and every slot past the array's end becomes
    /// a Return option. Each new clone gets a null slide, which keeps anis the same length.
    /// </summary>
    public void Initialize(int _iNumOptions, int[] _vIdOptions, HeroPosition _hpPos)
    {
        RemoveOptions();

        currentOptionsNumber = _iNumOptions + (MAUDialogManager.Instance.IsConversationGoBackEnabled ? 1: 0);
        currentHeroPosition = _hpPos;

        for (int i = 0; i < currentOptionsNumber; i++)
        {
            if (conversationOptions.Count <= i)
            {                
                conversationOptions.Add(Instantiate(m_OptionTemplate).GetComponent<MAUConversationOptionController>());
                anis.Add(null);
            }
            conversationOptions[i].gameObject.SetActive(true);

            if (i < _vIdOptions.Length)
            {
                // The id travels in the object name: id 7 gives "Ch7", which OnOptionClick parses
                // back to 7.
                conversationOptions[i].name = "Ch" + _vIdOptions[i];
                conversationOptions[i].imageBack.SetActive(false);
            }
            else
            {
                conversationOptions[i].name = "Return";
                conversationOptions[i].text.text = string.Empty;
                conversationOptions[i].imageBack.SetActive(true);
            }
            conversationOptions[i].transform.SetParent(transform);
            conversationOptions[i].transform.position = m_OptionTemplate.transform.position;
            // Position is reset from the template on every call, so offsets from earlier
            // LocateOptions calls do not pile up.
            conversationOptions[i].transform.localPosition = m_OptionTemplate.transform.localPosition;
            conversationOptions[i].transform.localScale = new Vector3(0.8f, 0.8f, 1f);
            conversationOptions[i].SetTicActive(false);
            conversationOptions[i].SetTickPosition(_hpPos);
            conversationOptions[i].text.alignment = (currentHeroPosition == HeroPosition.Left) ?
                TextAnchor.MiddleLeft : TextAnchor.MiddleRight;
        }        
    }

    /// <summary>
    /// Deselects and hides every pooled option, used or not, and destroys none.
    /// </summary>
    public void RemoveOptions()
    {
        if (conversationOptions != null)
        {
            for (int i = 0; i < conversationOptions.Count; i++)
            {
                conversationOptions[i].OnDeselect();
                conversationOptions[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The index must already exist from Initialize. Font, size and text offset follow the current
    /// language.
    /// </summary>
    public void SetOptionText(int _iOption, string _strText)
    {
        conversationOptions[_iOption].text.font = MAUWorld.Instance.UIController.GetLanguageFont();

        conversationOptions[_iOption].text.fontSize = MAUWorld.Instance.UIController.GetLanguageFontSizeBig();
        conversationOptions[_iOption].text.rectTransform.anchoredPosition = MAUWorld.Instance.UIController.GetLanguageFontConversationOffset();

        conversationOptions[_iOption].text.text = _strText;
    }

    public void SetTicActive(int _iOption)
    {
        if (conversationOptions[_iOption] != null)
        {
            conversationOptions[_iOption].SetTicActive(true);
        }
    }

    /// <summary>
    /// Any name other than Return must be "Ch" followed by an integer, or int.Parse throws.
    /// </summary>
    public void OnOptionClick(GameObject _option)
    {
        MAUTutorial.Instance.flags.userSelectConvOption = true;

        if (_option.name == "Return")
        {
            OnReturnToPrevLevelClick();
        }
        else
        {
            int iOption = int.Parse(_option.name.Replace("Ch", string.Empty));
            MAUDialogManager.Instance.OnConversationOption(iOption);
        }
    }

    public void OnExitClick()
    {
        MAUDialogManager.Instance.StopConversation();

        MAUWorld.Instance.UIController.UIButtonsLocked = false;
        MAUMessaging.Send(GameEvent.ShowUIButtons, true);

        MAUSavedGamesManager.Instance.AutoSave();
    }

    public void OnReturnToPrevLevelClick()
    {
        RemoveOptions();

        // Going back makes the previous level the next one and then advances to it.
        MAUDialogManager.Instance.SetNextConversationLevel(MAUDialogManager.Instance.PreviousConversationLevel);

        MAUDialogManager.Instance.GoToNextConversationLevel();
    }

    public bool IsPointInConversation(Vector3 point)
    {
        // Only y is scaled. With boundingBox.x 100 and width 500, x must lie strictly between 68
        // and 632. The bottom test subtracts BottomSpace plus ExtraBottomSpace from y; the top
        // test subtracts BottomSpace plus five times ExtraBottomSpace.
        point.y *= MAUResolutionManager.aspectRatioFromReferenceResolution.y;
        float bottomSpace = MAUResolutionManager.BottomSpace;

        if (point.x > boundingBox.x - extraBoundingBox.x && point.x < (boundingBox.xMax + extraBoundingBox.x) &&
            ((point.y - bottomSpace - MAUResolutionManager.ExtraBottomSpace) > boundingBox.y - extraBoundingBox.y) &&
            ((point.y - MAUResolutionManager.ExtraBottomSpace*5 - bottomSpace) < boundingBox.yMax + extraBoundingBox.y))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true whenever options are showing, whether or not the click left the conversation.
    /// </summary>
    private bool OnClick(GameEvent gameEvent, object[] param)
    {
        if (!isActiveAndEnabled || !MAUDialogManager.Instance.IsShowingConversation || !IsShowingLevelOptions)
            return false;

        if (ExitWithClickEnabled && !IsPointInConversation(MAUResolutionManager.GetMousePositionUsingReferenceResolution()))
        {
            if (OnConversationExit == null)
            {
                OnExitClick();
            }
            else
            {
                OnConversationExit();
                OnConversationExit = null;
            }
            MAUWorld.Instance.UIController.Cursor.ClickCursorClose();
        }

        return true;
    }

    /// <summary>
    /// Any aspect ratio other than 16:9 and 4:3 uses phrasesYoffset_other.
    /// </summary>
    public float GetResolutionOffset()
    {
        switch (MAUResolutionManager.aspectRatio)
        {
            case AspectRatio._16_9:
                return phrasesYoffset_16_9;
            case AspectRatio._4_3:
                return phrasesYoffset_4_3;
            default:
                return phrasesYoffset_other;
        }
    }

    private bool OnGamepadButtonPressed(GameEvent gameEvent, object[] param)
    {
        if (!isActiveAndEnabled || !MAUDialogManager.Instance.IsShowingConversation || !IsShowingLevelOptions)
            return false;

        if (param.Length != 1)
            return false;

        MAUGamePadButton button = (MAUGamePadButton)param[0];

        switch (button)
        {
            case MAUGamePadButton.Accept:
                if (currentOption != null)
                {
                    // Lets Animation on the next level focus the option with the same text.
                    lastOptionText = currentOption.text.text;
                    OnOptionClick(currentOption.gameObject);
                    currentOption = null;
                }
                else if (m_ReturnButton.gameObject.activeInHierarchy)
                {
                    lastOptionText = string.Empty;
                    OnReturnToPrevLevelClick();
                }
                break;
            case MAUGamePadButton.Cancel:
                // Cancel leaves only while no dialog line is showing.
                if (ExitWithClickEnabled && !MAUDialogManager.Instance.IsShowingDialog)
                {
                    if (OnConversationExit == null)
                    {
                        OnExitClick();
                    }
                    else
                    {
                        OnConversationExit();
                        OnConversationExit = null;
                    }
                }
                break;
            case MAUGamePadButton.DPadUp:
                if (currentOption != null)
                {
                    currentOption.OnDeselect();
                }
                currentOption = FindPrevAvailableOption();
                if (currentOption != null)
                {
                    currentOption.OnSelect();
                }
                break;
            case MAUGamePadButton.DPadDown:
                if (currentOption != null)
                {
                    currentOption.OnDeselect();
                }
                currentOption = FindNextAvailableOption();
                if (currentOption != null)
                {
                    currentOption.OnSelect();
                }
                break;
        }
        Debug.Log("[CALVETIAConversationController] Selected Button: " + button);
        // Returns false even after handling the button.
        return false;
    }

    private MAUConversationOptionController FindNextAvailableOption()
    {
        MAUConversationOptionController resultOption = null;

        // With nothing selected, the index goes past the end, so the forward scan finds nothing
        // and the first active option is taken.
        if (currentOption == null)
            currentOptionIndex = conversationOptions.Count;

        for (int i = currentOptionIndex + 1; i < conversationOptions.Count; i++)
        {
            if (conversationOptions[i].gameObject.activeInHierarchy)
            {
                currentOptionIndex = i;
                resultOption = conversationOptions[i];
                break;
            }
        }

        if (resultOption == null)
        {
            // At the end, with a selection and the return button active, nothing is selected, and
            // the next press starts again from the first option. Otherwise the search wraps: with
            // options 0 to 2 active and 2 selected, Down gives 0.
            if (m_ReturnButton.gameObject.activeInHierarchy && currentOption != null)
            {
                resultOption = null;
            }
            else
            {
                // If we haven't found any option to return, try to find the first available option
                for (int i = 0; i < conversationOptions.Count; i++)
                {
                    if (conversationOptions[i].gameObject.activeInHierarchy)
                    {
                        currentOptionIndex = i;
                        resultOption = conversationOptions[i];
                        break;
                    }
                }
            }
        }

        return resultOption;
    }

    private MAUConversationOptionController FindPrevAvailableOption()
    {
        MAUConversationOptionController resultOption = null;

        // With nothing selected, the backward scan starts at the last option, so Up first picks
        // the last active one.
        if (currentOption == null)
            currentOptionIndex = conversationOptions.Count;

        for (int i = currentOptionIndex - 1; i >= 0; i--)
        {
            if (conversationOptions[i].gameObject.activeInHierarchy)
            {
                currentOptionIndex = i;
                resultOption = conversationOptions[i];
                break;
            }
        }

        if (resultOption == null)
        {
            // Same end rule as FindNextAvailableOption, wrapping to the last active option.
            if (m_ReturnButton.gameObject.activeInHierarchy && currentOption != null)
            {
                resultOption = null;
            }
            else
            {
                // If we haven't found any option to return, try to find the last available option
                for (int i = conversationOptions.Count - 1; i >= 0; i--)
                {
                    if (conversationOptions[i].gameObject.activeInHierarchy)
                    {
                        currentOptionIndex = i;
                        resultOption = conversationOptions[i];
                        break;
                    }
                }
            }
        }

        return resultOption;
    }

    private void SubscribeContinuousDisplacement()
    {
        // The displacement component is optional and must sit on the same object.
        MAUGamepadContinuousDisplacement displacement = GetComponent<MAUGamepadContinuousDisplacement>();
        if (displacement != null)
        {
            displacement.AddListener(DisplacementUpdateCondition, DisplacementCallback);
        }
    }

    private void UnsubscribeContinuousDisplacement()
    {
        MAUGamepadContinuousDisplacement displacement = GetComponent<MAUGamepadContinuousDisplacement>();
        if (displacement != null)
        {
            displacement.RemoveListener(DisplacementUpdateCondition, DisplacementCallback);
        }
    }

    private bool DisplacementUpdateCondition()
    {
        return isActiveAndEnabled && MAUDialogManager.Instance.IsShowingConversation && IsShowingLevelOptions;
    }

    /// <summary>
    /// Moves the selection the same way as D-pad presses in OnGamepadButtonPressed, rechecking the
    /// guard itself.
    /// </summary>
    private void DisplacementCallback(MAUGamePadButton dir)
    {
        if (!isActiveAndEnabled || !MAUDialogManager.Instance.IsShowingConversation || !IsShowingLevelOptions)
            return;

        switch (dir)
        {
            case MAUGamePadButton.DPadUp:
                if (currentOption != null)
                {
                    currentOption.OnDeselect();
                }
                currentOption = FindPrevAvailableOption();
                if (currentOption != null)
                {
                    currentOption.OnSelect();
                }
                break;
            case MAUGamePadButton.DPadDown:
                if (currentOption != null)
                {
                    currentOption.OnDeselect();
                }
                currentOption = FindNextAvailableOption();
                if (currentOption != null)
                {
                    currentOption.OnSelect();
                }
                break;

        }
    }
}
