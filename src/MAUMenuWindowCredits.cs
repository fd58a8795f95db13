/*
 * Plays a scrolling credits sequence over either a paused intro video or looping music. `Show`
 * resets the borders, veils and scroll position, then starts `CreditsCoroutine`. That coroutine
 * plays the intro, then runs `BuildCredits`, which stacks pooled `Text` and `Image` objects down
 * the scroll content while advancing the shared `yPos`. It then moves the scroll from top to
 * bottom over `time` seconds, holding still while paused, and ends by resuming the intro video or
 * starting an epilogue video. The video's end callback marks completion and leaves the window, and
 * `HideEnds` stops the coroutine, returns the pooled objects and reports completion. While credits
 * scroll, `Update` shows gamepad hints on any key and hides them after a period with no input.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Also receives pointer presses, which toggle pause when the input mode is mouse or touch.
/// </summary>
public class MAUMenuWindowCredits : MAUMenuWindow, IPointerDownHandler
{    
    /// <summary>
    /// Font size for the left column; the right and centered texts have their own sizes below.
    /// </summary>
    public int leftFontSize = 32;
    public int rightFontSize = 40;
    public int centerFontSize = 44;
    public float lineSpacing = 1f;
    /// <summary>
    /// Horizontal gap between the left column's right edge and the content's center line.
    /// </summary>
    public float pixelsToCenter = 16f;
    /// <summary>
    /// Extra downward offset applied only to left-column texts.
    /// </summary>
    public float leftTextYOffset = 8f;

    /// <summary>
    /// Gradient colors for left and centered texts; right-column texts get white instead.
    /// </summary>
    private Color startColor = new Color(165f / 255f, 133f / 255f, 117f / 255f, 1f);
    private Color endColor = new Color(242f / 255f, 239f / 255f, 224f / 255f, 1f);
    public float spaceBetweenSubsections = 50f;
    /// <summary>
    /// Seconds the scroll takes to travel from top to bottom.
    /// </summary>
    public float time;
    public ScrollRect scroll;

    public RectTransform Content { get { return scroll.content; } }

    private Coroutine creditsCoroutine;
    /// <summary>
    /// Running downward offset in content pixels; each element is placed at -yPos, and then yPos
    /// grows by its height plus spacing.
    /// </summary>
    private float yPos;

    /// <summary>
    /// Pools: the lists hold every object ever created, and the stacks hold those that are inactive
    /// and ready for reuse.
    /// </summary>
    private List<Text> existingTexts = new List<Text>();
    private Stack<Text> availableTexts = new Stack<Text>();

    private List<Image> existingImages = new List<Image>();
    private Stack<Image> availableImages = new Stack<Image>();

    public Image[] borderFades;
    /// <summary>
    /// Height given to each border fade in `Show`; its width is the reference resolution width.
    /// </summary>
    private int borderFadesSize = 64;

    private bool showingCredits;

    public bool IsShowingCredits { get { return showingCredits; } }

    private bool paused;

    public bool IsPaused { get { return paused; } }

    public GameObject raycastTarget;

    private MAUFloatingText[] gamepadTexts;
    /// <summary>
    /// Set by `ShowGamepadControls` and promoted to `showingGamepadButtons` on the next `Update`,
    /// so the hints only accept Skip or Pause one frame after they appear.
    /// </summary>
    private bool showingGamepadButtonsNextFrame;
    private bool showingGamepadButtons;
    private float gamepadTextsAnimationTime = 0.5f;
    /// <summary>
    /// Countdown in seconds, reset to `hideGamepadButtonsTime` on any key; the hints hide once it
    /// drops below zero.
    /// </summary>
    private float hideGamepadButtonsElapsedTime;
    private float hideGamepadButtonsTime = 5f;
    
    public string settingsBeginVideo;
    public string settingsEndVideo;
    public string endGameBeginVideo;
    public string endGameEndVideo;
    /// <summary>
    /// Becomes true only in `OnCreditsVideoEnds`, and is reported through `SendEndCreditsFinished`
    /// in `HideEnds`.
    /// </summary>
    private bool completed;

    public Image veil;
    public Image fullVeil;
    MAUViewportVideo video;

    MAUChannel creditsMusic;

    /// <summary>
    /// Guarded so the base initialization runs at most once.
    /// </summary>
    public override void Initialize()
    {
        if(!initialized)
        {
            base.Initialize();
            initialized = true;
        }
    }

    public override void Show()
    {
        base.Show();

        WindowManager.HideButtonClose(true);
        WindowManager.HideButtonBack(true);

        // Zero duration snaps the borders invisible at once; the coroutine fades them in later.
        FadeBorders(0f, 0f);
        // Kept inactive until the scrolling phase, where the coroutine enables it.
        raycastTarget.SetActive(false);

        for(int i = 0; i < borderFades.Length; ++i)
        {
            borderFades[i].rectTransform.sizeDelta = new Vector2(MAUConstants.REFERENCE_RESOLUTION_WIDTH, borderFadesSize);
        }

        // A normalized y of 1 is the top of the content, where scrolling starts.
        scroll.normalizedPosition = new Vector2(0f, 1f);

        // Multiplying by (1,1,1,0) keeps the RGB and zeroes the alpha.
        veil.color *= new Color(1f, 1f, 1f, 0f);
        fullVeil.color *= new Color(1f, 1f, 1f, 0f);

        creditsCoroutine = StartCoroutine(CreditsCoroutine());
    }

    /// <summary>
    /// Sets the pending flag even when not in gamepad mode. It creates the two floating texts on
    /// first use and reuses them afterwards. The second label reads Resume or Pause from the
    /// current state, so `Pause` calls this again to refresh it.
    /// </summary>
    private void ShowGamepadControls(bool animated = false)
    {
        showingGamepadButtonsNextFrame = true;

        if(MAUWorld.Instance.InputMode != MAUInputMode.GamePad)
            return;

        string skipText = MAUWorld.Instance.Script.GetGeneralStringText("Skip", string.Empty);
        string pauseText = MAUWorld.Instance.Script.GetGeneralStringText(paused ? "Resume" : "Pause", string.Empty);

        if(gamepadTexts == null)
        {
            gamepadTexts = new MAUFloatingText[2];

            gamepadTexts[0] =
                MAUFloatingTextManager.Instance.ShowText(skipText, 50, MAUConstants.REFERENCE_RESOLUTION_HEIGHT - 50,
                    MAUFloatingText.TextPivot.LeftDown, TextAlignment.Left, animated ? gamepadTextsAnimationTime : 0f);

            gamepadTexts[1] =
                MAUFloatingTextManager.Instance.ShowText(pauseText, MAUConstants.REFERENCE_RESOLUTION_WIDTH - 50, MAUConstants.REFERENCE_RESOLUTION_HEIGHT - 50,
                    MAUFloatingText.TextPivot.LeftDown, TextAlignment.Center, animated ? gamepadTextsAnimationTime : 0f);
        }
        else
        {
            gamepadTexts[0].ShowText(skipText, 50, MAUConstants.REFERENCE_RESOLUTION_HEIGHT - 50,
                MAUFloatingText.TextPivot.LeftDown, TextAlignment.Left, animated ? gamepadTextsAnimationTime : 0f);

            gamepadTexts[1].ShowText(pauseText, MAUConstants.REFERENCE_RESOLUTION_WIDTH - 50, MAUConstants.REFERENCE_RESOLUTION_HEIGHT - 50,
                MAUFloatingText.TextPivot.LeftDown, TextAlignment.Center, animated ? gamepadTextsAnimationTime : 0f);
        }
    }

    /// <summary>
    /// Hides every text in the floating text manager, not only the two hints.
    /// </summary>
    private void HideGamepadControls(bool animated = false)
    {
        showingGamepadButtons = false;

        MAUFloatingTextManager.Instance.HideAll(animated ? gamepadTextsAnimationTime : 0f);
    }

    /// <summary>
    /// Buttons act only while the hints are active and the credits are scrolling: Accept toggles
    /// pause, and Cancel leaves, going to kick start for end credits and closing the window
    /// otherwise.
    /// </summary>
    public override void OnGamepadButtonPressed(MAUGamePadButton button)
    {
        switch(button)
        {
            case MAUGamePadButton.Accept:

                if(showingGamepadButtons)
                {                        
                    if(showingCredits)
                        Pause();
                }

                break;

            case MAUGamePadButton.Cancel:

                if(showingGamepadButtons)
                {
                    if(showingCredits)
                    {
                        if(WindowManager.IsShowingEndCredits)
                            MAUWorld.Instance.GoToKickStart();
                        else
                            WindowManager.OnButtonClosePressed();
                    }
                }

                break;
        }
    }

    /// <summary>
    /// `Pause` itself ignores presses outside the scrolling phase.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if(MAUWorld.Instance.InputMode == MAUInputMode.Mouse
            || MAUWorld.Instance.InputMode == MAUInputMode.Touch)
            Pause();
    }

    /// <summary>
    /// The music handle is cleared after fading so later pause and resume calls skip it;
    /// `StopVideo` detaches the end callback before stopping.
    /// </summary>
    public override void Hide()
    {
        base.Hide();

        raycastTarget.SetActive(false);

        if(creditsMusic != null)
        {
            creditsMusic.FadeOut(1f);
            creditsMusic = null;
        }

        StopVideo();
    }

    public override void HideEnds()
    {
        base.HideEnds();

        // Stops the sequence if the window is hidden partway through.
        if(creditsCoroutine != null)
        {
            StopCoroutine(creditsCoroutine);
            creditsCoroutine = null;
        }
        
        veil.color *= new Color(1f, 1f, 1f, 0f);
        // Fades the full veil back to transparent; `VeilFadeAll` is what raises it.
        TweenAlphaUI.Begin(fullVeil.gameObject, 0.3f, 0f);

        // Deactivates every pooled object, so the next `Show` rebuilds the layout from reused
        // objects.
        ReturnAllTexts();
        ReturnAllImages();

        WindowManager.SendEndCreditsFinished(completed);

        MAUWorld.Instance.UIController.Cursor.ForceState(MAUCursor.CursorState.None);
        MAUSL.UnlockInputAndShowCursor();
    }

    /// <summary>
    /// Lays out the whole credits column and sets the content height. It yields between steps so
    /// sizes computed by the layout pass can be read.
    /// </summary>
    private IEnumerator BuildCredits()
    {
        yPos = 0f;

        MAUScriptScreen credits = MAUWorld.Instance.Script.Credits;

        // A gap slightly over one reference screen height places the first logo just below the
        // starting view.
        AddGap(MAUConstants.REFERENCE_RESOLUTION_HEIGHT * 1.01f);

        Image img = GetImage("CREDITS_LOGO_UNITY");
        img.rectTransform.anchoredPosition = new Vector2(0f, -yPos);

        // Waits a frame before reading the size, matching how texts are measured after layout.
        yield return null;

        yPos += img.rectTransform.sizeDelta.y + spaceBetweenSubsections;

        AddGap(MAUConstants.REFERENCE_RESOLUTION_HEIGHT * 1f);

        yield return StartCoroutine(BuildSection(credits, "CreditsMelvevio", "CREDITS_LOGO_MELVEVIO"));
        AddGap(MAUConstants.REFERENCE_RESOLUTION_HEIGHT * 0.5f);

        yield return StartCoroutine(BuildSection(credits, "CreditsBelsaFen", "CREDITS_LOGO_BELSAFEN"));
        AddGap(MAUConstants.REFERENCE_RESOLUTION_HEIGHT * 0.5f);

        yield return StartCoroutine(BuildSection(credits, "CreditsLorvevik", "CREDITS_LOGO_LORVEVIK"));
        // `AddGaps(3)` adds three subsection spacings, 150 pixels with the default spacing of 50.
        AddGaps(3);

        yield return StartCoroutine(BuildSection(credits, "Localization"));
        AddGaps(3);

        yield return StartCoroutine(BuildSection(credits, "RecordingStudio"));
        AddGaps(3);

        yield return StartCoroutine(BuildSection(credits, "CastEnglish"));
        AddGaps(3);

        yield return StartCoroutine(BuildSection(credits, "CastFrench"));
        AddGaps(3);

        yield return StartCoroutine(BuildSection(credits, "MelneTo"));
        AddGap(MAUConstants.REFERENCE_RESOLUTION_HEIGHT * 0.5f);

        yield return StartCoroutine(BuildSection(credits, "Thanks"));
        AddGap(MAUConstants.REFERENCE_RESOLUTION_HEIGHT * 0.5f);

        yield return StartCoroutine(BuildSection(credits, "Legal"));
        AddGap(MAUConstants.REFERENCE_RESOLUTION_HEIGHT * 1.2f);

        // The final yPos becomes the content height, so the scroll range covers every placed
        // element and the trailing gap.
        Content.sizeDelta = new Vector2(MAUConstants.REFERENCE_RESOLUTION_WIDTH, yPos);
    }

    /// <summary>
    /// Builds one section from the script rows under `sectionName`, with an optional logo on top.
    /// Each row's translated text becomes the left label (or a centered heading), and its
    /// `ScriptCode` becomes the right column.
    /// </summary>
    private IEnumerator BuildSection(MAUScriptScreen credits, string sectionName, string logoName = null)
    {
        MAUScriptRow[] subSections = credits.GetRowsFromHotspot(sectionName);

        if(logoName != null)
        {
            Image img = GetImage(logoName);
            img.rectTransform.anchoredPosition = new Vector2(0f, -yPos);

            yield return null;

            yPos += img.rectTransform.sizeDelta.y + spaceBetweenSubsections;
        }
        
        // One spacing between the logo or previous section and the first row.
        AddGaps(1);

        for(int j = 0; j < subSections.Length; ++j)
        {
            Text leftText;
            Text rightText;
            int leftLines;
            int rightLines;

            BuildSubsection(subSections[j].GetTranslatedText(MAUWorld.Instance.LanguageManager.CurrentLanguage), subSections[j].ScriptCode, out leftText,
                out rightText, out leftLines, out rightLines);

            // `ContentSizeFitter` resizes texts during the layout pass, so `sizeDelta` is only
            // valid a frame after the texts are configured.
            yield return null;
            
            if(rightText != null)
            {
                // Two-column rows advance by the right text's height, not the left's.
                yPos += rightText.rectTransform.sizeDelta.y + spaceBetweenSubsections;

                // When the left label spans several lines, the right text is moved down to line up
                // with its last line. For example, a 3-line label 90 px tall gives 90/3*2 = 60, so
                // the right text drops by 60 px and yPos grows by 60 more.
                if(leftLines > 1)
                {
                    float size = leftText.rectTransform.sizeDelta.y / ((float)leftLines) * ((float)(leftLines - 1));

                    rightText.rectTransform.anchoredPosition -= new Vector2(0f, size);

                    yPos += size;
                }
            }
            else
            {
                // Rows with no names are single centered headings and advance by their own height.
                yPos += leftText.rectTransform.sizeDelta.y + spaceBetweenSubsections;
            }
        }
    }

    /// <summary>
    /// A row whose `peopleName` is blank or whitespace becomes one centered text. Otherwise it
    /// becomes a left label and a right name list, both starting at the current yPos.
    /// </summary>
    private void BuildSubsection(string subsectionName, string peopleName, out Text leftText, out Text rightText, out int leftLines, out int rightLines)
    {
        if(peopleName.Trim() != string.Empty)
        {
            leftText = ConfigureText(GetText(), subsectionName, TextAlignment.Left, yPos);                
            rightText = ConfigureText(GetText(), peopleName, TextAlignment.Right, yPos);

            leftLines = GetLines(subsectionName);
            rightLines = GetLines(peopleName);
        }
        else
        {
            leftText = ConfigureText(GetText(), subsectionName, TextAlignment.Center, yPos);
            rightText = null;

            leftLines = GetLines(subsectionName);
            rightLines = 0;
        }
    }

    /// <summary>
    /// Creates a pooled text under the content. The `ContentSizeFitter` sizes it to its preferred
    /// width and height, which is what `BuildSection` reads. The radial gradient starts white, and
    /// `ConfigureText` sets its colors.
    /// </summary>
    private Text CreateText()
    {
        GameObject go = new GameObject("CreditsText", typeof(RectTransform));
        go.transform.SetParent(Content.transform);
        go.transform.localScale = Vector3.one;

        Text txt = go.AddComponent<Text>();
        txt.text = string.Empty;
        txt.fontStyle = FontStyle.Normal;
        txt.lineSpacing = lineSpacing;
        txt.supportRichText = false;
        txt.alignByGeometry = false;
        txt.horizontalOverflow = HorizontalWrapMode.Wrap;
        txt.verticalOverflow = VerticalWrapMode.Truncate;
        txt.resizeTextForBestFit = false;
        txt.color = Color.white;
        txt.material = null;
        txt.raycastTarget = false;

        ContentSizeFitter contentSizeFitter = go.AddComponent<ContentSizeFitter>();
        contentSizeFitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
        contentSizeFitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;

        MAUUIGradient gradient = go.AddComponent<MAUUIGradient>();
        gradient.GradientType = MAUUIGradient.Type.Radial;
        gradient.m_keepAlpha = true;
        gradient.Offset = 0.39f;
        gradient.StartColor = Color.white;
        gradient.EndColor = Color.white;

        return txt;
    }

    /// <summary>
    /// Positions a text relative to the content's top-center anchor. The `yPos` parameter hides the
    /// field of the same name.
    /// </summary>
    private Text ConfigureText(Text text, string str, TextAlignment alignment, float yPos)
    {
        text.text = str;
        text.font = WindowManager.GetLanguageFont(MAUWorld.Instance.LanguageManager.CurrentLanguageEnum);

        text.rectTransform.anchorMin = new Vector2(0.5f, 1f);
        text.rectTransform.anchorMax = new Vector2(0.5f, 1f);

        switch(alignment)
        {
            // The left column is right-aligned, with a top-right pivot placed `pixelsToCenter`
            // left of center, so it ends at the center gap.
            case TextAlignment.Left:

                text.alignment = TextAnchor.MiddleRight;
                text.fontSize = leftFontSize;

                text.rectTransform.pivot = new Vector2(1f, 1f);
                text.rectTransform.anchoredPosition = new Vector2(-pixelsToCenter, -(yPos + leftTextYOffset));

                // Zero-duration tweens set the gradient colors immediately.
                TweenStartColorUIGradient.Begin(text.gameObject, 0f, startColor);
                TweenEndColorUIGradient.Begin(text.gameObject, 0f, endColor);

                break;

            case TextAlignment.Center:

                text.alignment = TextAnchor.MiddleCenter;
                text.fontSize = centerFontSize;

                text.rectTransform.pivot = new Vector2(0.5f, 1f);
                text.rectTransform.anchoredPosition = new Vector2(0f, -yPos);

                TweenStartColorUIGradient.Begin(text.gameObject, 0f, startColor);
                TweenEndColorUIGradient.Begin(text.gameObject, 0f, endColor);
                
                break;

            // The right column is left-aligned, with a top-left pivot on the center line.
            case TextAlignment.Right:

                text.alignment = TextAnchor.MiddleLeft;
                text.fontSize = rightFontSize;

                text.rectTransform.pivot = new Vector2(0f, 1f);
                text.rectTransform.anchoredPosition = new Vector2(0f, -yPos);

                TweenStartColorUIGradient.Begin(text.gameObject, 0f, Color.white);
                TweenEndColorUIGradient.Begin(text.gameObject, 0f, Color.white);

                break;
        }

        return text;
    }

    /// <summary>
    /// Top-center anchor and pivot mean an anchored position of (0, -yPos) puts the image's top
    /// edge at yPos, centered horizontally.
    /// </summary>
    private Image CreateImage()
    {
        GameObject go = new GameObject("CreditsImage", typeof(RectTransform));
        go.transform.SetParent(Content.transform);
        go.transform.localScale = Vector3.one;

        Image img = go.AddComponent<Image>();
        img.color = Color.white;
        img.material = null;
        img.raycastTarget = false;
        img.type = Image.Type.Simple;
        img.preserveAspect = true;

        img.rectTransform.anchorMin = new Vector2(0.5f, 1f);
        img.rectTransform.anchorMax = new Vector2(0.5f, 1f);
        img.rectTransform.pivot = new Vector2(0.5f, 1f);

        return img;
    }

    private void AddGap(float pixels)
    {
        yPos += pixels;
    }

    private void AddGaps(int gaps)
    {        
        yPos += spaceBetweenSubsections * gaps;
    }

    /// <summary>
    /// Runs the whole sequence. Outside end credits it starts looping music and a full-screen
    /// video, darkens the veil, shows the borders and pauses the video so credits scroll over it.
    /// For end credits it plays different music and fades straight in. Both branches then build and
    /// scroll the credits.
    /// </summary>
    private IEnumerator CreditsCoroutine()
    {
        showingCredits = false;
        paused = false;
        completed = false;        
        showingGamepadButtons = false;
        showingGamepadButtonsNextFrame = false;

        // Input stays locked through the intro and the layout build.
        MAUSL.LockInputAndHideCursor();

        if(!WindowManager.IsShowingEndCredits)
        {
            creditsMusic = MAUSL.PlaySoundOnce(MAUSoundType.Music, "Hans", false, 0f);
            creditsMusic.AudioSource.loop = true;

            MAUWorld.Instance.Veil.FadeOut(1f, 0f);

            yield return new WaitForSeconds(1.1f);

            video = MAUSL.ShowVideoFullScreen("VX_Hans",
                new MAUViewportVideo.OnVideoEnds(OnCreditsVideoEnds));

            if(video != null && video.videoPlayer != null && video.videoPlayer.m_FXChannel != null)
                video.videoPlayer.m_FXChannel.Play();

            video.AllowSkip = false;

            yield return new WaitForSeconds(2.5f);

            TweenAlphaUI.Begin(veil.gameObject, 0.5f, 0.8f);
            FadeBorders(1f, 0.5f);

            yield return new WaitForSeconds(0.5f);
            // The frozen video stays behind the credits until it is resumed after scrolling.
            video.Pause();
        }
        else
        {
            MAUWorld.Instance.Veil.FadeOut(0.3f, 0f);

            creditsMusic = MAUSL.PlaySoundOnce(MAUSoundType.Music, "Amsterdam", false, 0f);
            creditsMusic.AudioSource.loop = true;

            FadeBorders(1f, 0.5f);
        }

        yield return StartCoroutine(BuildCredits());

        // The cursor is forced hidden for scrolling; `Pause` shows it while paused.
        MAUWorld.Instance.UIController.Cursor.ForceState(MAUCursor.CursorState.Hidden);
        MAUSL.UnlockInputAndShowCursor();

        showingCredits = true;
        raycastTarget.SetActive(true);

        float elapsedTime = 0f;

        Vector2 init = new Vector2(0f, 1f);
        Vector2 end = Vector2.zero;
            
        // Paused frames skip the `elapsedTime` increment, so the scroll holds its place. Lerping y
        // from 1 to 0 moves top to bottom; for example, with time = 120, after 60 seconds the
        // position is 0.5.
        while(elapsedTime <= time)
        {
            if(paused)
            {
                yield return null;
                continue;
            }

            scroll.normalizedPosition = Vector2.Lerp(init, end, elapsedTime / time);

            yield return null;

            elapsedTime += Time.deltaTime;
        }

        // After scrolling, pausing is disabled, hints are hidden, and the borders and veil fade
        // out over 0.5 seconds.
        raycastTarget.SetActive(false);

        MAUFloatingTextManager.Instance.HideAll(0.05f);

        FadeBorders(0f, 0.5f);
        TweenAlphaUI.Begin(veil.gameObject, 0.5f, 0f);

        yield return new WaitForSeconds(0.5f);

        showingCredits = false;
        
        MAUSL.LockInputAndHideCursor();

        if(!WindowManager.IsShowingEndCredits)
        {
            // Resuming lets the intro video finish, which triggers `OnCreditsVideoEnds`.
            video.Resume();
        }
        else
        {
            creditsMusic.FadeOut(1f);

            // End credits finish with a second video sharing the same end callback.
            video = MAUSL.ShowVideoFullScreen("VN_Epilogue",
                new MAUViewportVideo.OnVideoEnds(OnCreditsVideoEnds));

            video.AllowSkip = false;
        }
    }

    /// <summary>
    /// The only place `completed` becomes true. Outside end credits it fades the music and opens
    /// the main menu; for end credits it goes to kick start.
    /// </summary>
    private void OnCreditsVideoEnds()
    {
        MAUSL.UnlockInputAndShowCursor();

        video = null;
        creditsCoroutine = null;

        completed = true;

        if(!WindowManager.IsShowingEndCredits)
        {
            creditsMusic.FadeOut(0.5f);
            MAUWorld.Instance.UIController.MenuWindowManager.Show(MAUMenuWindowManager.Window.Main);
        }
        else
        {
            MAUWorld.Instance.GoToKickStart();
        }
    }

    /// <summary>
    /// Tweens every border fade to `alpha` over `aniTime` seconds; zero duration applies it at
    /// once.
    /// </summary>
    public void FadeBorders(float alpha, float aniTime = 0.5f)
    {
        for(int i = 0; i < borderFades.Length; ++i)
        {
            TweenAlphaUI.Begin(borderFades[i].gameObject, aniTime, alpha);
        }
    }

    /// <summary>
    /// Toggles pause during the scrolling phase. Pausing shows the pause graphic at 0.64 scale,
    /// which grows to full size while fading out over 2 seconds. It also shows the close button
    /// (and the back button outside end credits), pauses the music and shows the cursor. Resuming
    /// reverses these steps.
    /// </summary>
    private void Pause()
    {
        if(!showingCredits)
            return;

        paused = !paused;

        MAUWorld world = MAUWorld.Instance;

        Image pauseSprite = world.UIController.m_pauseGraph;

        if(!paused)
        {
            TweenAlphaUI.Begin(pauseSprite.gameObject, 0.2f, 0f);

            WindowManager.HideButtonClose(true);
            WindowManager.HideButtonBack(true);

            if(creditsMusic != null)
                creditsMusic.Resume();

            world.UIController.Cursor.ForceState(MAUCursor.CursorState.Hidden);
        }
        else
        {                
            pauseSprite.color = Color.white;
            pauseSprite.rectTransform.localScale = Vector3.one * 0.64f;

            TweenAlphaUI.Begin(pauseSprite.gameObject, 2f, 0f);
            TweenScale.Begin(pauseSprite.gameObject, 2f, Vector3.one);

            WindowManager.ShowButtonClose(true);

            if(!WindowManager.IsShowingEndCredits)
                WindowManager.ShowButtonBack(true);

            if(creditsMusic != null)
                creditsMusic.Pause();

            world.UIController.Cursor.ForceState(MAUCursor.CursorState.Visible);
        }

        // In gamepad mode the hint labels are refreshed for the new state, and the cursor stays
        // hidden even when paused.
        if(MAUWorld.Instance.InputMode == MAUInputMode.GamePad)
        {
            ShowGamepadControls();
            world.UIController.Cursor.ForceState(MAUCursor.CursorState.Hidden);
        }
    }

    /// <summary>
    /// Acts only in gamepad mode during scrolling. Any key refills the countdown and reveals the
    /// hints if they are hidden. The countdown runs only while unpaused, so the hints stay up
    /// during a pause.
    /// </summary>
    private void Update()
    {
        if(MAUWorld.Instance.InputMode != MAUInputMode.GamePad)
            return;

        if(!showingCredits)
            return;

        if(showingGamepadButtonsNextFrame)
        {
            showingGamepadButtonsNextFrame = false;
            showingGamepadButtons = true;
        }

        if(Input.anyKeyDown)
        {
            hideGamepadButtonsElapsedTime = hideGamepadButtonsTime;

            if(!showingGamepadButtons && !showingGamepadButtonsNextFrame)
                ShowGamepadControls(true);
        }

        if(showingGamepadButtons && !paused)
        {
            hideGamepadButtonsElapsedTime -= Time.deltaTime;

            if(hideGamepadButtonsElapsedTime < 0f)
                HideGamepadControls(true);
        }
    }

    /// <summary>
    /// The end callback is detached before stopping, so a stopped video does not run the
    /// end-of-credits navigation.
    /// </summary>
    public void StopVideo()
    {
        if(video != null)
        {
            video.onVideoEnds = null;
            video.Stop();
            video = null;
        }
    }

    /// <summary>
    /// Fades the full veil to opaque and yields until the tween disables itself.
    /// </summary>
    public IEnumerator VeilFadeAll(float aniTime = 1f)
    {
        TweenAlphaUI tween = TweenAlphaUI.Begin(fullVeil.gameObject, aniTime, 1f) as TweenAlphaUI;

        while(tween.enabled)
        {
            yield return null;
        }
    }


    /// <summary>
    /// Reuses an inactive text if one is available. New texts are added to `existingTexts` so
    /// `ReturnAllTexts` can reach them.
    /// </summary>
    private Text GetText()
    {
        Text text;

        if(availableTexts.Count > 0)
        {
            text = availableTexts.Pop();
        }
        else
        {
            text = CreateText();
            existingTexts.Add(text);
        }

        text.gameObject.SetActive(true);

        return text;
    }

    private void ReturnText(Text text)
    {
        // The `Contains` check keeps the same object from being pushed twice.
        if(!availableTexts.Contains(text))
        {
            availableTexts.Push(text);
        }

        text.gameObject.SetActive(false);
    }

    /// <summary>
    /// Clears the stack first and then pushes every created text, so all of them end up inactive
    /// and available regardless of their previous state.
    /// </summary>
    private void ReturnAllTexts()
    {
        availableTexts.Clear();

        foreach(Text text in existingTexts)
        {
            ReturnText(text);
        }
    }

    /// <summary>
    /// Fades every text's gradient colors to clear, yielding after each tenth text to spread the
    /// work across frames. It then waits on the last text's tweens, since all tweens share
    /// `aniTime`. With no texts, both tweeners stay null and it returns at once.
    /// </summary>
    public IEnumerator FadeAllTexts(float aniTime = 1f)
    {
        Tweener t1 = null;
        Tweener t2 = null;

        int current = 0;
        int yieldEachElements = 10;

        foreach(Text text in existingTexts)
        {
            t1 = TweenStartColorUIGradient.Begin(text.gameObject, aniTime, Color.clear);
            t2 = TweenEndColorUIGradient.Begin(text.gameObject, aniTime, Color.clear);

            ++current;

            if(current % yieldEachElements == 0)
            {
                yield return null;
            }
        }

        while((t1 != null && t1.enabled) ||
            (t2 != null && t2.enabled))
        {
            yield return null;
        }
    }
    

    /// <summary>
    /// Loads the logo sprite from Resources on each call. `SetNativeSize` sizes the image to the
    /// sprite, and `BuildCredits` and `BuildSection` read that height to advance yPos.
    /// </summary>
    private Image GetImage(string logoName)
    {
        Image img;

        if(availableImages.Count > 0)
        {
            img = availableImages.Pop();
        }
        else
        {
            img = CreateImage();
            existingImages.Add(img);
        }

        img.sprite = Resources.Load<Sprite>("UI/CreditsLogos/" + logoName);

        img.gameObject.SetActive(true);

        img.color = Color.white;
        img.SetNativeSize();

        return img;        
    }

    private void ReturnImage(Image image)
    {
        if(!availableImages.Contains(image))
        {
            availableImages.Push(image);
        }

        image.gameObject.SetActive(false);
    }

    private void ReturnAllImages()
    {
        availableImages.Clear();

        foreach(Image img in existingImages)
        {
            ReturnImage(img);
        }
    }

    /// <summary>
    /// Starts one fade per frame and does not wait for the fades to finish.
    /// </summary>
    public IEnumerator FadeAllImages(float aniTime = 1f)
    {
        foreach(Image img in existingImages)
        {
            TweenAlphaUI.Begin(img.gameObject, aniTime, 0f);

            yield return null;
        }
    }

    /// <summary>
    /// Counts explicit newlines plus one: "" gives 1 and "A\nB" gives 2. Lines created by wrapping
    /// are not counted.
    /// </summary>
    private int GetLines(string str)
    {
        int lines = 1;

        for(int i = 0; i < str.Length; ++i)
        {
            if(str[i] == '\n')
                ++lines;
        }

        return lines;
    }
}
