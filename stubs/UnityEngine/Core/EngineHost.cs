// Stand-in for the Unity player loop (Unity engine): the one static entry a host uses to run the
// game's scripts. It keeps the live objects, calls their lifecycle methods by reflection (an
// exception is logged and the frame goes on), steps frames, builds scenes from the registered
// scene table, clones objects for Instantiate and fills scene objects' serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        private static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> PendingStart = new List<MonoBehaviour>();
        private static readonly List<KeyValuePair<Object, float>> PendingDestroy = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, Type[]> SceneTable = new Dictionary<string, Type[]>();
        private static readonly Dictionary<string, Action<GameObject[]>> SceneFinishers = new Dictionary<string, Action<GameObject[]>>();
        private static readonly Dictionary<string, MethodInfo> Methods = new Dictionary<string, MethodInfo>();
        private static readonly Dictionary<Type, Type[]> Companions = new Dictionary<Type, Type[]>();
        private static readonly Dictionary<Type, int> ExecutionOrder = new Dictionary<Type, int>();
        private static readonly Dictionary<Type, Action<GameObject>> PrefabFinishers = new Dictionary<Type, Action<GameObject>>();
        private static string _pendingScene;
        private static AsyncOperation _pendingOperation;
        private static Touch[] _nextTouches = new Touch[0];
        private static int _suspended;

        internal static string ActiveScene { get; private set; }

        /// <summary>The exceptions logged so far (a lifecycle call or coroutine that threw).</summary>
        public static IReadOnlyList<Exception> LoggedExceptions
        {
            get { return Debug.Exceptions; }
        }

        /// <summary>When set, the EventSystem picks this object among what its raycast finds under the pointer (nothing when it is not there).</summary>
        public static GameObject PointerTarget { get; set; }

        #region Host entry

        /// <summary>Registers a scene: its name and the root component type(s) it holds.</summary>
        public static void RegisterScene(string name, params Type[] rootTypes)
        {
            RegisterScene(name, null, rootTypes);
        }

        /// <summary>
        /// Registers a scene whose file holds more than its roots' filled fields: once the roots are built
        /// and filled, and before anything wakes, finish lays out the rest as the scene file would.
        /// </summary>
        public static void RegisterScene(string name, Action<GameObject[]> finish, params Type[] rootTypes)
        {
            SceneTable[name] = rootTypes;
            SceneFinishers[name] = finish;
        }

        /// <summary>Adds a child object to a scene being built, with these components, filled as a scene object.</summary>
        public static GameObject AddSceneObject(Transform parent, string name, params Type[] components)
        {
            _suspended++;
            GameObject go;
            try
            {
                go = new GameObject(name);
                if (parent is RectTransform || components.Any(t => typeof(UI.Graphic).IsAssignableFrom(t))) go.AddComponent<RectTransform>();
                go.transform.SetParentSilently(parent);
                foreach (var type in components) AddSceneComponent(go, type);
                SceneFiller.FillObject(go);
            }
            finally
            {
                _suspended--;
            }
            if (_suspended == 0 && go.activeInHierarchy) Activate(go);
            return go;
        }

        /// <summary>Registers the components that a scene or prefab object of this type (or a type derived from it) carries beside it.</summary>
        public static void RegisterCompanions(Type type, params Type[] companions)
        {
            Companions[type] = companions;
        }

        /// <summary>
        /// Stand-in for the project's Script Execution Order settings: scripts of this type (or a type derived
        /// from it) wake before (negative order) or after (positive) the default ones woken with them.
        /// </summary>
        public static void RegisterExecutionOrder(Type type, int order)
        {
            ExecutionOrder[type] = order;
        }

        private static int OrderOf(MonoBehaviour behaviour)
        {
            for (var t = behaviour.GetType(); t != null; t = t.BaseType)
            {
                if (ExecutionOrder.TryGetValue(t, out int order)) return order;
            }
            return 0;
        }

        /// <summary>Adds a component to a scene or prefab object, with the companions registered for its type.</summary>
        internal static Component AddSceneComponent(GameObject go, Type type)
        {
            var component = go.GetComponent(type) ?? go.AddComponent(type);
            for (var t = type; t != null; t = t.BaseType)
            {
                if (!Companions.TryGetValue(t, out var companions)) continue;
                foreach (var companion in companions) AddSceneComponent(go, companion);
            }
            return component;
        }

        /// <summary>Registers what the shader of the material asset of that name draws when blitted (the game's shaders are not here).</summary>
        public static void RegisterShaderPass(string material, ShaderPass pass)
        {
            Graphics.Passes[material] = pass;
        }

        /// <summary>
        /// Registers what the prefab of this component type holds beyond its filled fields (its designer's
        /// values, its parts' places): finish lays it out once it is built and filled, before it is used.
        /// </summary>
        public static void RegisterPrefab(Type componentType, Action<GameObject> finish)
        {
            PrefabFinishers[componentType] = finish;
        }

        /// <summary>Keeps PlayerPrefs in this file (null: in memory only).</summary>
        public static void UsePlayerPrefsFile(string path)
        {
            PlayerPrefs.UseFile(path);
        }

        /// <summary>Destroys everything and resets the clock, input, screen and loaded assets.</summary>
        public static void Reset()
        {
            foreach (var go in Objects.AsEnumerable().Reverse().ToArray()) DestroyNow(go);
            Objects.Clear();
            Behaviours.Clear();
            PendingStart.Clear();
            PendingDestroy.Clear();
            Coroutine.Clear();
            Resources.Clear();
            RenderLoop.Reset();
            Debug.Exceptions.Clear();
            Time.Reset();
            // The generator is seeded with 0 on every reset, so runs repeat, unlike a Unity
            // player, which seeds it with a random value at startup.
            Random.InitState(0);
            Input.Reset();
            Screen.Reset();
            RenderLoop.Reset();
            ActiveScene = null;
            _pendingScene = null;
            _pendingOperation = null;
            _nextTouches = new Touch[0];
            PointerTarget = null;
        }

        /// <summary>Loads a scene now, as the player does with the first scene.</summary>
        public static void LoadScene(string name)
        {
            RequestLoad(name, new AsyncOperation());
            ProcessSceneLoad();
        }

        /// <summary>Sets the touches of the next frame.</summary>
        public static void SetTouches(params Touch[] touches)
        {
            _nextTouches = touches;
        }

        /// <summary>Holds a key down from the next frame on (or releases it).</summary>
        public static void SetKey(KeyCode key, bool held)
        {
            if (held)
            {
                Input.KeysDown.Add(key);
                Input.KeysHeld.Add(key);
            }
            else
            {
                Input.KeysHeld.Remove(key);
            }
        }

        /// <summary>Sets the device's acceleration (in g, gravity included); the gyroscope's user acceleration is what is left without gravity.</summary>
        public static void SetAcceleration(Vector3 acceleration)
        {
            Input.acceleration = acceleration;
            Input.gyro.userAcceleration = acceleration - Input.gyro.gravity;
        }

        /// <summary>Plays one frame of the given length.</summary>
        public static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);
            Input.SetFrame(_nextTouches);
            _nextTouches = _nextTouches
                .Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
                .Select(t => { t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; return t; })
                .ToArray();

            ProcessSceneLoad();
            RunStarts();
            EventSystems.EventSystem.ProcessFrame();
            // Only Update and LateUpdate are sent each frame here; FixedUpdate is never called,
            // unlike Unity, which sends it on its fixed timestep.
            foreach (var b in Behaviours.ToArray())
            {
                if (b.Started && b.isActiveAndEnabled) Call(b, "Update");
            }
            Coroutine.ResumeAll(false);
            RunStarts();
            foreach (var b in Behaviours.ToArray())
            {
                if (b.Started && b.isActiveAndEnabled) Call(b, "LateUpdate");
            }
            Canvas.PlaceBeforeCameras();
            RenderLoop.RenderFrame();
            RenderLoop.RenderFrame();
            Coroutine.ResumeAll(true);
            // Due destroys happen here, after both renders and the end-of-frame coroutines,
            // whereas Unity destroys objects after the update loop and before rendering.
            ProcessDestroys();

            Input.KeysDown.Clear();
        }

        /// <summary>Plays frames of the given length for the given time.</summary>
        public static void Play(float seconds, float deltaTime = 1f / 60f)
        {
            for (float t = 0f; t < seconds - deltaTime * 0.5f; t += deltaTime) Step(deltaTime);
        }

        #endregion

        #region Objects

        internal static void Register(GameObject go)
        {
            Objects.Add(go);
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            return Objects.Where(go => !go.IsDestroyed && !go.IsAsset).ToArray();
        }

        internal static Component CreateComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            if (component is MonoBehaviour behaviour) Behaviours.Add(behaviour);
            return component;
        }

        internal static Type FindComponentType(string name)
        {
            return AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } })
                .FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
        }

        internal static Object CreatePlaceholder(Type type)
        {
            if (type == typeof(Sprite) || type == typeof(Object)) return Sprite.Create(new Texture2D(100, 100), new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f), 100f);
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(100, 100);
            if (type == typeof(RenderTexture)) return new RenderTexture(Screen.width, Screen.height, 24);
            var placeholder = (Object)Activator.CreateInstance(type, true);
            placeholder.name = type.Name;
            return placeholder;
        }

        #endregion

        #region Lifecycle

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "." + name;
            if (Methods.TryGetValue(key, out var cached)) return cached;
            MethodInfo found = null;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            }
            Methods[key] = found;
            return found;
        }

        internal static object Invoke(object target, MethodInfo method, object[] args = null)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        private static void Call(MonoBehaviour behaviour, string name)
        {
            var method = FindMethod(behaviour.GetType(), name);
            if (method == null) return;
            var result = Invoke(behaviour, method);
            // Any called method that returns an IEnumerator is started as a coroutine, Awake and
            // Update included, unlike Unity, where Awake and Update cannot act as coroutines and
            // Start can.
            if (result is IEnumerator routine && !behaviour.IsDestroyed) behaviour.StartCoroutine(routine);
        }

        private static IEnumerable<GameObject> Hierarchy(GameObject go, bool activeOnly, bool childrenFirst = false)
        {
            if (!childrenFirst) yield return go;
            foreach (var child in go.transform.Children.ToArray())
            {
                if (activeOnly && !child.gameObject.activeSelf) continue;
                foreach (var descendant in Hierarchy(child.gameObject, activeOnly, childrenFirst)) yield return descendant;
            }
            if (childrenFirst) yield return go;
        }

        private static void Awaken(MonoBehaviour b)
        {
            if (!b.Awoken && b.gameObject.activeInHierarchy && !b.IsDestroyed)
            {
                b.Awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.EnabledCalled && b.gameObject.activeInHierarchy && !b.IsDestroyed)
            {
                b.EnabledCalled = true;
                Call(b, "OnEnable");
                if (!b.Started && !PendingStart.Contains(b)) PendingStart.Add(b);
            }
        }

        private static void Disable(MonoBehaviour b)
        {
            if (!b.EnabledCalled) return;
            b.EnabledCalled = false;
            Call(b, "OnDisable");
        }

        // Children wake before their parents, so that a scene's managers find their parts ready; the
        // execution order set for a script comes first.
        private static void Activate(GameObject root)
        {
            var behaviours = Hierarchy(root, true, true).SelectMany(go => go.ComponentList.OfType<MonoBehaviour>()).ToArray();
            foreach (var b in behaviours.OrderBy(OrderOf)) Awaken(b);
        }

        private static void Deactivate(GameObject root)
        {
            foreach (var go in Hierarchy(root, true).ToArray())
            {
                foreach (var b in go.ComponentList.OfType<MonoBehaviour>().ToArray())
                {
                    Disable(b);
                    b.StopAllCoroutines();
                }
            }
        }

        internal static void OnActivationChanged(GameObject go, bool wasActive)
        {
            if (_suspended > 0 || go.IsDestroyed) return;
            bool isActive = go.activeInHierarchy;
            if (isActive && !wasActive) Activate(go);
            else if (!isActive && wasActive) Deactivate(go);
        }

        internal static void OnComponentAdded(Component component)
        {
            if (_suspended > 0 || !(component is MonoBehaviour b)) return;
            Awaken(b);
        }

        internal static void OnEnabledChanged(Behaviour behaviour)
        {
            if (_suspended > 0 || !(behaviour is MonoBehaviour b) || !b.Awoken || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Awaken(b);
            else Disable(b);
        }

        private static void RunStarts()
        {
            while (PendingStart.Count > 0)
            {
                var batch = PendingStart.ToArray();
                PendingStart.Clear();
                foreach (var b in batch)
                {
                    if (b.Started || b.IsDestroyed) continue;
                    if (!b.isActiveAndEnabled)
                    {
                        continue;
                    }
                    b.Started = true;
                    Call(b, "Start");
                }
            }
        }

        #endregion

        #region Destroy

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private static void ProcessDestroys()
        {
            var due = PendingDestroy.Where(p => p.Value <= Time.time).ToArray();
            foreach (var entry in due)
            {
                PendingDestroy.Remove(entry);
                DestroyNow(entry.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.IsDestroyed) return;
            if (obj is GameObject go)
            {
                var all = Hierarchy(go, false).ToArray();
                if (go.activeInHierarchy) Deactivate(go);
                foreach (var each in all)
                {
                    foreach (var b in each.ComponentList.OfType<MonoBehaviour>().ToArray())
                    {
                        b.StopAllCoroutines();
                        if (b.Awoken) Call(b, "OnDestroy");
                    }
                }
                go.transform.SetParentSilently(null);
                foreach (var each in all)
                {
                    each.IsDestroyed = true;
                    foreach (var c in each.ComponentList)
                    {
                        c.IsDestroyed = true;
                        if (c is MonoBehaviour b) Behaviours.Remove(b);
                    }
                    Objects.Remove(each);
                }
            }
            else if (obj is Component component)
            {
                // Destroying a Transform silently does nothing here, unlike Unity, which logs an
                // error that the Transform component can't be destroyed.
                if (component is Transform) return;
                if (component is MonoBehaviour b)
                {
                    Disable(b);
                    b.StopAllCoroutines();
                    if (b.Awoken) Call(b, "OnDestroy");
                    Behaviours.Remove(b);
                }
                component.IsDestroyed = true;
                component.gameObject.ComponentList.Remove(component);
            }
            else
            {
                obj.IsDestroyed = true;
            }
        }

        #endregion

        #region Scenes

        internal static void RequestLoad(string name, AsyncOperation operation)
        {
            if (!SceneTable.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the scene table.");
                return;
            }
            _pendingScene = name;
            _pendingOperation = operation;
            operation.progress = 0.9f;
        }

        private static void ProcessSceneLoad()
        {
            if (_pendingScene == null || !_pendingOperation.allowSceneActivation) return;
            string name = _pendingScene;
            var operation = _pendingOperation;
            _pendingScene = null;
            _pendingOperation = null;

            foreach (var go in LiveObjects().Where(go => go.transform.parent == null && !go.DontDestroy).ToArray()) DestroyNow(go);
            ActiveScene = name;
            Time.LevelLoadTime = Time.time;

            var roots = new List<GameObject>();
            _suspended++;
            try
            {
                foreach (var type in SceneTable[name])
                {
                    var go = new GameObject(type.Name);
                    var component = AddSceneComponent(go, type);
                    if (component is Camera && Camera.main == null) go.tag = "MainCamera";
                    if (component is Camera) go.transform.position = new Vector3(0f, 0f, -10f);
                    SceneFiller.FillObject(go);
                    roots.Add(go);
                }
                SceneFinishers.TryGetValue(name, out var finish);
                if (finish != null) finish(roots.ToArray());
                // The scene file's own top-level objects wake with the roots.
                roots.AddRange(LiveObjects().Where(go => go.transform.parent == null && !go.DontDestroy && !roots.Contains(go)));
            }
            finally
            {
                _suspended--;
            }
            foreach (var go in roots) Activate(go);
            operation.progress = 1f;
            operation.isDone = true;
        }

        /// <summary>A prefab asset: an inactive object carrying the component, filled as a scene object.</summary>
        internal static GameObject BuildPrefab(string name, Type componentType)
        {
            _suspended++;
            try
            {
                var go = new GameObject(name);
                go.IsAsset = true;
                if (componentType != null)
                {
                    AddSceneComponent(go, componentType);
                    SceneFiller.FillObject(go);
                    if (PrefabFinishers.TryGetValue(componentType, out var finish)) finish(go);
                }
                return go;
            }
            finally
            {
                _suspended--;
            }
        }

        #endregion

        #region Instantiate

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                SceneFiller.CopyFields(original, copy, new Dictionary<object, object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<object, object>();
            GameObject clone;
            _suspended++;
            try
            {
                clone = CloneHierarchy(sourceGo, map);
                clone.name = sourceGo.name + "(Clone)";
                foreach (var pair in map.ToArray())
                {
                    if (pair.Key is Component c && !(c is Transform)) SceneFiller.CopyFields(c, (Component)pair.Value, map);
                }
                // Kept in world space, the clone keeps the original's world scale too (a root clone holds it as its own).
                if (parent != null && worldPositionStays) clone.transform.localScale = sourceGo.transform.lossyScale;
                if (parent != null) clone.transform.SetParent(parent, worldPositionStays);
                if (position.HasValue) clone.transform.position = position.Value;
                if (rotation.HasValue) clone.transform.rotation = rotation.Value;
                if (parent == null && !position.HasValue)
                {
                    clone.transform.position = sourceGo.transform.position;
                    clone.transform.rotation = sourceGo.transform.rotation;
                }
                if (parent != null && worldPositionStays)
                {
                    clone.transform.position = sourceGo.transform.position;
                    clone.transform.rotation = sourceGo.transform.rotation;
                }
            }
            finally
            {
                _suspended--;
            }
            if (clone.activeInHierarchy) Activate(clone);
            return (Object)map[original];
        }

        private static GameObject CloneHierarchy(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name);
            go.layer = source.layer;
            go.tag = source.tag;
            if (!source.activeSelf) go.SetActive(false);
            map[source] = go;

            var sourceTransform = source.transform;
            if (sourceTransform is RectTransform) go.AddComponent<RectTransform>();
            go.transform.CopyLocalFrom(sourceTransform);
            map[sourceTransform] = go.transform;

            foreach (var component in source.ComponentList.Skip(1))
            {
                var copy = CreateComponent(component.GetType());
                copy.Attach(go);
                go.ComponentList.Add(copy);
                map[component] = copy;
            }
            foreach (var child in sourceTransform.Children)
            {
                CloneHierarchy(child.gameObject, map).transform.SetParentSilently(go.transform);
            }
            return go;
        }

        #endregion
    }
}
