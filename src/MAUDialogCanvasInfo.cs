/*
 * Shows a boxed info or yes/no question dialog whose text is split into an optional header and
 * body lines, built from pooled text objects and gap spacers under a layout container. Show resets
 * the dialog through Hide, subscribes a click or gamepad handler, stores the callbacks and starts
 * the ShowBalloon coroutine. That coroutine fills the lines, waits a frame before sizing the
 * balloon from the container and another before placing it, then reveals it once any opening
 * viewport or item window has finished animating. A click or the accept button runs
 * OnButtonYesPressed, the cancel button on a question runs OnButtonNoPressed, and both advance the
 * dialog manager. The static isShowingInfoDialog flag is set by Show, cleared by Hide and shared
 * by every instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MAUDialogCanvasInfo : MAUDialogCanvas
{
    /// <summary>
    /// NORMAL and TEMPORAL are handled alike here; only YES_NO changes the buttons, the corner
    /// icon, input handling and the advance tip.
    /// </summary>
    public enum InfoType { NORMAL = 0, TEMPORAL, YES_NO};
    public delegate void ButtonCallback();

    /// <summary>
    /// Static, so there is one value for all dialog instances; OnClick reacts only while it is
    /// true.
    /// </summary>
    public static bool isShowingInfoDialog = false;

    public RectTransform infoContainer;
    public MAUUITextWithButtons textHeader;

    public Transform textInfoContainer;
    public Transform textWithButtonsPrefab;

    public GameObject buttonsYesNoGamepad;
    public GameObject buttonsYesNo;
    InfoType _infoType;

    public Image cornerIcon;
    public Sprite questionIcon;
    public Sprite infoIcon;

    public MAUUITextWithButtons[] yesTextButtons;
    public MAUUITextWithButtons[] noTextButtons;

    ButtonCallback onButtonYesPressed = null;
    ButtonCallback onButtonNoPressed = null;

    List<MAUUITextWithButtons> textInfo = new List<MAUUITextWithButtons>();

	/// <summary>
	/// Every text object ever instantiated for body lines; the list only grows, and
	/// ReturnAllTextWithButtons refills the stack from it.
	/// </summary>
	List<MAUUITextWithButtons> existingTexts = new List<MAUUITextWithButtons>();
	/// <summary>
	/// Texts ready for reuse; GetTextWithButtons pops from here before instantiating a new one.
	/// </summary>
	Stack<MAUUITextWithButtons> availableTexts = new Stack<MAUUITextWithButtons>();

	/// <summary>
	/// Gap spacers use the same scheme: the list keeps every one created and the stack holds the
	/// reusable ones.
	/// </summary>
	List<LayoutElement> existingGaps = new List<LayoutElement>();
	Stack<LayoutElement> availableGaps = new Stack<LayoutElement>();

    public GameObject infoVeil;

    public InfoType infoType { get { return _infoType; } }

    /// <summary>
    /// Hides the inherited text because lines are drawn by pooled objects, and sets the padding
    /// that CalculateSize adds to the container size.
    /// </summary>
    protected override void Start()
    {
        //Le deshabilitamos el texto por defecto
        if (text != null) text.enabled = false;

        //Calculamos el padding
        padding = new Vector2(160, 120);
    }

    protected override void Update()
    {
        //Realizamos los mismos checkeos de los que disponemos en Balloon
        base.Update();
    }

    /// <summary>
    /// Inherited entry point kept for base-class callers: it logs a warning and forwards as a
    /// NORMAL dialog with no callbacks, dropping the position, width, peak and offset arguments.
    /// </summary>
    public override void Show(string dialog, Nullable<Vector2> fixedPosition = default(Nullable<Vector2>), float fixedWidth = 0, BallonPeakPosition peak = BallonPeakPosition.NoPeak, float offsetPercent = 0.2f)
    {
        Debug.LogWarning("[MAUDialogCanvasInfo][Show] En un infoDialog no deberias llamar a este Show()");
        Show(dialog, InfoType.NORMAL, null, null, default(Nullable<Vector2>), false);
    }

    //Metodo de querer simpre para manejar el MAUDialogCanvasInfo 
    public virtual void Show(string dialog, InfoType infoType, ButtonCallback callbackYES = null, ButtonCallback callbackNO = null, Nullable<Vector2> fixedPosition = default(Nullable<Vector2>), bool withVeil = false)
    {
        //Reseteamos el dialogo para volver a posicionarlo
        Hide();

        //Escuchamos el evento de click
        if (MAUGamePad.Instance.GamepadEnabled)
            MAUMessaging.AddListener(GameEvent.GamepadButtonPressed, new MAUMessaging.Callback(OnGamePadPressed), MAUMessaging.Priority.Highest, false);
        else
        {
            // Without a gamepad any click goes to OnClick; only one of the two handlers is
            // subscribed per Show, and Hide removes both.
            MAUMessaging.AddListener(GameEvent.Click, new MAUMessaging.Callback(OnClick), MAUMessaging.Priority.Highest, false);
        }

        // The object must be active before StartCoroutine below, because Unity cannot start a
        // coroutine on an inactive GameObject.
        gameObject.SetActive(true);

        //Asignamos los delegados de los botones
        onButtonYesPressed += callbackYES;
        // Hide has just cleared both delegates, so += leaves only this call's callbacks, and a
        // null callback leaves its field null.
        onButtonNoPressed += callbackNO;

        //Vereificamos si queremos o no veil
        if (withVeil) ShowInfoVeil();

        StartCoroutine(ShowBalloon(dialog, infoType, fixedPosition));

        isShowingInfoDialog = true;
    }


    /// <summary>
    /// Returns the dialog to a hidden, empty state ready for reuse, since Show calls it first:
    /// callbacks cleared, pooled texts and gaps returned, balloon image off and scaled to zero,
    /// listeners removed and veil faded out.
    /// </summary>
    public override void Hide()
    {
        onButtonYesPressed = null;
        onButtonNoPressed = null;

        ReturnAllTextWithButtons();
        ReturnAllGaps();

        imageBalloon.enabled = false;
        HideGamepadA();

        //Ponemos el globo a 0 para la siguiente vez
        balloonRectTransform.localScale = Vector2.zero;

        gameObject.SetActive(false);

        //Dejamos de escuchar 
        MAUMessaging.RemoveListener(GameEvent.Click, new MAUMessaging.Callback(OnClick));

        // Both listeners are removed whichever one Show added.
        MAUMessaging.RemoveListener(GameEvent.GamepadButtonPressed, new MAUMessaging.Callback(OnGamePadPressed));

        isShowingInfoDialog = false;

        HideInfoVeil();
    }

    /// <summary>
    /// Questions are answered with the buttons, so the advance tip is suppressed only for YES_NO.
    /// </summary>
    public override void ShowAdvanceDialogTip(float delay = 0)
    {
        //Cortamos si es una pregunta, ya que en este caso no queremos que salga el avance
        if (_infoType != InfoType.YES_NO)
            base.ShowAdvanceDialogTip(delay);
    }
	
	/// <summary>
	/// A click on a NORMAL or TEMPORAL dialog acts as Yes and advances; on a question it does
	/// nothing, yet it still returns true while the dialog is showing.
	/// </summary>
	bool OnClick(GameEvent gameEvent, params object[] param)
	{
        if (isShowingInfoDialog)
        {
            if (_infoType != InfoType.YES_NO)
                OnButtonYesPressed();
            return true;
        }

		return false;
	}
	
	/// <summary>
	/// The parameter shadows the field, so the first line copies it into this._infoType, which the
	/// input handlers and ShowAdvanceDialogTip read later.
	/// </summary>
	protected IEnumerator ShowBalloon(string dialog, InfoType _infoType, Nullable<Vector2> fixedPosition = default(Nullable<Vector2>))
	{
        this._infoType = _infoType;

        //Procesamos el texto
        string header;
        string[] lines;
        ProcessPhrase(dialog, out header, out lines);

        //Primero colocamos la cabecera
        if(header.Trim() != string.Empty)
        {
            // The header's parent object is toggled, so the whole header area disappears when the
            // phrase has no header line.
            textHeader.transform.parent.gameObject.SetActive(true);
            textHeader.isHeader = true;
            textHeader.ShowText(header, TextAlignment.Center);
        }
        else
            textHeader.transform.parent.gameObject.SetActive(false);

        //Luego procesamos las lineas
        for (int i = 0; i < lines.Length; i++)
        {
            // Each non-empty line gets a pooled text, and each empty line, produced by consecutive
            // line breaks, gets a gap spacer.
            if (lines[i] != string.Empty)
            {
                MAUUITextWithButtons newText = GetTextWithButtons();

                //Añadimos un texto y lo metemos en la lista de textos
                newText.transform.SetParent(textInfoContainer);
                newText.transform.localScale = Vector3.one;
                // Placing the child at index i keeps the layout order matching the line order,
                // whatever order the pool hands objects back in.
                newText.transform.SetSiblingIndex(i);
                newText.ShowText(lines[i], TextAlignment.Center);
            }
            else
            {
                //Añadimos el salto de linea
                LayoutElement newGap = GetGap();

                newGap.transform.SetParent(textInfoContainer);
                newGap.transform.localScale = Vector3.one;
                newGap.transform.SetSiblingIndex(i);
            }
        }
		
		// The two button groups exclude each other: YES_NO shows the gamepad group in gamepad
		// input mode and the regular group otherwise, and other types hide both.
		buttonsYesNo.SetActive(_infoType == InfoType.YES_NO && MAUWorld.Instance.InputMode != MAUInputMode.GamePad);
        buttonsYesNoGamepad.SetActive(_infoType == InfoType.YES_NO && MAUWorld.Instance.InputMode == MAUInputMode.GamePad);

        cornerIcon.sprite = _infoType == InfoType.YES_NO ? questionIcon : infoIcon;

        // Only buttons that are active and enabled are relabeled; in gamepad mode Yes gets a
        // trailing <ButtonAccept> tag and No a leading <ButtonCancel> tag, both at the language's
        // floating-text font size.
        for (int i = 0; i < yesTextButtons.Length; i++)
            if (yesTextButtons[i].isActiveAndEnabled)
                yesTextButtons[i].ShowText(MAUWorld.Instance.Script.GetGeneralStringText("Yes") + (MAUWorld.Instance.InputMode == MAUInputMode.GamePad ? " <ButtonAccept>" : string.Empty), TextAlignment.Center, fontSize: MAUWorld.Instance.UIController.GetLanguageFontSizeFloatingText());

        for (int i = 0; i < noTextButtons.Length; i++)
            if (noTextButtons[i].isActiveAndEnabled)
                noTextButtons[i].ShowText((MAUWorld.Instance.InputMode == MAUInputMode.GamePad ? "<ButtonCancel> " : string.Empty) + MAUWorld.Instance.Script.GetGeneralStringText("No"), TextAlignment.Center, fontSize: MAUWorld.Instance.UIController.GetLanguageFontSizeFloatingText());

        // Waits one frame so the layout of the newly added lines is rebuilt before CalculateSize
        // reads the container's size.
        yield return null;
        CalculateSize(dialog);

        //Esperamos un frame tras calcular el size (Por lo menos esperamos un frame con el texto en XML artificial
        yield return null;

        //El globo a 1 siempre
        balloonRectTransform.localScale = Vector2.one;

        //Calculamos donde va a ser la posicion del balloon
        currentPeak = BallonPeakPosition.NoPeak;
        // Placement happens at scale one after sizing, with the peak reset to NoPeak. The reveal
        // waits for the item-to-use-with window's open animation if that window is showing;
        // otherwise it runs at once unless a viewport is showing, and then it waits for that
        // viewport's open animation.
        CalculatePosition(fixedPosition);

        //Hacemos que se muestre el dialog cuando el viewport termine de aparecer
        if (MAUInventoryManager.Instance.UseWindowController.CurrentItemToUseWith != null && MAUInventoryManager.Instance.UseWindowController.CurrentItemToUseWith.State == UIElementState.Showing)
            MAUMessaging.AddListener(GameEvent.ItemsToUseWithWindowsOpenAnimationEnd, new MAUMessaging.Callback(OnViewportOrItemOpenAnimationEnds), true);
        else if (MAUViewportManager.Instance.CurrentViewport == null || MAUViewportManager.Instance.CurrentViewport.State != UIElementState.Showing)
            OnViewportOrItemOpenAnimationEnds(GameEvent.ViewportOpenAnimationEnds);
        else
            MAUMessaging.AddListener(GameEvent.ViewportOpenAnimationEnds, new MAUMessaging.Callback(OnViewportOrItemOpenAnimationEnds), true);
	}

    /// <summary>
    /// Raw newlines are dropped and only &lt;BR&gt; or &lt;br&gt; split lines. For example
    /// "&lt;h&gt;Title&lt;br&gt;One&lt;br&gt;&lt;br&gt;Two" gives header "Title" and lines {"One",
    /// "", "Two"}, and the empty entry becomes a gap. A first line without a leading &lt;h&gt; or
    /// &lt;H&gt; means there is no header and every line is kept.
    /// </summary>
    void ProcessPhrase(string phrase, out string header, out string[] lines)
    {
        //Quitamos los saltos de linea de la phrase
        string aux = phrase.Replace("\n", "").Replace("<BR>", "\n").Replace("<br>", "\n");

        //Primero dividimos el header de las lineas
        string[] allLines = aux.Split('\n');

        //Tratamos el header
        header = string.Empty;

        if (allLines[0].Trim().StartsWith("<h>") || allLines[0].Trim().StartsWith("<H>"))
            header = allLines[0].Trim().Replace("<h>", string.Empty).Replace("<H>", string.Empty);
        
        //Tratamos las lineas
        lines = new string[allLines.Length - (header == string.Empty ? 0 : 1)];
        // With a header every index shifts down by one, so lines[0] is the first body line.
        for (int i = header == string.Empty ? 0 : 1; i < allLines.Length; i++)
            if (header == string.Empty)
                lines[i] = allLines[i].Trim();
            else
                lines[i - 1] = allLines[i].Trim();
    }
	
	/// <summary>
	/// Final reveal step, called directly or as an event callback: it enables the balloon image,
	/// shows the advance tip (skipped for questions) and broadcasts DialogShowed with this dialog.
	/// </summary>
	protected override bool OnViewportOrItemOpenAnimationEnds(GameEvent gameEvent, params object[] param)
	{
		//Ahora hacemos que se muestre el globo
        imageBalloon.enabled = true;
		
		//Hacemos que aparezca el avance tras el inicio de la animacion del globo
        ShowAdvanceDialogTip();

        //Mandamos el mensaje de que el dialogo aparece
        MAUMessaging.Send(GameEvent.DialogShowed, this);
		
		return false;
	}
	
	/// <summary>
	/// Sizes the balloon to the container plus padding; for example an 800×300 container with
	/// padding (160,120) gives 960×420. Abs covers a negative sizeDelta.
	/// </summary>
	protected override void CalculateSize(string dialog)
	{
        balloonRectTransform.SetWidth(Mathf.Abs(infoContainer.sizeDelta.x) + padding.x);
        balloonRectTransform.SetHeight(Mathf.Abs(infoContainer.sizeDelta.y) + padding.y);
	}

    /// <summary>
    /// Away from 16:9 a y of 810 gives InverseLerp(540,1080,810)=0.5 and an adjustment of
    /// -0.5×TopSpace, a y of 270 gives +0.5×BottomSpace, and 540 gives 0; on 16:9 there is no
    /// adjustment. The position itself is lowered by BottomSpace.
    /// </summary>
    public override void CalculatePosition(Nullable<Vector2> fixedPosition)
    {
        if (fixedPosition != null)
        {
            float topBottomAjustement = 0;
            if (MAUResolutionManager.aspectRatio != AspectRatio._16_9)
            {
                if (fixedPosition.Value.y > 540f)
                    topBottomAjustement = -MAUResolutionManager.TopSpace * Mathf.InverseLerp(540f, 1080f, fixedPosition.Value.y);
                else
                    topBottomAjustement = MAUResolutionManager.BottomSpace * Mathf.InverseLerp(540f, 0, fixedPosition.Value.y);
            }
            SetPosition(fixedPosition.Value - new Vector2(0, MAUResolutionManager.BottomSpace), topBottomAjustement);
        }
        else
            balloonRectTransform.anchoredPosition = new Vector2(960, -538);
    }
	
    /// <summary>
    /// Fades the optional veil in with an alpha tween, and does nothing when no veil is assigned;
    /// HideInfoVeil fades it back to 0.
    /// </summary>
    void ShowInfoVeil()
    {
        if(infoVeil != null)
            TweenAlphaUI.Begin(infoVeil, .3f, .5f);
    }

    void HideInfoVeil()
    {
        if(infoVeil != null)
            TweenAlphaUI.Begin(infoVeil, .3f, 0f);
    }

    /// <summary>
    /// Replaces both callbacks outright, unlike Show, which adds to them; passing null clears one.
    /// </summary>
    public void SetYesNoDelegates(ButtonCallback onYesButtonPressed, ButtonCallback onNoButtonPressed)
    {
        onButtonYesPressed = onYesButtonPressed;

        onButtonNoPressed = onNoButtonPressed;
    }

    /// <summary>
    /// Runs the Yes callback if there is one, then always advances the dialog manager to its next
    /// row; OnButtonNoPressed mirrors this with the No callback.
    /// </summary>
    public void OnButtonYesPressed()
    {
        if (onButtonYesPressed != null)
            onButtonYesPressed();

        MAUDialogManager.Instance.GoToNextDialogRow();
    }

    public void OnButtonNoPressed()
    {
        if (onButtonNoPressed != null)
            onButtonNoPressed();

        MAUDialogManager.Instance.GoToNextDialogRow();
    }

	/// <summary>
	/// New instances are parented to this object first, and ShowBalloon then moves them under
	/// textInfoContainer.
	/// </summary>
	MAUUITextWithButtons GetTextWithButtons()
	{
		MAUUITextWithButtons newText;
		if(availableTexts.Count > 0)
			newText = availableTexts.Pop();
		else
		{
			GameObject go = GameObject.Instantiate(textWithButtonsPrefab.gameObject) as GameObject;
			go.transform.SetParent(transform);
			go.transform.localScale = Vector3.one;
			newText = go.GetComponent<MAUUITextWithButtons>();
			existingTexts.Add(newText);
		}
		newText.gameObject.SetActive(true);
		
		return newText;
	}
	
	/// <summary>
	/// Rebuilds the stack from scratch so each existing text is in it exactly once, hiding any that
	/// are still showing with zero time and deactivating them.
	/// </summary>
	protected void ReturnAllTextWithButtons()
	{
		availableTexts.Clear();
		foreach(MAUUITextWithButtons text in existingTexts)
		{
			if(text.IsShowing) text.HideText(0);
			text.gameObject.SetActive(false);
			availableTexts.Push(text);
		}
	}

	LayoutElement GetGap()
	{
		LayoutElement newGap;
		if(availableGaps.Count > 0)
			newGap = availableGaps.Pop();
		else
		{
            GameObject go = new GameObject("Gap");
            go.transform.SetParent(transform);
            go.transform.localScale = Vector3.one;
            newGap = go.AddComponent<LayoutElement>();
            // Each gap adds 2 units of preferred height for an empty line.
            newGap.preferredHeight = 2;
			existingGaps.Add(newGap);
		}
		newGap.gameObject.SetActive(true);
		
		return newGap;
	}
	
	protected void ReturnAllGaps()
	{
		availableGaps.Clear();
		foreach(LayoutElement gap in existingGaps)
		{
			gap.gameObject.SetActive(false);
			availableGaps.Push(gap);
		}
	}

    /// <summary>
    /// Ignores events whose parameter array does not hold exactly one item. On a question Accept
    /// answers Yes and Cancel answers No; otherwise only Accept continues. Once the argument check
    /// passes it returns true, even for buttons it ignores.
    /// </summary>
    bool OnGamePadPressed(GameEvent gameEvent, params object[] param)
    {
        if (param != null && param.Length != 1)
            return false;

        MAUGamePadButton gamepadButton = (MAUGamePadButton)param[0];
        if (_infoType == InfoType.YES_NO)
        {
            switch (gamepadButton)
            {
                case MAUGamePadButton.Accept:
                    OnButtonYesPressed();
                    break;
                case MAUGamePadButton.Cancel:
                    OnButtonNoPressed();
                    break;
            }
        }
        else
        {
            if (gamepadButton == MAUGamePadButton.Accept)
                OnButtonYesPressed();
        }

        return true;
    }
}
