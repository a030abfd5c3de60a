// Stand-in for UnityEngine.GameObject (Unity engine): components (AddComponent honours
// [RequireComponent]), the component queries, activation and its lifecycle calls.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
            m_Type2 = requiredComponent3;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> ComponentList = new List<Component>();
        internal bool DontDestroy;
        internal bool IsAsset;
        private bool _activeSelf = true;

        public int layer;
        /// <summary>
        /// Any string is accepted as a tag, unlike Unity, where setting a tag not defined in the
        /// project throws.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            var t = new Transform();
            t.Attach(this);
            ComponentList.Add(t);
            EngineHost.Register(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var type in components) AddComponent(type);
        }

        public Transform transform
        {
            get { return (Transform)ComponentList[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Scene scene
        {
            get { return DontDestroy ? new Scene("DontDestroyOnLoad") : SceneManager.GetActiveScene(); }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (IsDestroyed || IsAsset || !_activeSelf) return false;
                var parent = transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            EngineHost.OnActivationChanged(this, wasActive);
        }

        #region Components

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (required != null && required != type && GetComponent(required) == null) AddComponent(required);
                }
            }

            if (type == typeof(Transform)) return transform;
            if (type == typeof(RectTransform))
            {
                if (transform is RectTransform existing) return existing;
                var rect = new RectTransform();
                transform.ReplaceWith(rect);
                ComponentList[0] = rect;
                return rect;
            }

            var component = EngineHost.CreateComponent(type);
            component.Attach(this);
            ComponentList.Add(component);
            EngineHost.OnComponentAdded(component);
            return component;
        }

        public T GetComponent<T>()
        {
            var c = GetComponent(typeof(T));
            return c == null ? default(T) : (T)(object)c;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in ComponentList)
            {
                if (type.IsInstanceOfType(c) && !c.IsDestroyed) return c;
            }
            return null;
        }

        public Component GetComponent(string type)
        {
            return ComponentList.FirstOrDefault(c => c.GetType().Name == type && !c.IsDestroyed);
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>()
        {
            return ComponentList.Where(c => c is T && !c.IsDestroyed).Cast<T>().ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            return ComponentList.Where(c => type.IsInstanceOfType(c) && !c.IsDestroyed).ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        // The object itself is always searched, active or not; only inactive children are skipped.
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            return GetComponents(type).FirstOrDefault() ?? GetComponentsInChildren(type, includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var found = new List<Component>();
            CollectInChildren(type, includeInactive, found);
            return found.ToArray();
        }

        private void CollectInChildren(Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !activeInHierarchy) return;
            found.AddRange(GetComponents(type));
            foreach (var child in transform.Children) child.gameObject.CollectInChildren(type, includeInactive, found);
        }

        public T GetComponentInParent<T>()
        {
            // Components on inactive objects are returned too, unlike Unity, whose
            // GetComponentInParent without includeInactive returns only components on active
            // objects.
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            for (var t = transform; t != null; t = t.parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy) found.AddRange(t.gameObject.GetComponents<T>());
            }
            return found.ToArray();
        }

        #endregion

        #region Static

        public static GameObject Find(string name)
        {
            // The whole name is matched only, unlike Unity, where a name containing '/' is
            // followed as a path through the hierarchy.
            return EngineHost.LiveObjects().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            var filter = go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            // Capsule, Cylinder and Plane get a BoxCollider and no mesh here, unlike Unity, which
            // gives Capsule and Cylinder a CapsuleCollider, Plane a MeshCollider, and every
            // primitive its mesh.
            if (type == PrimitiveType.Sphere) go.AddComponent<SphereCollider>();
            else if (type != PrimitiveType.Quad) go.AddComponent<BoxCollider>();
            else
            {
                // A flat unit square facing the camera, with a mesh collider of that mesh.
                filter.sharedMesh = new Mesh { name = "Quad", vertices = new[] { new Vector3(-0.5f, -0.5f), new Vector3(0.5f, -0.5f), new Vector3(-0.5f, 0.5f), new Vector3(0.5f, 0.5f) } };
                filter.sharedMesh.RecalculateBounds();
                go.AddComponent<MeshCollider>().sharedMesh = filter.sharedMesh;
            }
            return go;
        }

        #endregion
    }
}
