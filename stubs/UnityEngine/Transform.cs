// Stand-in for the Unity engine: the transform hierarchy. Positions follow the parents' positions
// and scales; rotations are kept as the Euler angles set and do not move children.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal static void CopyPlacement(Transform from, Transform to)
        {
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            if (from is RectTransform)
            {
                ((RectTransform)to).sizeDelta = ((RectTransform)from).sizeDelta;
                ((RectTransform)to).anchoredPosition3D = ((RectTransform)from).anchoredPosition3D;
            }
        }

        internal void Take(Transform old)
        {
            CopyPlacement(old, this);
            parentValue = old.parentValue;
            children.AddRange(old.children);
            foreach (Transform child in children)
                child.parentValue = this;
            if (parentValue != null)
                parentValue.children[parentValue.children.IndexOf(old)] = this;
        }

        internal Vector3 lossyScale
        {
            get
            {
                if (parentValue == null)
                    return localScale;
                return Vector3.Scale(parentValue.lossyScale, localScale);
            }
        }

        public Vector3 position
        {
            get
            {
                if (parentValue == null)
                    return localPosition;
                return parentValue.position + Vector3.Scale(parentValue.lossyScale, localPosition);
            }
            set
            {
                if (parentValue == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 s = parentValue.lossyScale;
                Vector3 d = value - parentValue.position;
                localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
            }
        }

        public Quaternion rotation
        {
            get
            {
                if (parentValue == null)
                    return localRotation;
                // Adds the parent's and the local Euler angles, unlike Unity, which combines them
                // as the quaternion product parent.rotation * localRotation.
                return Quaternion.Euler(parentValue.rotation.eulerAngles + localRotation.eulerAngles);
            }
            set
            {
                localRotation = parentValue == null ? value : Quaternion.Euler(value.eulerAngles - parentValue.rotation.eulerAngles);
            }
        }

        public Transform parent
        {
            get { return parentValue; }
            set { SetParent(value); }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            bool wasActive = gameObject.activeInHierarchy;
            if (parentValue != null)
                parentValue.children.Remove(this);
            parentValue = p;
            if (p != null)
                p.children.Add(this);
            // With worldPositionStays set, only the world position is kept here; Unity also keeps
            // the world rotation and scale by adjusting the local ones.
            if (worldPositionStays)
                position = world;
            if (!wasActive && gameObject.activeInHierarchy)
                Engine.Activated(gameObject);
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.Find(c => c.name == part && !c.destroyed);
                if (t == null)
                    return null;
            }
            return t;
        }

        public int GetSiblingIndex()
        {
            // A root transform gives 0 here, and SetSiblingIndex does nothing for one; in Unity,
            // root objects have their own order among the scene's roots.
            return parentValue == null ? 0 : parentValue.children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            if (parentValue == null)
                return;
            parentValue.children.Remove(this);
            parentValue.children.Insert(Mathf.Clamp(index, 0, parentValue.children.Count), this);
        }

        public void DetachChildren()
        {
            foreach (Transform child in children.ToArray())
                child.SetParent(null);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector3 anchoredPosition3D;
    }
}
