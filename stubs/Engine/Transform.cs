// Stand-in for UnityEngine.Transform: the parent/child hierarchy and local/world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 lp;
        Quaternion lr = Quaternion.identity;
        Vector3 ls = Vector3.one;

        /// Setting keeps the world position, rotation and scale.
        public Transform parent
        {
            get { return parentT; }
            set
            {
                if (ReferenceEquals(value, parentT)) return;
                Vector3 wp = position, wsc = lossyScale;
                Quaternion wr = rotation;
                SetParentRaw(value);
                position = wp;
                rotation = wr;
                ls = value is null ? wsc : Div(wsc, value.lossyScale);
                EngineLoop.Sync(go);
            }
        }

        internal void SetParentRaw(Transform p)
        {
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
        }

        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        /// <summary>
        /// Write only here, whereas Unity's localRotation can also be read.
        /// </summary>
        public Quaternion localRotation { set { lr = value; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }
        public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return parentT is null ? lp : parentT.TransformPoint(lp); }
            set { lp = parentT is null ? value : parentT.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentT is null ? lr : parentT.rotation * lr; }
            set { lr = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        internal Vector3 lossyScale { get { return parentT is null ? ls : Vector3.Scale(parentT.lossyScale, ls); } }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        internal Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        internal Vector3 InverseTransformPoint(Vector3 p) { return Div(Quaternion.Inverse(rotation) * (p - position), lossyScale); }

        static Vector3 Div(Vector3 a, Vector3 s)
        {
            return new Vector3(s.x == 0 ? 0 : a.x / s.x, s.y == 0 ? 0 : a.y / s.y, s.z == 0 ? 0 : a.z / s.z);
        }

        public Transform root
        {
            get { Transform t = this; while (!(t.parentT is null)) t = t.parentT; return t; }
        }

        /// A child by name, or a path of names "a/b"; inactive children included.
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                t = t.children.Find(c => c.go.objName == part && !c.destroyed);
                if (t is null) return null;
            }
            return t;
        }

        public Transform FindChild(string name) { return Find(name); }
        public Transform GetChild(int index) { return children[index]; }
        public int childCount { get { return children.Count; } }
        public int GetChildCount() { return children.Count; }

        public void Rotate(Vector3 eulerAngles) { lr = lr * Quaternion.Euler(eulerAngles); }
        /// <summary>
        /// The axis goes to AngleAxis as given, so it must be a unit vector, whereas Unity's Rotate
        /// accepts an axis of any nonzero length.
        /// </summary>
        public void Rotate(Vector3 axis, float angle) { lr = lr * Quaternion.AngleAxis(angle, axis); }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        internal void CopyLocal(Transform from) { lp = from.lp; lr = from.lr; ls = from.ls; }
    }
}
