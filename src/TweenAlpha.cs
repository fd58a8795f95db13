using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tweens the alpha of the object: the colour of its Renderer's material (3D objects such as the
/// inventory items' parts), or else its CanvasGroup, or else its UI Graphic.
/// </summary>
public class TweenAlpha : Tweener
{
    public float from = 1.0f;
    public float to = 1.0f;

    private bool m_Cached;
    private Material m_Material;
    private CanvasGroup m_CanvasGroup;
    private Graphic m_Graphic;

    /// <summary>
    /// Current alpha of the target; 1 when the object has none.
    /// </summary>
    public float value
    {
        get
        {
            Cache();
            if (m_Material != null)
            {
                return m_Material.color.a;
            }
            if (m_CanvasGroup != null)
            {
                return m_CanvasGroup.alpha;
            }
            if (m_Graphic != null)
            {
                return m_Graphic.color.a;
            }
            return 1.0f;
        }
        set
        {
            Cache();
            if (m_Material != null)
            {
                Color color = m_Material.color;
                color.a = value;
                m_Material.color = color;
            }
            else if (m_CanvasGroup != null)
            {
                m_CanvasGroup.alpha = value;
            }
            else if (m_Graphic != null)
            {
                Color color = m_Graphic.color;
                color.a = value;
                m_Graphic.color = color;
            }
        }
    }

    private void Cache()
    {
        if (m_Cached)
        {
            return;
        }
        m_Cached = true;

        Renderer renderer = GetComponent<Renderer>();
        if (renderer != null)
        {
            m_Material = renderer.material;
        }
        m_CanvasGroup = GetComponent<CanvasGroup>();
        m_Graphic = GetComponent<Graphic>();
    }

    protected override void OnUpdate(float factor)
    {
        value = from + (to - from) * factor;
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha tween = Begin<TweenAlpha>(go, duration);
        tween.from = tween.value;
        tween.to = alpha;
        tween.SampleIfInstant();
        return tween;
    }
}
