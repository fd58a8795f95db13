/*
 * Shows a text in which button tags such as <ButtonAccept> are replaced by inline controller or
 * mouse icons, fading text, shadow and icons in and out. Three Text components share one string:
 * refText, on this object, keeps an unstyled copy used only to measure where each icon goes, while
 * text and shadow show the same string with each placeholder made transparent. ShowText applies
 * the language font and size, then a coroutine sets the text, waits one frame, fades in, and
 * places pooled icon Images at the measured placeholder positions. HideText cancels a pending show
 * and fades everything out, returning the icons to the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class MAUUITextWithButtons : MonoBehaviour
{
  private RectTransform rect;
  /// <summary>
  /// Measuring copy; its font, size, spacing and alignment are kept equal to the visible texts so
  /// that positions measured on it match what is drawn.
  /// </summary>
  private Text refText;
  private Text text;
  private Text shadow;
  private Coroutine showCoroutine;
  private bool showing;
  [HideInInspector]
  public bool isHeader;
  /// <summary>
  /// Third child of this object, and the parent of every icon Image created by GetIcon.
  /// </summary>
  private Transform buttonIcons;
  /// <summary>
  /// Colour of the last ShowText call; DrawIcons fades icons to its alpha.
  /// </summary>
  private Color showColor = Color.white;
  /// <summary>
  /// existingIcons holds every icon ever created, while availableIcons is the pool that GetIcon
  /// takes from and HideIcons refills.
  /// </summary>
  private List<Image> existingIcons = new List<Image>();
  private Stack<Image> availableIcons = new Stack<Image>();
  /// <summary>
  /// One entry per placeholder found by the last SetText, ordered by tag and then by position.
  /// </summary>
  private List<MAUUITextWithButtons.IconInfo> iconsToDraw = new List<MAUUITextWithButtons.IconInfo>();
  private TextAlignment m_currentAlignment;
  /// <summary>
  /// Duration of the last show or hide; when it is zero, icon alpha changes are written at once.
  /// </summary>
  private float animationTime;
  private int fontSize = 40;
  private int iconSize = 48;
  /// <summary>
  /// Fraction of fontSize by which icons sit below the text origin; DrawIcons refreshes it from the
  /// language settings.
  /// </summary>
  private float iconsYPos = 0.25f;
  /// <summary>
  /// Replaces the tag's character, leaving "&lt; &gt;" in the text as the icon's slot.
  /// </summary>
  private char defaultChar = ' ';

  public bool IsShowing => this.showing;

  public float alpha => ((Graphic) this.text).color.a;

  public Color color => ((Graphic) this.text).color;

  public Text UIText => this.text;

  public string Text => this.text.text;

  public TextAlignment Alignment
  {
    set => this.SetTextAlignment(value);
  }

  public Font Font
  {
    set
    {
      this.refText.font = value;
      this.text.font = value;
      this.shadow.font = value;
    }
  }

  public int FontSize
  {
    set
    {
      this.fontSize = value;
      this.refText.fontSize = value;
      this.text.fontSize = value;
      this.shadow.fontSize = value;
    }
  }

  public float LineSpacing
  {
    set
    {
      this.refText.lineSpacing = value;
      this.text.lineSpacing = value;
      this.shadow.lineSpacing = value;
    }
  }

  private void Awake()
  {
    this.rect = this.GetComponent<RectTransform>();
    this.refText = this.GetComponent<Text>();
    // Child order is relied on: child 0 is the shadow, child 1 the visible text and child 2 the
    // icon container.
    this.shadow = this.transform.GetChild(0).GetComponent<Text>();
    this.text = this.transform.GetChild(1).GetComponent<Text>();
    this.buttonIcons = this.transform.GetChild(2);
    this.refText.fontSize = this.fontSize;
    this.text.fontSize = this.fontSize;
    this.shadow.fontSize = this.fontSize;
    // Any text already on refText goes through the same tag processing; the object then starts
    // centred and instantly hidden.
    this.SetText(this.refText.text);
    this.SetTextAlignment(TextAlignment.Center);
    this.Hide(0.0f);
  }

  /// <summary>
  /// Example: "Press &lt;ButtonAccept&gt; now" becomes "Press  &lt;0&gt;  now". FindPositions then
  /// records index 8 for the '0' and turns the string into "Press  &lt; &gt;  now", which refText
  /// keeps as it is.
  /// </summary>
  private void SetText(string text)
  {
    this.ButtonsToNumbers(ref text);
    this.FindPositions(ref text);
    this.refText.text = text;
    string str1 = "<" + (object) this.defaultChar + ">";
    // In text and shadow, each "< >" is wrapped in a fully transparent colour tag, so the slot
    // keeps its width but is not drawn; a literal "< >" in the input is wrapped too.
    string str2 = text.Replace(str1, "<color=#00000000>" + str1 + "</color>");
    this.text.text = str2;
    this.shadow.text = str2;
  }

  /// <summary>
  /// Places one pooled icon per recorded placeholder and skips tags that have no texture for the
  /// current input mode.
  /// </summary>
  private void DrawIcons()
  {
    this.iconsYPos = MAUWorld.Instance.UIController.GetLanguageFontTextIconsYPos();
    foreach (MAUUITextWithButtons.IconInfo iconInfo in this.iconsToDraw)
    {
      // x comes from measuring refText up to the placeholder's index under the current alignment.
      float x = MAUGUIUtils.GetTextWidth(this.refText, this.m_currentAlignment, iconInfo.charPosition);
      Texture2D texture = this.GetButtonTexture(iconInfo.tag);
      if (texture == null)
        continue;
      Image icon = this.GetIcon(texture);
      // Example: fontSize 40 and iconsYPos 0.25 put the icon at y = -10.
      icon.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, -(this.fontSize * this.iconsYPos));
      // With zero animationTime, the alpha is written directly before the tween starts.
      if ((double) this.animationTime == 0.0)
        ((Graphic) icon).color = new Color(((Graphic) icon).color.r, ((Graphic) icon).color.g, ((Graphic) icon).color.b, this.showColor.a);
      TweenAlphaUI.Begin(icon.gameObject, this.animationTime, this.showColor.a);
    }
  }

  /// <summary>
  /// Each edit swaps one character for another, so indices recorded for earlier tags stay valid
  /// while later tags are scanned. A tag is scanned only if its "&lt;c&gt;" form occurs in the
  /// text.
  /// </summary>
  private void FindPositions(ref string text)
  {
    this.iconsToDraw.Clear();
    StringBuilder str = new StringBuilder(text);
    foreach (MAUUITextWithButtons.ButtonTags enumValue in Enum.GetValues(typeof (MAUUITextWithButtons.ButtonTags)))
    {
      if (text.Contains("<" + (object) this.ButtonTagToChar(enumValue) + ">"))
        this.FindPositionsOfType(ref str, enumValue);
    }
    text = str.ToString();
  }

  private void FindPositionsOfType(ref StringBuilder str, MAUUITextWithButtons.ButtonTags tag)
  {
    char ch1 = this.ButtonTagToChar(tag);
    for (int index = 0; index < str.Length; ++index)
    {
      char ch2 = str[index];
      // A tag character counts only with '<' directly before it and '>' directly after it, so the
      // first and last positions never match; a "<0>" typed literally counts as well.
      if (ch2 == ch1 && index > 0 && index < str.Length - 1 && str[index - 1] == '<' && str[index + 1] == '>')
      {
        this.iconsToDraw.Add(new MAUUITextWithButtons.IconInfo(tag, index));
        str[index] = this.defaultChar;
      }
    }
  }

  /// <summary>
  /// m_currentAlignment is kept for measuring, and all three Texts get the matching middle anchor.
  /// </summary>
  private void SetTextAlignment(TextAlignment alignment)
  {
    this.m_currentAlignment = alignment;
    switch (alignment)
    {
      case TextAlignment.Left:
        this.text.alignment = TextAnchor.MiddleLeft;
        this.shadow.alignment = TextAnchor.MiddleLeft;
        this.refText.alignment = TextAnchor.MiddleLeft;
        break;
      case TextAlignment.Center:
        this.text.alignment = TextAnchor.MiddleCenter;
        this.shadow.alignment = TextAnchor.MiddleCenter;
        this.refText.alignment = TextAnchor.MiddleCenter;
        break;
      case TextAlignment.Right:
        this.text.alignment = TextAnchor.MiddleRight;
        this.shadow.alignment = TextAnchor.MiddleRight;
        this.refText.alignment = TextAnchor.MiddleRight;
        break;
    }
  }

  /// <summary>
  /// Fades the text to fully clear and the shadow to transparent black over delay seconds.
  /// </summary>
  protected virtual void Hide(float delay)
  {
    TweenColorUIText.Begin(this.text.gameObject, delay, Color.clear);
    TweenColorUIText.Begin(this.shadow.gameObject, delay, new Color(0.0f, 0.0f, 0.0f, 0.0f));
    this.showing = false;
  }

  /// <summary>
  /// Starts the text at the target colour with zero alpha so that it fades in; the shadow goes to
  /// black at the target alpha.
  /// </summary>
  protected virtual void Show(float delay, Color color)
  {
    ((Graphic) this.text).color = color * new Vector4(1f, 1f, 1f, 0.0f);
    TweenColorUIText.Begin(this.text.gameObject, delay, color);
    TweenColorUIText.Begin(this.shadow.gameObject, delay, new Color(0.0f, 0.0f, 0.0f, color.a));
    this.showing = true;
  }

  /// <summary>
  /// The overloads differ only in colour: white, white with the given alpha, or any colour.
  /// </summary>
  public void ShowText(
    string text,
    TextAlignment alignment = TextAlignment.Center,
    float aniTime = 0.05f,
    MAUUITextWithButtons.OnSetTextPosition setTextPositionFunc = null,
    int? fontSize = null,
    float? lineSpacing = null)
  {
    this._ShowText(text, Color.white, alignment, aniTime, setTextPositionFunc, fontSize, lineSpacing);
  }

  public void ShowText(
    string text,
    float alpha,
    TextAlignment alignment = TextAlignment.Center,
    float aniTime = 0.05f,
    MAUUITextWithButtons.OnSetTextPosition setTextPositionFunc = null,
    int? fontSize = null,
    float? lineSpacing = null)
  {
    this._ShowText(text, new Color(1f, 1f, 1f, alpha), alignment, aniTime, setTextPositionFunc, fontSize, lineSpacing);
  }

  public void ShowText(
    string text,
    Color color,
    TextAlignment alignment = TextAlignment.Center,
    float aniTime = 0.05f,
    MAUUITextWithButtons.OnSetTextPosition setTextPositionFunc = null,
    int? fontSize = null,
    float? lineSpacing = null)
  {
    this._ShowText(text, color, alignment, aniTime, setTextPositionFunc, fontSize, lineSpacing);
  }

  /// <summary>
  /// Font size uses the language's big size when isHeader is set and the small size otherwise,
  /// unless fontSize is given; line spacing defaults to 1.25.
  /// </summary>
  private void _ShowText(
    string text,
    Color color,
    TextAlignment alignment = TextAlignment.Center,
    float aniTime = 0.05f,
    MAUUITextWithButtons.OnSetTextPosition setTextPositionFunc = null,
    int? fontSize = null,
    float? lineSpacing = null)
  {
    this.Font = MAUWorld.Instance.UIController.GetLanguageFont();
    this.FontSize = !this.isHeader ? MAUWorld.Instance.UIController.GetLanguageFontSizeSmall() : MAUWorld.Instance.UIController.GetLanguageFontSizeBig();
    if (fontSize.HasValue)
      this.FontSize = fontSize.Value;
    this.LineSpacing = !lineSpacing.HasValue ? 1.25f : lineSpacing.Value;
    // With a positive aniTime, the old text is cleared instantly before the new one fades in; with
    // zero, it is replaced in place.
    if ((double) aniTime > 0.0)
      this.HideText(0.0f);
    this.animationTime = aniTime;
    // Stopping the previous show keeps an older text from appearing after this one.
    if (this.showCoroutine != null)
      this.StopCoroutine(this.showCoroutine);
    this.showColor = color;
    this.showCoroutine = this.StartCoroutine(this.ShowTextCoroutine(text, alignment, aniTime, this.showColor, setTextPositionFunc));
  }

  /// <summary>
  /// Sets the text and alignment, then waits one frame. Only after that wait do the position
  /// callback, the fade-in and the icon redraw run.
  /// </summary>
  private IEnumerator ShowTextCoroutine(
    string text,
    TextAlignment alignment,
    float aniTime,
    Color color,
    MAUUITextWithButtons.OnSetTextPosition setTextPositionFunc = null)
  {
    this.SetText(text);
    this.SetTextAlignment(alignment);
    yield return (object) null;
    if (setTextPositionFunc != null)
      setTextPositionFunc();
    this.Show(aniTime, color);
    // Returning every icon to the pool first lets DrawIcons reuse them instead of creating new
    // ones.
    this.HideIcons();
    this.DrawIcons();
    this.showCoroutine = (Coroutine) null;
  }

  /// <summary>
  /// Stopping a pending show here keeps it from fading the text back in after the hide.
  /// </summary>
  public void HideText(float aniTime = 0.05f)
  {
    this.animationTime = aniTime;
    if (this.showCoroutine != null)
    {
      this.StopCoroutine(this.showCoroutine);
      this.showCoroutine = (Coroutine) null;
    }
    this.Hide(aniTime);
    this.HideIcons();
  }

  /// <summary>
  /// Matches the tag written exactly as the enum name or in all capitals and replaces it with the
  /// tag's character in angle brackets, padded by one space on each side; other casings are left
  /// alone.
  /// </summary>
  private void ButtonToNumber(ref string text, MAUUITextWithButtons.ButtonTags buttonTag)
  {
    string str1 = "<" + buttonTag.ToString() + ">";
    if (text.Contains(str1))
      text = text.Replace(str1, " <" + (object) this.ButtonTagToChar(buttonTag) + "> ");
    string str2 = str1.ToUpper();
    if (!text.Contains(str2))
      return;
    text = text.Replace(str2, " <" + (object) this.ButtonTagToChar(buttonTag) + "> ");
  }

  private void ButtonsToNumbers(ref string text)
  {
    foreach (MAUUITextWithButtons.ButtonTags buttonTag in Enum.GetValues(typeof (MAUUITextWithButtons.ButtonTags)))
      this.ButtonToNumber(ref text, buttonTag);
  }

  /// <summary>
  /// Picks a texture by input mode. Gamepad types None and Xbox share the XBO set and PS4 has its
  /// own, while mouse mode knows only the two click tags and the two interface tags. Any other mode
  /// or tag gives null, which DrawIcons skips.
  /// </summary>
  private Texture2D GetButtonTexture(MAUUITextWithButtons.ButtonTags buttonTag)
  {
    Texture2D buttonTexture = (Texture2D) null;
    switch (MAUWorld.Instance.InputMode)
    {
      case MAUInputMode.GamePad:
        switch (MAUGamePad.currentGamepadType)
        {
          case MAUGamePad.MAUGamePadType.None:
          case MAUGamePad.MAUGamePadType.Xbox:
            switch (buttonTag)
            {
              case MAUUITextWithButtons.ButtonTags.ButtonAccept:
                buttonTexture = Resources.Load<Texture2D>("UI/Buttons/XBO_A");
                break;
              case MAUUITextWithButtons.ButtonTags.ButtonCancel:
                buttonTexture = Resources.Load<Texture2D>("UI/Buttons/XBO_B");
                break;
              case MAUUITextWithButtons.ButtonTags.ButtonCharacterViewport:
                buttonTexture = Resources.Load<Texture2D>("UI/Buttons/XBO_Y");
                break;
              case MAUUITextWithButtons.ButtonTags.ButtonChangeCharacter:
                buttonTexture = Resources.Load<Texture2D>("UI/Buttons/XBO_X");
                break;
              case MAUUITextWithButtons.ButtonTags.ButtonL1:
                buttonTexture = Resources.Load<Texture2D>("UI/Buttons/XBO_L1");
                break;
              case MAUUITextWithButtons.ButtonTags.ButtonR1:
                buttonTexture = Resources.Load<Texture2D>("UI/Buttons/XBO_R1");
                break;
              case MAUUITextWithButtons.ButtonTags.ButtonLPad:
                buttonTexture = Resources.Load<Texture2D>("UI/Buttons/XBO_LPAD");
                break;
              case MAUUITextWithButtons.ButtonTags.ButtonRPad:
                buttonTexture = Resources.Load<Texture2D>("UI/Buttons/XBO_RPAD");
                break;
              case MAUUITextWithButtons.ButtonTags.ButtonL2:
                buttonTexture = Resources.Load<Texture2D>("UI/Buttons/XBO_L2");
                break;
              case MAUUITextWithButtons.ButtonTags.ButtonR2:
                buttonTexture = Resources.Load<Texture2D>("UI/Buttons/XBO_R2");
                break;
              case MAUUITextWithButtons.ButtonTags.ButtonDPad:
                buttonTexture = Resources.Load<Texture2D>("UI/Buttons/XBO_DPAD");
                break;
            }
            break;
          case MAUGamePad.MAUGamePadType.PS4:
            switch (buttonTag)
            {
              case MAUUITextWithButtons.ButtonTags.ButtonAccept:
                buttonTexture = Resources.Load<Texture2D>("UI/Buttons/PS4_X");
                break;
              case MAUUITextWithButtons.ButtonTags.ButtonCancel:
                buttonTexture = Resources.Load<Texture2D>("UI/Buttons/PS4_CIRCLE");
                break;
              case MAUUITextWithButtons.ButtonTags.ButtonCharacterViewport:
                buttonTexture = Resources.Load<Texture2D>("UI/Buttons/PS4_TRIANGLE");
                break;
              case MAUUITextWithButtons.ButtonTags.ButtonChangeCharacter:
                buttonTexture = Resources.Load<Texture2D>("UI/Buttons/PS4_SQUARE");
                break;
              case MAUUITextWithButtons.ButtonTags.ButtonL1:
                buttonTexture = Resources.Load<Texture2D>("UI/Buttons/PS4_L1");
                break;
              case MAUUITextWithButtons.ButtonTags.ButtonR1:
                buttonTexture = Resources.Load<Texture2D>("UI/Buttons/PS4_R1");
                break;
              case MAUUITextWithButtons.ButtonTags.ButtonLPad:
                buttonTexture = Resources.Load<Texture2D>("UI/Buttons/PS4_LPAD");
                break;
              case MAUUITextWithButtons.ButtonTags.ButtonRPad:
                buttonTexture = Resources.Load<Texture2D>("UI/Buttons/PS4_RPAD");
                break;
              case MAUUITextWithButtons.ButtonTags.ButtonL2:
                buttonTexture = Resources.Load<Texture2D>("UI/Buttons/PS4_L2");
                break;
              case MAUUITextWithButtons.ButtonTags.ButtonR2:
                buttonTexture = Resources.Load<Texture2D>("UI/Buttons/PS4_R2");
                break;
              case MAUUITextWithButtons.ButtonTags.ButtonDPad:
                buttonTexture = Resources.Load<Texture2D>("UI/Buttons/PS4_DPAD");
                break;
            }
            break;
        }
        break;
      case MAUInputMode.Mouse:
        switch (buttonTag)
        {
          case MAUUITextWithButtons.ButtonTags.IconSearch:
            buttonTexture = Resources.Load<Texture2D>("UI/Interface/IconSearch");
            break;
          case MAUUITextWithButtons.ButtonTags.IconTalk:
            buttonTexture = Resources.Load<Texture2D>("UI/Interface/IconTalk");
            break;
          case MAUUITextWithButtons.ButtonTags.LeftClick:
            buttonTexture = Resources.Load<Texture2D>("UI/Buttons/MOUSE_LClick");
            break;
          case MAUUITextWithButtons.ButtonTags.RightClick:
            buttonTexture = Resources.Load<Texture2D>("UI/Buttons/MOUSE_RClick");
            break;
        }
        break;
    }
    return buttonTexture;
  }

  /// <summary>
  /// Each tag maps to its own single character; undefined values give '?'.
  /// </summary>
  private char ButtonTagToChar(MAUUITextWithButtons.ButtonTags buttonTag)
  {
    switch (buttonTag)
    {
      case MAUUITextWithButtons.ButtonTags.ButtonAccept:
        return '0';
      case MAUUITextWithButtons.ButtonTags.ButtonCancel:
        return '1';
      case MAUUITextWithButtons.ButtonTags.ButtonCharacterViewport:
        return '2';
      case MAUUITextWithButtons.ButtonTags.ButtonChangeCharacter:
        return '3';
      case MAUUITextWithButtons.ButtonTags.ButtonL1:
        return '4';
      case MAUUITextWithButtons.ButtonTags.ButtonR1:
        return '5';
      case MAUUITextWithButtons.ButtonTags.ButtonLPad:
        return '6';
      case MAUUITextWithButtons.ButtonTags.ButtonRPad:
        return '7';
      case MAUUITextWithButtons.ButtonTags.ButtonL2:
        return '8';
      case MAUUITextWithButtons.ButtonTags.ButtonR2:
        return '9';
      case MAUUITextWithButtons.ButtonTags.ButtonDPad:
        return 'a';
      case MAUUITextWithButtons.ButtonTags.LeftClick:
        return 'b';
      case MAUUITextWithButtons.ButtonTags.IconSearch:
        return 'c';
      case MAUUITextWithButtons.ButtonTags.IconTalk:
        return 'd';
      case MAUUITextWithButtons.ButtonTags.RightClick:
        return 'e';
      default:
        return '?';
    }
  }

  /// <summary>
  /// Reuses a pooled Image when one is available; otherwise it creates a non-raycast Image under
  /// buttonIcons and records it in existingIcons. Either way the Image gets a new sprite from the
  /// texture, a square iconSize box and zero alpha, ready for DrawIcons to fade it in.
  /// </summary>
  private Image GetIcon(Texture2D texture)
  {
    Image icon;
    RectTransform component;
    if (this.availableIcons.Count > 0)
    {
      icon = this.availableIcons.Pop();
      component = icon.GetComponent<RectTransform>();
    }
    else
    {
      GameObject gameObject = new GameObject("ButtonIcon");
      icon = gameObject.AddComponent<Image>();
      icon.preserveAspect = true;
      ((Graphic) icon).raycastTarget = false;
      gameObject.transform.SetParent(this.buttonIcons);
      gameObject.transform.localScale = Vector3.one;
      component = gameObject.GetComponent<RectTransform>();
      component.anchoredPosition = new Vector2(0.0f, 0.0f);
      this.existingIcons.Add(icon);
    }
    icon.sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    component.sizeDelta = new Vector2(this.iconSize, this.iconSize);
    ((Graphic) icon).color = ((Graphic) icon).color * new Vector4(1f, 1f, 1f, 0.0f);
    return icon;
  }

  /// <summary>
  /// Rebuilds the pool from existingIcons, so each icon is in it once, and fades every icon to zero
  /// alpha over animationTime.
  /// </summary>
  public void HideIcons()
  {
    this.availableIcons.Clear();
    foreach (Image existingIcon in this.existingIcons)
    {
      if ((double) this.animationTime == 0.0)
        ((Graphic) existingIcon).color = ((Graphic) existingIcon).color * new Vector4(1f, 1f, 1f, 0.0f);
      TweenAlphaUI.Begin(existingIcon.gameObject, this.animationTime, 0.0f);
      this.availableIcons.Push(existingIcon);
    }
  }

  /// <summary>
  /// A tag paired with the index of its placeholder character in the processed string.
  /// </summary>
  private struct IconInfo
  {
    public MAUUITextWithButtons.ButtonTags tag;
    public int charPosition;

    public IconInfo(MAUUITextWithButtons.ButtonTags tag, int charPosition)
    {
      this.tag = tag;
      this.charPosition = charPosition;
    }
  }

  /// <summary>
  /// Values start at 1, and their order sets the order in which tags are converted and scanned.
  /// </summary>
  private enum ButtonTags
  {
    ButtonAccept = 1,
    ButtonCancel = 2,
    ButtonCharacterViewport = 3,
    ButtonChangeCharacter = 4,
    ButtonL1 = 5,
    ButtonR1 = 6,
    ButtonLPad = 7,
    ButtonRPad = 8,
    ButtonL2 = 9,
    ButtonR2 = 10,
    ButtonDPad = 11,
    LeftClick = 12,
    IconSearch = 13,
    IconTalk = 14,
    RightClick = 15,
  }

  /// <summary>
  /// Called by the show coroutine after its one-frame wait and before the fade-in.
  /// </summary>
  public delegate void OnSetTextPosition();
}
