/*
 * A single gamepad button marker on the UI. It listens for ActiveGamepadHotspotUI, showing the
 * active sprite at full scale when it is the broadcast marker and the inactive sprite at 0.64
 * scale otherwise. It also listens for InputModeChange and hides itself when input leaves gamepad
 * mode. Show drives the animator's Visible flag and fades any exit arrow. PlatformSet reloads the
 * sprites from Resources for the pad type.
 */
using UnityEngine;
using UnityEngine.UI;

public class MAUGamePadUIHotspot : MonoBehaviour
{
  public MAUGamePadUI gamePadUI; 

  public Sprite activeSprite;
  public Sprite inactiveSprite;

  Animator anim;
  Image image;
  public Image arrowImage;

  public string exitName;


  public bool Visible;

  public RectTransform rect;

  public bool isMiniA;

  public Vector2 offset;


  /// <summary>
  /// Listeners are removed in OnDestroy under the same isMiniA test. isMiniA must stay fixed in
  /// between for the ActiveGamepadHotspotUI registration to balance.
  /// </summary>
  void Awake()
  {
    anim = GetComponent<Animator>();
    image = GetComponent<Image>();
    rect = GetComponent<RectTransform>();
    rect.SetDefaultScale();

    if (!isMiniA)
    {
      MAUMessaging.AddListener(GameEvent.ActiveGamepadHotspotUI, OnActiveGamepadHotspotUI);
    }
    MAUMessaging.AddListener(GameEvent.InputModeChange, OnInputModeChange);
  }

  // Use this for initialization
  void Start()
  {
    image.sprite = activeSprite;
  }

  void OnDestroy()
  {
    if (!isMiniA)
    {
      MAUMessaging.RemoveListener(GameEvent.ActiveGamepadHotspotUI, OnActiveGamepadHotspotUI);
    }
    MAUMessaging.RemoveListener(GameEvent.InputModeChange, OnInputModeChange);
  }

  /// <summary>
  /// A call that does not change the state does nothing, so the arrow fade and the
  /// ShowSmallExitThumb message only go out on real transitions. Sprites are refreshed for the pad
  /// type before the marker appears.
  /// </summary>
  public void Show(bool show)
  {
    if (show != Visible)
    {

      if (show)
      {
        PlatformSet(MAUGamePad.currentGamepadType);
      }
      Visible = show;
      anim.SetBool("Visible", Visible);
      if (arrowImage != null)
      {
        TweenAlphaUI.Begin(arrowImage.gameObject, 0.2f, show ? 1 : 0);
        MAUMessaging.Send(GameEvent.ShowSmallExitThumb, new object[] {exitName, show});
      }
    }
  }

  public void Active(bool active)
  {
    image.sprite = active ? activeSprite : inactiveSprite;
    if (active)
    {
      TweenScale.Begin(gameObject, 0.2f, Vector3.one, null);
    }
    else
    {
      TweenScale.Begin(gameObject, 0.2f, Vector3.one * 0.64f, null);
    }
  }

  bool OnActiveGamepadHotspotUI(GameEvent gameEvent, object[] param)
  {
    MAUGamePadUIHotspot hotspot = (MAUGamePadUIHotspot)param[0];

    // A null marker in the message leaves this one as it is.
    if (hotspot != null)
    {
      Active(hotspot == this);
    }
    return false;
  }

  /// <summary>
  /// Missing anchors default to (0,0), the bottom-left corner. The offset and HalfExtraBottomSpace
  /// are added, so position (100,50), offset (0,10) and a lift of 20 give (100,80).
  /// </summary>
  public void SetPosition(Vector2 position, Vector2? size = null, Vector2? anchorMin = null, Vector2? anchorMax = null)
  {
    rect.SetDefaultScale();
    if (size != null)
    {
      rect.SetSize(size.Value);
    }
    if (anchorMin != null)
    {
      rect.anchorMin = anchorMin.Value;
    }
    else
    {
      rect.anchorMin = Vector2.zero;
    }
    if (anchorMax != null)
    {
      rect.anchorMax = anchorMax.Value;
    }
    else
    {
      rect.anchorMax = Vector2.zero;
    }	
    rect.anchoredPosition = position + offset  + new Vector2(0, MAUResolutionManager.HalfExtraBottomSpace); 
  }

  /// <summary>
  /// Leaves scale, size and anchors as SetPosition last set them.
  /// </summary>
  public void UpdatePosition(Vector2 position)
  {
    rect.anchoredPosition = position + offset + new Vector2(0, MAUResolutionManager.HalfExtraBottomSpace); 
  }

  bool OnInputModeChange(GameEvent gameEvent, object[] param)
  {
    // Only single-parameter messages are handled.
    if (param.Length == 1)
    {
      MAUInputMode inputMode = (MAUInputMode)param[0];
      if (inputMode == MAUInputMode.GamePad)
      { 
        PlatformSet(MAUGamePad.currentGamepadType);
      }
      else
      {
        if (Visible)
        {
          Show(false);
        }
      }
    }
    return false;
  }


  //######## Control tipo plataforma

  public string PLATFORM_UIBUTTONS_ROOT
  {
    get
    {
      // With the gamepad disabled there is no pad prefix, and any pad type other than Xbox gets
      // the PS4 prefix.
      string platformRoot = "UI/Buttons/";
      if (MAUGamePad.Instance.GamepadEnabled)
      {
        if (MAUGamePad.currentGamepadType == MAUGamePad.MAUGamePadType.Xbox)
        {
          platformRoot = platformRoot + "XBO_";
        }
        else
        {
          platformRoot = platformRoot + "PS4_";
        }
      }

      return platformRoot;
    }
  }

  public string PLATFORM_UIBUTTONS_COMMIT
  {
    get
    {
      string platformRoot = "A";
      if (MAUGamePad.Instance.GamepadEnabled)
      {
        if (MAUGamePad.currentGamepadType == MAUGamePad.MAUGamePadType.PS4)
        {
          platformRoot = "X";
        }
      }
      return PLATFORM_UIBUTTONS_ROOT + platformRoot;
    }
  }

  public string PLATFORM_UIBUTTONS_VIEWCHARACTER
  {
    get
    {
      string platformRoot = "Y";
      if (MAUGamePad.Instance.GamepadEnabled)
      {
        if (MAUGamePad.currentGamepadType == MAUGamePad.MAUGamePadType.PS4)
        {
          platformRoot = "TRIANGLE";
        }
      }
      return PLATFORM_UIBUTTONS_ROOT + platformRoot;
    }
  }

  public string PLATFORM_UIBUTTONS_CANCEL
  {
    get
    {
      string platformRoot = "B";
      if (MAUGamePad.Instance.GamepadEnabled)
      {
        if (MAUGamePad.currentGamepadType == MAUGamePad.MAUGamePadType.PS4)
        {
          platformRoot = "CIRCLE";
        }
      }
      return PLATFORM_UIBUTTONS_ROOT + platformRoot;
    }
  }

  /// <summary>
  /// Last pad type loaded. It starts at the enum default, so a first call with that type keeps the
  /// inspector sprites.
  /// </summary>
  MAUGamePad.MAUGamePadType m_gamepadType;
  public void PlatformSet(MAUGamePad.MAUGamePadType gamepadType)
  {
    if (gamepadType != m_gamepadType)
    {
      m_gamepadType = gamepadType;

      // Both sprites come from the commit button path, and the inactive one adds _DISABLED. A
      // failed load yields null through the as cast.
      activeSprite = Resources.Load(PLATFORM_UIBUTTONS_COMMIT, typeof(Sprite)) as Sprite;
      inactiveSprite = Resources.Load(PLATFORM_UIBUTTONS_COMMIT + "_DISABLED", typeof(Sprite)) as Sprite;
      image.sprite = activeSprite;
    }
  }

}
