// Stand-in for UnityEngine.Transform (Unity engine): the parent/child hierarchy with real
// local <-> world position, rotation and scale math.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> Children = new List<Transform>();
        private Transform _parent;
        protected Vector3 _localPosition;
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3 _localScale = Vector3.one;

        internal void ReplaceWith(Transform other)
        {
            other.Attach(gameObject);
            other._parent = _parent;
            other.localPosition = _localPosition;
            other._localRotation = _localRotation;
            other._localScale = _localScale;
            if (_parent != null) _parent.Children[_parent.Children.IndexOf(this)] = other;
            foreach (var child in Children)
            {
                child._parent = other;
                other.Children.Add(child);
            }
            Children.Clear();
            _parent = null;
        }

        internal virtual void CopyLocalFrom(Transform source)
        {
            _localPosition = source._localPosition;
            _localRotation = source._localRotation;
            _localScale = source._localScale;
        }

        internal void SetParentSilently(Transform parent)
        {
            if (_parent != null) _parent.Children.Remove(this);
            _parent = parent;
            if (_parent != null) _parent.Children.Add(this);
        }

        #region Local

        public virtual Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return _localRotation; }
            set { _localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return _localRotation.eulerAngles; }
            set { _localRotation = Quaternion.Euler(value); }
        }

        #endregion

        #region World

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return _parent == null ? _localScale : Mul(_parent.lossyScale, _localScale); }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                var local = Matrix4x4.TRS(localPosition, _localRotation, _localScale);
                return _parent == null ? local : _parent.localToWorldMatrix * local;
            }
        }

        private static Vector3 Mul(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        private static Vector3 Div(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            var inParent = localPosition + _localRotation * Mul(_localScale, point);
            return _parent == null ? inParent : _parent.TransformPoint(inParent);
        }

        public Vector3 TransformPoint(float x, float y, float z)
        {
            return TransformPoint(new Vector3(x, y, z));
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var inParent = _parent == null ? point : _parent.InverseTransformPoint(point);
            return Div(Quaternion.Inverse(_localRotation) * (inParent - localPosition), _localScale);
        }

        public void LookAt(Vector3 worldPosition)
        {
            rotation = Quaternion.LookRotation(worldPosition - position);
        }

        #endregion

        #region Hierarchy

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        internal GameObject RootObject
        {
            get { return _parent == null ? gameObject : _parent.RootObject; }
        }

        public int childCount
        {
            get { return Children.Count; }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == _parent) return;
            for (var p = parent; p != null; p = p._parent)
            {
                if (p == this)
                {
                    Debug.LogError("Cannot make '" + name + "' a child of itself.");
                    return;
                }
            }
            bool wasActive = gameObject.activeInHierarchy;
            bool dontDestroy = RootObject.DontDestroy;
            var worldPosition = position;
            var worldRotation = rotation;
            var worldScale = lossyScale;

            if (_parent != null) _parent.Children.Remove(this);
            _parent = parent;
            if (_parent != null) _parent.Children.Add(this);
            gameObject.DontDestroy = _parent == null && dontDestroy;

            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                _localScale = _parent == null ? worldScale : Div(worldScale, _parent.lossyScale);
            }
            EngineHost.OnActivationChanged(gameObject, wasActive);
        }

        public Transform GetChild(int index)
        {
            return Children[index];
        }

        public Transform Find(string n)
        {
            Transform current = this;
            foreach (var part in n.Split('/'))
            {
                current = current.Children.Find(c => c.name == part);
                if (current == null) return null;
            }
            return current;
        }

        /// <summary>
        /// A root object always gives 0 here; Unity gives its index among the scene's root objects.
        /// </summary>
        public int GetSiblingIndex()
        {
            return _parent == null ? 0 : _parent.Children.IndexOf(this);
        }

        /// <summary>
        /// Does nothing for a root object here; Unity reorders root objects within the scene.
        /// </summary>
        public void SetSiblingIndex(int index)
        {
            if (_parent == null) return;
            _parent.Children.Remove(this);
            _parent.Children.Insert(Mathf.Clamp(index, 0, _parent.Children.Count), this);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        /// <summary>
        /// Walks a copy of the child list taken at the call, so children moved or added during the
        /// loop do not change what is visited; Unity's enumerator reads the live children by index.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return Children.ToArray().GetEnumerator();
        }

        #endregion
    }
}
