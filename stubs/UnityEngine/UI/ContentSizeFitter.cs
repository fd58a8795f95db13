// Stand-in of the Unity engine: ContentSizeFitter. Each frame it sizes its rect, on the fitted axes, to the preferred
// size of its object the way Unity's LayoutUtility picks it: among the enabled LayoutElement (priority 1), Text and
// Image (priority 0) components, the highest priority that gives a value >= 0, the largest value within it.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }

        [SerializeField] protected FitMode m_HorizontalFit = FitMode.Unconstrained;
        [SerializeField] protected FitMode m_VerticalFit = FitMode.Unconstrained;

        public FitMode horizontalFit { get { return m_HorizontalFit; } set { m_HorizontalFit = value; } }
        public FitMode verticalFit { get { return m_VerticalFit; } set { m_VerticalFit = value; } }

        internal override void EngineUpdate(float deltaTime)
        {
            base.EngineUpdate(deltaTime);
            RectTransform rt = GetComponent<RectTransform>();
            if (rt == null) return;
            // Width first: a wrapping text's preferred height depends on it.
            if (m_HorizontalFit != FitMode.Unconstrained)
                rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, GetSize(0, m_HorizontalFit == FitMode.MinSize));
            if (m_VerticalFit != FitMode.Unconstrained)
                rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, GetSize(1, m_VerticalFit == FitMode.MinSize));
        }

        private float GetSize(int axis, bool min)
        {
            float best = 0;
            int bestPriority = int.MinValue;
            foreach (Component c in GetComponents<Component>())
            {
                float value;
                int priority;
                if (c is LayoutElement le && le.isActiveAndEnabled && !le.ignoreLayout)
                {
                    value = min ? (axis == 0 ? le.minWidth : le.minHeight) : (axis == 0 ? le.preferredWidth : le.preferredHeight);
                    priority = 1;
                }
                else if (c is Text text && text.isActiveAndEnabled)
                {
                    value = min ? 0 : (axis == 0 ? text.preferredWidth : text.preferredHeight);
                    priority = 0;
                }
                else if (c is Image image && image.isActiveAndEnabled)
                {
                    value = min ? 0 : (axis == 0 ? image.preferredWidth : image.preferredHeight);
                    priority = 0;
                }
                else continue;
                if (value < 0) continue;
                if (priority > bestPriority) { bestPriority = priority; best = value; }
                else if (priority == bestPriority) best = Mathf.Max(best, value);
            }
            return best;
        }
    }
}
