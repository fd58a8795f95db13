// Stand-in of the Unity engine: Transform, the position, rotation and scale of an object and its place in the
// hierarchy. World values are computed through the parent chain.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 m_LocalPosition = Vector3.zero;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal List<Transform> m_Children = new List<Transform>();

        internal Transform()
        {
        }

        #region Local and world values

        internal virtual Vector3 GetLocalPosition() => m_LocalPosition;
        internal virtual void SetLocalPosition(Vector3 value) => m_LocalPosition = value;

        public Vector3 localPosition
        {
            get => GetLocalPosition();
            set => SetLocalPosition(value);
        }

        public Quaternion localRotation
        {
            get => m_LocalRotation;
            set => m_LocalRotation = Quaternion.Normalize(value);
        }

        public Vector3 localScale
        {
            get => m_LocalScale;
            set => m_LocalScale = value;
        }

        public Vector3 position
        {
            get => m_Parent == null ? GetLocalPosition() : m_Parent.TransformPoint(GetLocalPosition());
            set => SetLocalPosition(m_Parent == null ? value : m_Parent.InverseTransformPoint(value));
        }

        public Quaternion rotation
        {
            get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => m_LocalRotation = Quaternion.Normalize(m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value);
        }

        /// <summary>
        /// Unity makes lossyScale, TransformPoint and InverseTransformPoint public. This stub makes
        /// them internal, so code outside this assembly cannot call them.
        /// </summary>
        internal Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        internal Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = GetLocalPosition() + m_LocalRotation * Vector3.Scale(m_LocalScale, point);
            return m_Parent == null ? p : m_Parent.TransformPoint(p);
        }

        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = m_Parent == null ? point : m_Parent.InverseTransformPoint(point);
            p = Quaternion.Inverse(m_LocalRotation) * (p - GetLocalPosition());
            return new Vector3(SafeDivide(p.x, m_LocalScale.x), SafeDivide(p.y, m_LocalScale.y), SafeDivide(p.z, m_LocalScale.z));
        }

        private static float SafeDivide(float value, float scale) => scale == 0f ? 0f : value / scale;

        public void Rotate(Vector3 eulers) => Rotate(eulers.x, eulers.y, eulers.z, Space.Self);

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
        {
            Quaternion euler = Quaternion.Euler(xAngle, yAngle, zAngle);
            if (relativeTo == Space.Self)
            {
                localRotation = m_LocalRotation * euler;
            }
            else
            {
                rotation = euler * rotation;
            }
        }

        public void Rotate(Vector3 axis, float angle)
        {
            localRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 direction = worldPosition - position;
            if (direction.sqrMagnitude > 1E-10f)
            {
                rotation = Quaternion.LookRotation(direction, worldUp);
            }
        }

        #endregion

        #region Hierarchy

        public Transform parent
        {
            get => m_Parent;
            set => SetParent(value, true);
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        internal void SetParent(Transform parent, bool worldPositionStays)
        {
            Engine.Reparent(this, parent, worldPositionStays);
        }

        public int childCount => m_Children.Count;

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_Children.Count)
            {
                throw new UnityException("Transform child out of bounds");
            }
            return m_Children[index];
        }

        public Transform Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            Transform current = this;
            foreach (string part in name.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                Transform next = null;
                foreach (Transform child in current.m_Children)
                {
                    if (child.m_GameObject.m_Name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        internal List<Transform> SiblingList => m_Parent != null ? m_Parent.m_Children : Engine.RootList(m_GameObject);

        public int GetSiblingIndex()
        {
            List<Transform> siblings = SiblingList;
            return siblings != null ? siblings.IndexOf(this) : 0;
        }

        public void SetSiblingIndex(int index)
        {
            List<Transform> siblings = SiblingList;
            if (siblings == null || !siblings.Remove(this))
            {
                return;
            }
            siblings.Insert(Mathf.Clamp(index, 0, siblings.Count), this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < m_Children.Count; i++)
            {
                yield return m_Children[i];
            }
        }

        #endregion
    }
}
