// Unity engine stand-in (plain, not the real engine): Transform and RectTransform. Local
// position, rotation and scale are stored; world values are worked out through the parents.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        Vector3 m_LocalPosition;
        Quaternion m_LocalRotation = Quaternion.identity;
        Vector3 m_LocalScale = Vector3.one;

        /// <summary>
        /// Unity's parent can also be set; here reparenting goes only through SetParent.
        /// </summary>
        public Transform parent
        {
            get { return m_Parent; }
        }

        public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }
        public int childCount { get { return children.Count; } }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
            set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 lossyScale { get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        /// <summary>
        /// Setter only, unlike Unity, where localEulerAngles can also be read.
        /// </summary>
        public Vector3 localEulerAngles { set { m_LocalRotation = Quaternion.Euler(value); } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        // Parent matrix chain: parent * translate * rotate * scale.
        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 inParent = localPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
            return m_Parent == null ? inParent : m_Parent.TransformPoint(inParent);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = m_Parent == null ? p : m_Parent.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(m_LocalRotation) * (inParent - localPosition);
            return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
        }

        static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            if (p == m_Parent || p == this)
            {
                return;
            }
            bool was = gameObject.activeInHierarchy;
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            if (m_Parent != null)
            {
                m_Parent.children.Remove(this);
            }
            m_Parent = p;
            if (p != null)
            {
                p.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            Engine.ActiveChanged(gameObject, was);
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        // A child by name, or a path "a/b/c" of children.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        public void SetAsFirstSibling()
        {
            if (m_Parent != null)
            {
                m_Parent.children.Remove(this);
                m_Parent.children.Insert(0, this);
            }
        }

        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; t != null; t = t.m_Parent)
            {
                if (t == p)
                {
                    return true;
                }
            }
            return false;
        }

        // Moves along the object's own axes (Space.Self, Unity's default).
        public void Translate(Vector3 translation)
        {
            position += rotation * translation;
        }

        // Turns about an axis given in the object's own space (Space.Self, Unity's default).
        public void Rotate(Vector3 axis, float angle)
        {
            m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        // Turns a plain Transform into a RectTransform in place (UI components need one).
        internal RectTransform ToRect()
        {
            RectTransform r = new RectTransform();
            r.m_GameObject = m_GameObject;
            r.m_Parent = m_Parent;
            r.children = children;
            r.m_LocalPosition = m_LocalPosition;
            r.m_LocalRotation = m_LocalRotation;
            r.m_LocalScale = m_LocalScale;
            if (m_Parent != null)
            {
                m_Parent.children[m_Parent.children.IndexOf(this)] = r;
            }
            foreach (Transform c in children)
            {
                c.m_Parent = r;
            }
            m_GameObject.components[0] = r;
            destroyed = true;
            return r;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);

        // Anchors are not modelled: the anchored position is the local position's x and y.
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
