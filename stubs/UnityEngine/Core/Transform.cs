// Stand-in for Unity's engine: Transform and RectTransform (hierarchy and local/world maths).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parent_;
        internal readonly List<Transform> children_ = new List<Transform>();
        internal Vector3 localPosition_ = Vector3.zero;
        internal Quaternion localRotation_ = Quaternion.identity;
        internal Vector3 localScale_ = Vector3.one;

        internal Transform()
        {
        }

        public Vector3 localPosition { get { return localPosition_; } set { localPosition_ = value; } }
        public Quaternion localRotation { get { return localRotation_; } set { localRotation_ = value; } }
        public Vector3 localScale { get { return localScale_; } set { localScale_ = value; } }
        public Vector3 localEulerAngles { get { return localRotation_.eulerAngles; } set { localRotation_ = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return parent_ == null ? localPosition_ : parent_.localToWorldMatrix.MultiplyPoint3x4(localPosition_); }
            set { localPosition_ = parent_ == null ? value : parent_.worldToLocalMatrix.MultiplyPoint3x4(value); }
        }

        public Quaternion rotation
        {
            get { return parent_ == null ? localRotation_ : parent_.rotation * localRotation_; }
            set { localRotation_ = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            // Multiplies scales axis by axis and ignores rotation; Unity reads lossyScale from the
            // world matrix, so under a rotated parent with uneven scale the two differ.
            get { return parent_ == null ? localScale_ : Vector3.Scale(parent_.lossyScale, localScale_); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
            set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                var local = Matrix4x4.TRS(localPosition_, localRotation_, localScale_);
                return parent_ == null ? local : parent_.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

        public Vector3 TransformPoint(Vector3 position) { return localToWorldMatrix.MultiplyPoint3x4(position); }
        public Vector3 InverseTransformPoint(Vector3 position) { return worldToLocalMatrix.MultiplyPoint3x4(position); }
        public Vector3 TransformVector(Vector3 vector) { return localToWorldMatrix.MultiplyVector(vector); }

        // ---- hierarchy ----

        public Transform parent
        {
            get { return parent_; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                var t = this;
                while (t.parent_ != null)
                    t = t.parent_;
                return t;
            }
        }

        public int childCount { get { return children_.Count; } }

        [Obsolete("warning use Transform.childCount instead (UnityUpgradable) -> Transform.childCount", false)]
        public int GetChildCount() { return children_.Count; }

        public Transform GetChild(int index) { return children_[index]; }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == parent_)
                return;
            for (var t = parent; t != null; t = t.parent_)
                if (t == this)
                    throw new InvalidOperationException("A transform can't be parented to its own child.");
            var go = gameObject_;
            bool wasActive = go.activeInHierarchy;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            if (parent_ == null)
                go.sceneHandle = 0;
            else
                parent_.children_.Remove(this);
            // An object taken out of its parent joins the active scene, or the scene being built,
            // here; Unity keeps it in the scene its old parent was in.
            if (parent == null)
                go.sceneHandle = SceneManagement.SceneManager.HandleForNewObjects;
            parent_ = parent;
            if (parent != null)
                parent.children_.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                var parentScale = parent == null ? Vector3.one : parent.lossyScale;
                localScale_ = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            bool isActive = go.activeInHierarchy;
            if (wasActive != isActive)
                EngineLoop.OnActivityChanged(go, isActive);
        }

        static float Divide(float a, float b)
        {
            return b == 0f ? a : a / b;
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        public void SetSiblingIndex(int index)
        {
            // A root object keeps its place here; Unity reorders it among the scene's root
            // objects.
            if (parent_ == null)
                return;
            parent_.children_.Remove(this);
            parent_.children_.Insert(Mathf.Clamp(index, 0, parent_.children_.Count), this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        // Finds a child by name or by a "a/b/c" path; an empty name gives this transform itself.
        public Transform Find(string n)
        {
            if (n == null)
                throw new ArgumentNullException("n");
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0)
                    continue;
                Transform next = null;
                foreach (var child in t.children_)
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                if (next == null)
                    return null;
                t = next;
            }
            return t;
        }

        [Obsolete("FindChild has been deprecated. Use Find instead (UnityUpgradable) -> Find([mscorlib] System.String)", false)]
        public Transform FindChild(string n) { return Find(n); }

        public IEnumerator GetEnumerator()
        {
            // Walks a copy of the child list taken at the start, so children reparented during a
            // foreach are still visited; Unity's enumerator reads the live list by index.
            return children_.ToArray().GetEnumerator();
        }
    }

    public sealed class RectTransform : Transform
    {
        internal RectTransform()
        {
        }

        [SerializeField] Vector2 anchorMin_ = new Vector2(0.5f, 0.5f);
        [SerializeField] Vector2 anchorMax_ = new Vector2(0.5f, 0.5f);
        [SerializeField] Vector2 sizeDelta_ = new Vector2(100f, 100f);
        [SerializeField] Vector2 pivot_ = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMin { get { return anchorMin_; } set { anchorMin_ = value; } }
        public Vector2 anchorMax { get { return anchorMax_; } set { anchorMax_ = value; } }
        public Vector2 sizeDelta { get { return sizeDelta_; } set { sizeDelta_ = value; } }
        public Vector2 pivot { get { return pivot_; } set { pivot_ = value; } }

        // Plain layout: the anchored position is the local position, the rect is sizeDelta around the pivot.
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition_.x, localPosition_.y); }
            set { localPosition_ = new Vector3(value.x, value.y, localPosition_.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return localPosition_; }
            set { localPosition_ = value; }
        }

        public Rect rect
        {
            // Unity adds the anchors' spread times the parent rect's size to sizeDelta, so under
            // stretched anchors this rect is smaller than Unity's.
            get { return new Rect(-pivot_.x * sizeDelta_.x, -pivot_.y * sizeDelta_.y, sizeDelta_.x, sizeDelta_.y); }
        }
    }
}
