// Stand-in for the Unity engine: transforms (a local pose composed through the parent chain) and UI rect transforms.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class Transform : Component, IEnumerable {
        Vector3 m_Position, m_Scale = Vector3.one;
        Quaternion m_Rotation = Quaternion.identity;
        Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get { return m_Position; } set { m_Position = value; } }
        public Quaternion localRotation { get { return m_Rotation; } set { m_Rotation = value; } }
        public Vector3 localScale { get { return m_Scale; } set { m_Scale = value; } }

        public Vector3 position {
            get { return m_Parent is null ? m_Position : m_Parent.TransformPoint(m_Position); }
            set { m_Position = m_Parent is null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation {
            get { return m_Parent is null ? m_Rotation : m_Parent.rotation * m_Rotation; }
            set { m_Rotation = m_Parent is null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Matrix4x4 localToWorldMatrix {
            get {
                Matrix4x4 m = Matrix4x4.TRS(m_Position, m_Rotation, m_Scale);
                return m_Parent is null ? m : m_Parent.localToWorldMatrix * m;
            }
        }

        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
        public int childCount => children.Count;
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        // Keeping the world pose keeps position and rotation exactly and the scale as far as axes allow.
        public void SetParent(Transform parent, bool worldPositionStays) {
            Vector3 pos = position, scale = WorldScale();
            Quaternion rot = rotation;
            Detach();
            if (!(parent is null)) Link(parent);
            if (worldPositionStays) {
                position = pos;
                rotation = rot;
                m_Scale = parent is null ? scale : Div(scale, parent.WorldScale());
            }
            Engine.SyncTree(gameObject);
        }

        public Vector3 TransformPoint(Vector3 p) {
            p = m_Position + m_Rotation * Vector3.Scale(m_Scale, p);
            return m_Parent is null ? p : m_Parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 p) {
            if (!(m_Parent is null)) p = m_Parent.InverseTransformPoint(p);
            return Div(Quaternion.Inverse(m_Rotation) * (p - m_Position), m_Scale);
        }

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        // The world box around the eight corners of a local box.
        internal Bounds TransformBox(Vector3 center, Vector3 extents) {
            var corners = new Vector3[8];
            for (int i = 0; i < 8; i++)
                corners[i] = TransformPoint(center + Vector3.Scale(extents,
                    new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1)));
            return Mesh.Enclose(corners);
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle) {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Vector3 worldPosition) {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 0) rotation = Quaternion.LookRotation(d, Vector3.up);
        }

        Vector3 WorldScale() => m_Parent is null ? m_Scale : Vector3.Scale(m_Parent.WorldScale(), m_Scale);
        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);

        internal void Link(Transform parent) {
            m_Parent = parent;
            parent.children.Add(this);
        }

        internal void Detach() {
            m_Parent?.children.Remove(this);
            m_Parent = null;
        }

        // Replaces old on its object: same pose, same place among its parent's children, same children.
        internal void TakeOver(Transform old) {
            m_Position = old.m_Position;
            m_Rotation = old.m_Rotation;
            m_Scale = old.m_Scale;
            m_Parent = old.m_Parent;
            if (!(m_Parent is null)) m_Parent.children[m_Parent.children.IndexOf(old)] = this;
            foreach (Transform c in old.children) {
                c.m_Parent = this;
                children.Add(c);
            }
            old.children.Clear();
            old.destroyed = true;
        }
    }

    // The canvas is screen-space, so world positions are screen pixels; anchoredPosition is simply the x and y
    // of the local position (anchors at the parent's pivot), and rect has the pivot at its local origin.
    public class RectTransform : Transform {
        public Vector2 sizeDelta;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }
}
