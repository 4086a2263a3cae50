// Stand-in for the Unity engine's player loop and scene management: it keeps the scene's objects,
// calls the scripts' lifecycle methods by name (Awake, OnEnable, Start, FixedUpdate, Update,
// LateUpdate, OnDisable, OnDestroy), runs Invoke and coroutines, clones prefabs, destroys at the
// end of the frame and loads the scenes that the host registers. Not part of Unity's API: the host
// and the other stand-ins drive the engine through this class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Advances the simulated world in fixed frames of 1/60 second. Each Step runs the BeforeUpdate
    /// handlers and any pending Start calls. It then runs as many FixedUpdate and rigidbody passes
    /// as fixed time lags behind game time, followed by Update, coroutines, due Invokes and
    /// LateUpdate. It ends with due destroys and any requested scene load. Objects created inside
    /// Deferred, as during a scene build or a Clone, get Awake and OnEnable only when the outermost
    /// Deferred ends, in creation order, so fields copied into clones are set before those calls.
    /// Lifecycle methods are looked up by name through a cache and run by reflection, and their
    /// exceptions are logged rather than thrown.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        /// <summary>Fired at the start of every frame; stand-ins deliver their network messages here.</summary>
        public static event Action BeforeUpdate;

        /// <summary>While true, new GameObjects are assets (prefabs) outside the scene.</summary>
        public static bool MakingAssets;

        /// <summary>Host name to "http://127.0.0.1:port", applied by WWW.</summary>
        public static readonly Dictionary<string, string> HostMap = new Dictionary<string, string>();

        public static bool Quiet;
        public static bool QuitRequested;

        static string dataFolder;
        public static string DataFolder
        {
            get { return dataFolder; }
            set { dataFolder = value; PlayerPrefs.Load(); }
        }

        class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public double due;
        }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        static readonly List<GameObject> pending = new List<GameObject>();
        static int deferDepth;
        static string sceneToLoad;
        internal static string loadedScene = string.Empty;

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        public static void RegisterResource(string name, Object asset) { resources[name] = asset; }

        internal static Object LoadResource(string name)
        {
            Object asset;
            if (resources.TryGetValue(name, out asset)) return asset;
            // A name with no registered asset gives a 1x1 texture bearing that name, unlike
            // Unity's Resources.Load, which returns null for a missing asset.
            Texture2D placeholder = new Texture2D(1, 1);
            placeholder.name = name;
            return placeholder;
        }

        public static void SetPointer(Vector3 screenPosition, bool down) { Input.SetPointer(screenPosition, down); }

        internal static void RequestLoad(string name) { sceneToLoad = name; }

        /// <summary>Replaces the scene with the one registered under the name, now.</summary>
        public static void LoadScene(string name)
        {
            Action build;
            if (!scenes.TryGetValue(name, out build)) throw new UnityException("Scene '" + name + "' is not registered");
            foreach (GameObject root in objects.Where(o => o.transform.parent == null).ToArray())
            {
                DestroyNow(root);
            }
            loadedScene = name;
            Deferred(build);
        }

        /// <summary>Runs the action with the lifecycle held back, then wakes the new active objects in creation order.</summary>
        internal static void Deferred(Action action)
        {
            deferDepth++;
            try { action(); }
            finally { deferDepth--; }
            if (deferDepth > 0) return;
            while (pending.Count > 0)
            {
                GameObject[] batch = pending.ToArray();
                pending.Clear();
                foreach (GameObject go in batch)
                {
                    if (!go.destroyed && go.activeInHierarchy) Activate(go);
                }
            }
        }

        public static void Run(float seconds)
        {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime));
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        public static void Step()
        {
            Time.BeginFrame(FrameTime);
            Input.BeginFrame();
            try { BeforeUpdate?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }

            CallStarts();
            while (Time.fixedTimeD + Time.fixedDeltaTime <= Time.timeD + 1e-9)
            {
                Time.BeginFixed();
                foreach (MonoBehaviour b in Running()) Call(b, "FixedUpdate");
                foreach (Rigidbody body in bodies.ToArray())
                {
                    if (!body.destroyed && body.gameObject.activeInHierarchy) body.Integrate(Time.fixedDeltaTime);
                }
                Time.EndFixed();
            }
            foreach (MonoBehaviour b in Running()) Call(b, "Update");
            RunCoroutines();
            RunInvocations();
            foreach (MonoBehaviour b in Running()) Call(b, "LateUpdate");

            foreach (KeyValuePair<Object, double> entry in destroyQueue.ToArray())
            {
                if (entry.Value <= Time.timeD)
                {
                    destroyQueue.Remove(entry);
                    DestroyNow(entry.Key);
                }
            }
            if (sceneToLoad != null)
            {
                string name = sceneToLoad;
                sceneToLoad = null;
                LoadScene(name);
            }
            Input.EndFrame();
            PlayerPrefs.Flush();
        }

        static IEnumerable<MonoBehaviour> Running()
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.destroyed && b.started && b.enabled && b.gameObject.activeInHierarchy) yield return b;
            }
        }

        static void CallStarts()
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.started && !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    IEnumerator routine = Call(b, "Start") as IEnumerator;
                    if (routine != null) StartCoroutine(b, routine);
                }
            }
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            if (deferDepth > 0) pending.Add(go);
        }

        internal static void ComponentAdded(Component c)
        {
            GameObject go = c.gameObject;
            if (go.isAsset) return;
            if (c is Rigidbody body) bodies.Add(body);
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null) return;
            behaviours.Add(b);
            if (deferDepth == 0 && go.activeInHierarchy) Wake(b);
        }

        static void Activate(GameObject go)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (!b.destroyed && go.activeInHierarchy) Wake(b);
            }
        }

        static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.enableCalled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.enableCalled = true;
                Call(b, "OnEnable");
            }
        }

        static void Sleep(MonoBehaviour b)
        {
            if (b.enableCalled)
            {
                b.enableCalled = false;
                Call(b, "OnDisable");
            }
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (go.isAsset || deferDepth > 0) return;
            if (nowActive) Activate(go);
            else
            {
                foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
                {
                    Sleep(b);
                    b.StopAllCoroutines();
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf && !child.destroyed) ActiveChanged(child.gameObject, nowActive);
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            MonoBehaviour b = behaviour as MonoBehaviour;
            if (b == null || b.gameObject == null || b.gameObject.isAsset || deferDepth > 0) return;
            if (!b.gameObject.activeInHierarchy) return;
            if (b.enabled) Wake(b);
            else Sleep(b);
        }

        internal static IEnumerable<Object> ActiveObjects()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                yield return go;
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed) yield return c;
                }
            }
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "." + name;
            MethodInfo found;
            if (methodCache.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == 0);
                if (found != null) break;
            }
            methodCache[key] = found;
            return found;
        }

        internal static object Call(MonoBehaviour b, string name)
        {
            MethodInfo method = FindMethod(b.GetType(), name);
            return method == null ? null : Invoke(b, method, null);
        }

        static object Invoke(MonoBehaviour b, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine)
        {
            if (routine == null) return null;
            if (b.gameObject == null || !b.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + b.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(b, routine);
            b.coroutines.Add(c);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            c.waitUntil = null;
            while (!c.done && c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                    c.stack.Clear();
                    break;
                }
                if (!more)
                {
                    c.stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                long frame = Time.frameCount;
                if (yielded is WaitForSeconds wait)
                {
                    double due = Time.timeD + wait.seconds;
                    c.waitUntil = () => Time.timeD >= due;
                }
                else if (yielded is WWW www) c.waitUntil = () => www.isDone;
                else if (yielded is Coroutine other) c.waitUntil = () => other.done;
                else c.waitUntil = () => Time.frameCount > frame;
                return;
            }
            Finish(c);
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
            c.owner.coroutines.Remove(c);
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.owner.destroyed) Finish(c);
                else if (c.waitUntil == null || c.waitUntil()) Advance(c);
            }
        }

        internal static void ScheduleInvoke(MonoBehaviour b, string method, float delay)
        {
            invocations.Add(new Invocation { target = b, method = method, due = Time.timeD + delay });
        }

        static void RunInvocations()
        {
            foreach (Invocation i in invocations.OrderBy(i => i.due).ToArray())
            {
                if (i.due > Time.timeD) continue;
                invocations.Remove(i);
                if (!i.target.destroyed) Call(i.target, i.method);
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.timeD + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                Transform[] all = go.transform.SelfAndDescendants().ToArray();
                foreach (Transform t in all)
                {
                    foreach (MonoBehaviour b in t.gameObject.components.OfType<MonoBehaviour>().ToArray()) Sleep(b);
                }
                foreach (Transform t in all)
                {
                    foreach (Component c in t.gameObject.components.ToArray()) DestroyComponent(c);
                    t.gameObject.destroyed = true;
                    objects.Remove(t.gameObject);
                }
                if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
                return;
            }
            Component component = obj as Component;
            if (component != null)
            {
                // Destroying a Transform silently does nothing here, whereas Unity refuses it and
                // logs an error telling the caller to destroy the GameObject instead.
                if (component is Transform) return;
                if (component is MonoBehaviour mb) Sleep(mb);
                DestroyComponent(component);
                component.gameObject.components.Remove(component);
                return;
            }
            obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null)
            {
                if (b.awoken) Call(b, "OnDestroy");
                behaviours.Remove(b);
                foreach (Coroutine routine in b.coroutines.ToArray()) Finish(routine);
                invocations.RemoveAll(i => i.target == (object)b);
            }
            if (c is Rigidbody body) bodies.Remove(body);
            c.destroyed = true;
        }

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return original.Copy();
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = null;
            Deferred(() =>
            {
                root = CopyTree(source, null, map);
                foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                {
                    if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
                }
                root.name = source.name + "(Clone)";
                if (position.HasValue) root.transform.position = position.Value;
                if (rotation.HasValue) root.transform.rotation = rotation.Value;
            });
            return original is Component ? map[original] : root;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.layer = source.layer;
            if (!source.activeSelf) copy.SetActive(false);
            map[source] = copy;
            map[source.transform] = copy.transform;
            if (parent != null)
            {
                copy.transform.parentTransform = parent;
                parent.children.Add(copy.transform);
            }
            foreach (Component c in source.components.Skip(1).Where(c => !c.destroyed).ToArray())
            {
                Component clone = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.AddComponentInternal(clone);
                ComponentAdded(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform.children.Where(t => !t.destroyed).ToArray())
            {
                CopyTree(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!Serializable(f.FieldType)) continue;
                    f.SetValue(to, MapValue(f.GetValue(from), map));
                }
            }
        }

        static bool Serializable(Type type)
        {
            if (typeof(Delegate).IsAssignableFrom(type)) return false;
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(type)) return true;
            if (type.IsArray) return Serializable(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(type.GetGenericArguments()[0]);
            return type.IsSerializable && !typeof(IDictionary).IsAssignableFrom(type);
        }

        static object MapValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(MapValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(MapValue(item, map));
                return copy;
            }
            // Any other serializable class instance is passed on as the same reference, so the
            // original and the clone share it, whereas Unity's Instantiate gives the clone its own
            // copy of such a field.
            return value;
        }
    }
}
