/*
 * Shows control instructions for one input mode: a controller picture plus floating texts whose
 * positions and string keys come from the children of per-mode parent transforms. Behaviour splits
 * on whether the GameObject is named "ControlsPC". That variant exposes mode buttons, listens for
 * gamepad plug events while visible and saves the chosen mode on hide; any other instance only
 * displays the current mode. ShowInfo clears the previous texts and starts a layout coroutine,
 * which waits one frame so text sizes are known before adjusting positions. The mode-change
 * override wipes every floating text and rebuilds the display for the world's new mode.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MAUMenuWindowControls : MAUMenuWindow
{
    public Image controllerImage = null;

    public Transform textsPS4 = null;
    public Transform textsXBO = null;
    public Transform textsMOUSE = null;
    public Transform headersMOUSE = null;
    public Transform textsTOUCH = null;
    public Transform headersTOUCH = null;

    public MAUMenuButtonGroup buttonGroup = null;

    /// <summary>
    /// Mode whose info is on screen; ShowInfo uses it to skip redundant rebuilds, and OnGamePadPlug
    /// compares it with the world's mode to decide whether to refocus.
    /// </summary>
    MAUInputMode lastInputMode;
    /// <summary>
    /// Floating texts created by the layout coroutines; ShowInfo hides and clears them so only the
    /// latest mode's texts are tracked.
    /// </summary>
    List<MAUFloatingText> infoTexts = new List<MAUFloatingText>();

    /// <summary>
    /// Cleared wherever all texts are hidden, so the next ShowInfo rebuilds even when the mode is
    /// unchanged.
    /// </summary>
    bool showingTexts = false;

    /// <summary>
    /// The initialized guard means repeated calls run base.Initialize only once.
    /// </summary>
    public override void Initialize()
    {
        if (!initialized)
        {
            base.Initialize();

            initialized = true;
        }
    }

    public override void Show()
    {
        base.Show();

        if (gameObject.name == "ControlsPC")
        {
            lastInputMode = MAUWorld.Instance.InputMode;

            // The touch button is available only on touch-capable devices and the gamepad button
            // only while a pad is present.
            buttonGroup.GetButton("TouchButton").ButtonEnabled = Input.touchSupported;
            buttonGroup.GetButton("GamePadButton").ButtonEnabled = MAUGamePad.isGamePadPresent;

            // OnGamePadPlug later widens this condition to touch support as well.
            buttonGroup.GetButton("MouseButton").Interactable = MAUGamePad.isGamePadPresent;

            // In gamepad mode focus moves to the gamepad column (column 0) instead of calling
            // ShowInfo directly. Otherwise lastInputMode equals the current mode here, so ShowInfo
            // rebuilds only if showingTexts is false, as Hide leaves it.
            if (MAUWorld.Instance.InputMode == MAUInputMode.GamePad)
            {
                focusableElements.FocusElement(InputModeToColumn(MAUWorld.Instance.InputMode), 0);
            }
            else
            {
                ShowInfo(lastInputMode);
            }

            if (buttonGroup != null)
            {
                buttonGroup.SetSelected(MAUWorld.Instance.InputMode.ToString() + "Button"); // Focus el botón
            }

            // Both events share one handler; Hide removes them, so they are active only while the
            // ControlsPC window is shown.
            MAUMessaging.AddListener(GameEvent.GamepadPluggedIn, OnGamePadPlug, false);
            MAUMessaging.AddListener(GameEvent.GamepadUnplugged, OnGamePadPlug, false);
        }
        else
        {
            // forceShow bypasses the same-mode shortcut, so texts are rebuilt on every Show.
            ShowInfo(MAUWorld.Instance.InputMode, true);
        }
    }

    public override void Hide()
    {
        base.Hide();

        TweenAlphaUI.Begin(controllerImage.gameObject, 0.2f, 0);
        // This hides every floating text held by the manager, not only the ones in infoTexts.
        MAUFloatingTextManager.Instance.HideAll(0.05f);
        showingTexts = false;

        if (gameObject.name == "ControlsPC")
        {
            MAUMessaging.RemoveListener(GameEvent.GamepadPluggedIn, OnGamePadPlug);
            MAUMessaging.RemoveListener(GameEvent.GamepadUnplugged, OnGamePadPlug);

            // Guardar configuración
            MAUSavedGamesManager.Instance.config.inputMode = MAUWorld.Instance.InputMode.ToString();
            MAUSavedGamesManager.Instance.SaveConfig();
        }
    }

    public override void HideEnds()
    {
        base.HideEnds();

        // White times (1,1,1,0) gives transparent white, leaving the image invisible until
        // ShowInfo fades its alpha back to 1.
        controllerImage.color = Color.white * new Vector4(1, 1, 1, 0);
    }

    void ShowInfo(MAUInputMode inputMode, bool forceShow = false)
    {

        // Example: focusing the Mouse button twice in a row rebuilds once; the second call finds
        // the same mode with texts showing and returns.
        if (!forceShow && lastInputMode == inputMode && showingTexts) return;
        lastInputMode = inputMode;

        foreach (MAUFloatingText text in infoTexts)
            text.HideText(0.05f, true);
        infoTexts.Clear();

        controllerImage.color = Color.white * new Vector4(1, 1, 1, 0);

        switch (inputMode)
        {
            case MAUInputMode.Mouse:
                controllerImage.sprite = Resources.Load<Sprite>("UI/Controller/MOUSE_CONTROLS");
                StartCoroutine(ShowCursorControls(headersMOUSE, textsMOUSE));
                break;

            case MAUInputMode.GamePad:
                // A missing gamepad type falls back to the Xbox layout.
                switch (MAUGamePad.currentGamepadType)
                {
                    case MAUGamePad.MAUGamePadType.None:
                    case MAUGamePad.MAUGamePadType.Xbox:
                        controllerImage.sprite = Resources.Load<Sprite>("UI/Controller/XBO_Gamepad");
                        StartCoroutine(ShowTexts(textsXBO));
                        break;

                    case MAUGamePad.MAUGamePadType.PS4:
                        controllerImage.sprite = Resources.Load<Sprite>("UI/Controller/PS4_Gamepad");
                        StartCoroutine(ShowTexts(textsPS4));
                        break;
                }
                break;

            case MAUInputMode.Touch:
                controllerImage.sprite = Resources.Load<Sprite>("UI/Controller/TOUCH_CONTROLS");
                StartCoroutine(ShowCursorControls(headersTOUCH, textsTOUCH));
                break;
        }

        // The fade-in starts now while the coroutine finishes positioning on the next frame.
        TweenAlphaUI.Begin(controllerImage.gameObject, 0.5f, 1);

        showingTexts = true;
    }

    /// <summary>
    /// Creates one floating text per child of parent, looking up the string by the child's name and
    /// placing it at the child's anchored position with y negated. Font size is 28 on ControlsPC,
    /// 34 otherwise. After one frame, when centerHeight is set, each tracked text moves down by
    /// half its height, e.g. a 40-unit-tall text drops 20 units.
    /// </summary>
    IEnumerator ShowTexts(Transform parent, MAUFloatingText.TextPivot pivot = MAUFloatingText.TextPivot.LeftDown, bool centerHeight = true)
    {
        MAUFloatingText floatingText = null;
        RectTransform child = null;
        string text = string.Empty;
        for (int i = 0; i < parent.childCount; i++)
        {
            child = parent.GetChild(i).GetComponent<RectTransform>();
            text = MAUWorld.Instance.Script.GetGeneralStringText(child.name);

            floatingText = MAUFloatingTextManager.Instance.ShowText(text, (int)child.anchoredPosition.x,
                                                                    (int)-child.anchoredPosition.y, pivot,
                                                                    TextAlignment.Left, 0.5f,
                                                                    gameObject.name == "ControlsPC" ? 28 : 34, 0.9f, false);

            infoTexts.Add(floatingText);
        }

        yield return null; // Para poder recuperar los tamaños reales de las cadenas

        if (centerHeight)
        {
            foreach (MAUFloatingText floatText in infoTexts)
            {
                floatText.Rect.anchoredPosition -= new Vector2(0, floatText.Rect.sizeDelta.y / 2);
            }
        }
    }

    /// <summary>
    /// Right-aligned headers and left-aligned, wrapped texts are created at their children's
    /// positions, then after one frame the texts are stacked vertically and centred on the
    /// reference height, each header aligned to its text row.
    /// </summary>
    IEnumerator ShowCursorControls(Transform parentHeaders, Transform parentTexts)
    {
        // Headers end at x 910 and texts start at 928, leaving an 18-unit gutter.
        int headerX = 910;
        int textX = 928;

        string text = string.Empty;
        RectTransform child = null;

        // The final loop indexes headers with the texts' index, so parentHeaders needs at least as
        // many children as parentTexts.
        MAUFloatingText[] headers = new MAUFloatingText[parentHeaders.childCount];
        MAUFloatingText[] texts = new MAUFloatingText[parentTexts.childCount];

        for (int i = 0; i < parentHeaders.childCount; i++)
        {
            child = parentHeaders.GetChild(i).GetComponent<RectTransform>();
            text = MAUWorld.Instance.Script.GetGeneralStringText(child.name);

            headers[i] = MAUFloatingTextManager.Instance.ShowText(text, (int)child.anchoredPosition.x,
                                                                    (int)-child.anchoredPosition.y, MAUFloatingText.TextPivot.RightDown,
                                                                    TextAlignment.Right, 0.5f,
                                                                    gameObject.name == "ControlsPC" ? 34 : 42, 0.9f, true);

            infoTexts.Add(headers[i]);
        }

        for (int i = 0; i < parentTexts.childCount; i++)
        {
            child = parentTexts.GetChild(i).GetComponent<RectTransform>();
            text = MAUWorld.Instance.Script.GetGeneralStringText(child.name);

            texts[i] = MAUFloatingTextManager.Instance.ShowText(LineCrop(text), (int)child.anchoredPosition.x,
                                                                (int)-child.anchoredPosition.y, MAUFloatingText.TextPivot.LeftUp,
                                                                TextAlignment.Left, 0.5f,
                                                                gameObject.name == "ControlsPC" ? 28 : 34, 0.9f, false);

            infoTexts.Add(texts[i]);
        }

        yield return null; // Para poder recuperar los tamaños reales de las cadenas

        int gap = 28;
        // Example: texts 60, 90 and 60 tall give 60 + 28 + 90 + 28 + 60 = 266.
        float totalHeight = 0;
        for (int i = 0; i < texts.Length; i++)
        {
            if (i > 0) totalHeight += gap;
            totalHeight += texts[i].Rect.sizeDelta.y;
        }

        // With a reference height H the block's top sits at -(H - 266) / 2, centring it; y is
        // negative because rows go downward.
        float posY = -((MAUConstants.REFERENCE_RESOLUTION_HEIGHT - totalHeight) / 2);

        if (gameObject.name == "ControlsPC")
            posY -= 100;

        for (int i = 0; i < texts.Length; i++)
        {
            // Subtracting the header width puts its right edge at headerX; the +7 offsets it from
            // the text row.
            headers[i].Rect.anchoredPosition = new Vector2(headerX - headers[i].Rect.sizeDelta.x, posY + 7);

            texts[i].Rect.anchoredPosition = new Vector2(textX, posY);
            // Each row advances by its text height plus the gap.
            posY -= texts[i].Rect.sizeDelta.y + gap;
        }
    }

    /// <summary>
    /// Keeps existing line breaks and word-wraps longer lines at spaces to at most 70 characters; a
    /// single word over 70 stays whole on its own line. Leading empty lines are dropped because
    /// nothing is appended while finalString is empty.
    /// </summary>
    string LineCrop(string original)
    {
        string[] lines = original.Split('\n');
        string finalString = string.Empty;

        int maxChars = 70;

        for (int i = 0; i < lines.Length; i++)
        {
            if (lines[i].Length <= maxChars)
            {
                finalString += (finalString != string.Empty ? "\n" : string.Empty) + lines[i];
            }
            else
            {
                // Example: ten 9-letter words (99 chars) fill 69 chars with seven words; the
                // eighth would make 79, so the line breaks there and the remaining three form the
                // next line.
                string[] words = lines[i].Split(' ');
                string currentLine = string.Empty;

                for (int j = 0; j < words.Length; j++)
                {
                    // The +1 counts the joining space.
                    if (currentLine != string.Empty && currentLine.Length + words[j].Length + 1 > maxChars)
                    {
                        finalString += (finalString != string.Empty ? "\n" : string.Empty) + currentLine;
                        currentLine = string.Empty;
                    }

                    currentLine += (currentLine != string.Empty ? " " : string.Empty) + words[j];
                }

                if (currentLine != string.Empty)
                {
                    finalString += (finalString != string.Empty ? "\n" : string.Empty) + currentLine;
                }
            }
        }

        return finalString;
    }

    public override void OnInputModeChanged(MAUInputMode inputMode)
    {
        // Texts are cleared before the base handling so the coroutine's ShowInfo rebuilds instead
        // of returning early.
        MAUFloatingTextManager.Instance.HideAll(0.05f);
        showingTexts = false;

        base.OnInputModeChanged(inputMode);

        StartCoroutine(OnInputModeChanged_Coroutine());
    }

    IEnumerator OnInputModeChanged_Coroutine()
    {
        // Input stays locked and the cursor hidden for the whole transition; the unlock at the end
        // restores them.
        MAUSL.LockInputAndHideCursor();

        if (gameObject.name == "ControlsPC")
        {
            ShowInfo(MAUWorld.Instance.InputMode);

            if (buttonGroup != null)
            {
                buttonGroup.SetSelected(MAUWorld.Instance.InputMode.ToString() + "Button"); // Focus el botón
            }

            // After half a second focus is cleared so no mode button stays highlighted.
            yield return new WaitForSeconds(0.5f);

            focusableElements.UnfocusAllElement();
        }
        else
        {
            // Non-PC windows fade out, wait 0.75 s, then Show rebuilds with forceShow and the
            // image fades back in.
            TweenAlphaUI.Begin(controllerImage.gameObject, 0.5f, 0);

            yield return new WaitForSeconds(0.75f);

            Show();

            TweenAlphaUI.Begin(controllerImage.gameObject, 0.5f, 1);
        }

        // se muestra esto por aquí porque cuando llega el evento de InputModeChanged aún no se han dejado de modificar en el focusableElements
        if (MAUWorld.Instance.InputMode == MAUInputMode.GamePad)
        {
            // A "Back" label 50 units in from the left and top edges.
            MAUFloatingTextManager.Instance.ShowText(MAUWorld.Instance.Script.GetGeneralStringText("Back"), 50, MAUConstants.REFERENCE_RESOLUTION_HEIGHT - 50,
                     MAUFloatingText.TextPivot.LeftDown, TextAlignment.Center, 0.05f, null, null, false);
        }

        MAUSL.UnlockInputAndShowCursor();
    }

    /// <summary>
    /// Column order in the focus grid: GamePad 0, Mouse 1, Touch 2; any other mode falls back to
    /// the Mouse column.
    /// </summary>
    int InputModeToColumn(MAUInputMode mode)
    {
        switch (mode)
        {
            case MAUInputMode.Mouse:
                return 1;
            case MAUInputMode.GamePad:
                return 0;
            case MAUInputMode.Touch:
                return 2;
        }

        return 1;
    }

    public void OnGamePadClicked()
    {
        // Clicking the active mode does nothing.
        if (MAUWorld.Instance.InputMode == MAUInputMode.GamePad)
            return;

        MAUFloatingTextManager.Instance.ShowText(MAUWorld.Instance.Script.GetGeneralStringText("Back"), 50, MAUConstants.REFERENCE_RESOLUTION_HEIGHT - 50,
                         MAUFloatingText.TextPivot.LeftDown, TextAlignment.Center, 0.05f, null, null, false);

        Debug.LogWarning("OnGamePadClicked");

        MAUFloatingTextManager.Instance.HideAll(0.05f);
        showingTexts = false;

        // The world mode is set before the event is sent, so listeners read the new mode; back and
        // close buttons are then hidden for gamepad use.
        MAUWorld.Instance.InputMode = MAUInputMode.GamePad;
        MAUMessaging.Send(GameEvent.InputModeChange, MAUWorld.Instance.InputMode);

        WindowManager.HideButtonBack(true);
        WindowManager.HideButtonClose(true);
    }

    public void OnMouseClicked()
    {
        if (MAUWorld.Instance.InputMode == MAUInputMode.Mouse)
            return;

        Debug.LogWarning("OnMouseClicked");

        MAUFloatingTextManager.Instance.HideAll(0.05f);
        showingTexts = false;

        MAUWorld.Instance.InputMode = MAUInputMode.Mouse;
        MAUMessaging.Send(GameEvent.InputModeChange, MAUWorld.Instance.InputMode);

        // Switching to mouse shows the back and close buttons again.
        WindowManager.ShowButtonBack(true);
        WindowManager.ShowButtonClose(true);
    }

    public void OnTouchClicked()
    {
        if (MAUWorld.Instance.InputMode == MAUInputMode.Touch)
            return;
    }

    public void OnButtonUnfocused()
    {
        // Ignored while the window animation runs; otherwise the display returns to the world's
        // actual mode.
        if (AnimationInProgress) return;

        ShowInfo(MAUWorld.Instance.InputMode);
    }

    public void RefreshInfo(string focused)
    {
        if (AnimationInProgress) return;

        // Focusing a mode button previews that mode's info; the strings match enum names without
        // the "Button" suffix, and unknown strings do nothing.
        switch (focused)
        {
            case "GamePad": ShowInfo(MAUInputMode.GamePad); break;
            case "Mouse": ShowInfo(MAUInputMode.Mouse); break;
            case "Touch": ShowInfo(MAUInputMode.Touch); break;
        }
    }

    bool OnGamePadPlug(GameEvent gameEvent, params object[] param)
    {
        buttonGroup.GetButton("GamePadButton").ButtonEnabled = MAUGamePad.isGamePadPresent;

        // Focus and selection move to the world's mode only when the shown mode differs from it.
        if (lastInputMode != MAUWorld.Instance.InputMode)
        {
            focusableElements.FocusElement(InputModeToColumn(MAUWorld.Instance.InputMode), 0);

            if (buttonGroup != null)
            {
                buttonGroup.SetSelected(MAUWorld.Instance.InputMode.ToString() + "Button"); // Focus el botón
            }
        }

        // The mouse button stays interactable when the device supports touch or a pad is present.
        buttonGroup.GetButton("MouseButton").Interactable = (Input.touchSupported || MAUGamePad.isGamePadPresent);
        return false;
    }
}
