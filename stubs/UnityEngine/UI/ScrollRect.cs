// Stand-in of the Unity engine: ScrollRect. As Unity's: dragging moves the content with the pointer (screen pixels
// taken as canvas units), the content is held inside the view (elastic or clamped), and after a drag it keeps
// moving with its velocity, slowed by decelerationRate per second. Normalized positions come from the bounds of the
// content and the view. No event system sends drags: callers (or the game) call OnBeginDrag/OnDrag/OnEndDrag.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's ScrollRect, this one has no viewport, scrollbars, scroll sensitivity or
    /// onValueChanged event. The rect of this object is always the view.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        /// <summary>
        /// Unity exposes horizontal, vertical, movementType, elasticity, inertia and
        /// decelerationRate as properties, but here they have none. They take their values only
        /// from these defaults or serialized data.
        /// </summary>
        [SerializeField] private MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] private float m_Elasticity = 0.1f;
        [SerializeField] private bool m_Inertia = true;
        [SerializeField] private float m_DecelerationRate = 0.135f;

        [System.NonSerialized] private Vector2 m_PointerStart;
        [System.NonSerialized] private Vector2 m_ContentStartPosition;
        [System.NonSerialized] private bool m_Dragging;
        [System.NonSerialized] private Vector2 m_Velocity;
        [System.NonSerialized] private Vector2 m_PrevPosition;
        [System.NonSerialized] private Vector2 m_ViewMin, m_ViewSize, m_ContentMin, m_ContentSize;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }


        public override bool IsActive() { return base.IsActive() && m_Content != null; }

        public void StopMovement() { m_Velocity = Vector2.zero; }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            UpdateBounds();
            m_PointerStart = eventData.position;
            m_ContentStartPosition = m_Content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            UpdateBounds();
            Vector2 position = m_ContentStartPosition + (eventData.position - m_PointerStart);
            Vector2 offset = CalculateOffset(position - m_Content.anchoredPosition);
            position += offset;
            if (m_MovementType == MovementType.Elastic)
            {
                if (offset.x != 0) position.x -= RubberDelta(offset.x, m_ViewSize.x);
                if (offset.y != 0) position.y -= RubberDelta(offset.y, m_ViewSize.y);
            }
            SetContentAnchoredPosition(position);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_Dragging = false;
        }

        internal override void EngineUpdate(float deltaTime)
        {
            base.EngineUpdate(deltaTime);
            if (m_Content == null || deltaTime <= 0f) return;
            UpdateBounds();
            Vector2 offset = CalculateOffset(Vector2.zero);
            if (!m_Dragging && (offset != Vector2.zero || m_Velocity != Vector2.zero))
            {
                Vector2 position = m_Content.anchoredPosition;
                for (int axis = 0; axis < 2; axis++)
                {
                    if (m_MovementType == MovementType.Elastic && offset[axis] != 0)
                    {
                        // Springs back into the view over about `elasticity` seconds.
                        float k = m_Elasticity > 0f ? System.Math.Min(1f, deltaTime / m_Elasticity) : 1f;
                        // Unity uses SmoothDamp here, with elasticity as the smooth time, and
                        // keeps the damped speed as the velocity. This stub instead moves a plain
                        // fraction of the offset each step and zeroes the velocity. For example, a
                        // 0.02 s step with elasticity 0.1 closes a fifth of the gap.
                        position[axis] += offset[axis] * k;
                        m_Velocity[axis] = 0f;
                    }
                    else if (m_Inertia)
                    {
                        m_Velocity[axis] *= (float)System.Math.Pow(m_DecelerationRate, deltaTime);
                        if (System.Math.Abs(m_Velocity[axis]) < 1f) m_Velocity[axis] = 0f;
                        position[axis] += m_Velocity[axis] * deltaTime;
                    }
                    else
                    {
                        m_Velocity[axis] = 0f;
                    }
                }
                if (m_MovementType == MovementType.Clamped) position += CalculateOffset(position - m_Content.anchoredPosition);
                SetContentAnchoredPosition(position);
            }
            if (m_Dragging && m_Inertia)
            {
                Vector2 newVelocity = (m_Content.anchoredPosition - m_PrevPosition) / deltaTime;
                m_Velocity = Vector2.Lerp(m_Velocity, newVelocity, deltaTime * 10f);
            }
            m_PrevPosition = m_Content.anchoredPosition;
        }

        #region Normalized position

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
        }

        public float horizontalNormalizedPosition
        {
            get { return GetNormalizedPosition(0); }
            set { SetNormalizedPosition(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalizedPosition(1); }
            set { SetNormalizedPosition(value, 1); }
        }

        private float GetNormalizedPosition(int axis)
        {
            UpdateBounds();
            if (m_ContentSize[axis] <= m_ViewSize[axis]) return m_ViewMin[axis] > m_ContentMin[axis] ? 1f : 0f;
            return (m_ViewMin[axis] - m_ContentMin[axis]) / (m_ContentSize[axis] - m_ViewSize[axis]);
        }

        private void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null) return;
            UpdateBounds();
            float hiddenLength = m_ContentSize[axis] - m_ViewSize[axis];
            float contentMin = m_ViewMin[axis] - value * hiddenLength;
            float delta = contentMin - m_ContentMin[axis];
            if (System.Math.Abs(delta) > 0.01f)
            {
                Vector2 position = m_Content.anchoredPosition;
                position[axis] += delta;
                m_Content.anchoredPosition = position;
                m_Velocity[axis] = 0f;
                UpdateBounds();
            }
        }

        #endregion

        #region Bounds

        private void SetContentAnchoredPosition(Vector2 position)
        {
            Vector2 current = m_Content.anchoredPosition;
            if (!m_Horizontal) position.x = current.x;
            if (!m_Vertical) position.y = current.y;
            if (position != current)
            {
                m_Content.anchoredPosition = position;
                UpdateBounds();
            }
        }

        // Content bounds in the view's space; content smaller than the view counts as view-sized, around its pivot.
        private void UpdateBounds()
        {
            RectTransform view = GetComponent<RectTransform>();
            if (view == null) return;
            Rect viewRectangle = view.rect;
            m_ViewMin = viewRectangle.min;
            m_ViewSize = viewRectangle.size;
            if (m_Content == null)
            {
                m_ContentMin = m_ViewMin;
                m_ContentSize = Vector2.zero;
                return;
            }
            Rect contentRectangle = m_Content.rect;
            // Unity bounds the content by its four corners in the view's space, so the content's
            // scale and rotation count. This stub takes only the pivot's position in the view plus
            // the content's unscaled rect.
            Vector3 pivotInView = view.InverseTransformPoint(m_Content.position);
            m_ContentMin = new Vector2(pivotInView.x, pivotInView.y) + contentRectangle.min;
            m_ContentSize = contentRectangle.size;
            for (int axis = 0; axis < 2; axis++)
            {
                float excess = m_ViewSize[axis] - m_ContentSize[axis];
                if (excess <= 0f) continue;
                m_ContentMin[axis] -= excess * m_Content.pivot[axis];
                m_ContentSize[axis] = m_ViewSize[axis];
            }
        }

        private Vector2 CalculateOffset(Vector2 delta)
        {
            Vector2 offset = Vector2.zero;
            if (m_MovementType == MovementType.Unrestricted) return offset;
            Vector2 min = m_ContentMin + delta;
            Vector2 max = min + m_ContentSize;
            Vector2 viewMax = m_ViewMin + m_ViewSize;
            if (m_Horizontal)
            {
                if (min.x > m_ViewMin.x) offset.x = m_ViewMin.x - min.x;
                else if (max.x < viewMax.x) offset.x = viewMax.x - max.x;
            }
            if (m_Vertical)
            {
                if (max.y < viewMax.y) offset.y = viewMax.y - max.y;
                else if (min.y > m_ViewMin.y) offset.y = m_ViewMin.y - min.y;
            }
            return offset;
        }

        private static float RubberDelta(float overStretching, float viewSize)
        {
            if (viewSize == 0f) return 0f;
            return (1f - 1f / (System.Math.Abs(overStretching) * 0.55f / viewSize + 1f)) * viewSize * System.Math.Sign(overStretching);
        }

        #endregion
    }
}
