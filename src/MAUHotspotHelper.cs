/*
 * A helper marker that shows through its animator's Visible flag. OnEndAnim counts finished runs
 * and asks m_manager to remove this helper once the count reaches the manager's m_helperAnimTimes,
 * so m_manager must be set before then.
 */
using UnityEngine;
using UnityEngine.UI;

public class MAUHotspotHelper : MonoBehaviour
{
  [HideInInspector]
  public MAUHotspotHelperManager m_manager;
  public int m_animTimes;

  public Sprite activeSprite;

  Animator anim;
  Image image;

  public RectTransform rect;

  public Vector2 offset;

  void Awake()
  {
    anim = GetComponent<Animator>();
    image = GetComponent<Image>();
    rect = GetComponent<RectTransform>();
    rect.SetDefaultScale();
  }

  // Use this for initialization
  void Start()
  {
    image.sprite = activeSprite;
  }

  public void Show()
  {
    anim.SetBool("Visible", true);
  }

  /// <summary>
  /// Same placement as the gamepad marker but without the HalfExtraBottomSpace lift. Anchors
  /// default to (0,0).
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
    rect.anchoredPosition = position + offset; 
  }

  public void OnEndAnim()
  {
    m_animTimes ++;
    if (m_animTimes >= m_manager.m_helperAnimTimes)
    {
      m_manager.RemoveHelper(this);
    }
  }
}
