// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour and Transform, with the lifecycle the game relies on (see Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public class Object
    {
        static int nextId = 1;
        internal bool destroyed;
        internal readonly int instanceId = nextId++;
        string objectName = string.Empty;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return o != null; }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

        public override int GetHashCode() { return instanceId; }

        /// <summary>
        /// Gives back the bare name, whereas Unity's Object.ToString adds the type in parentheses
        /// after the name.
        /// </summary>
        public override string ToString() { return name; }

        internal virtual Object Copy() { return (Object)MemberwiseClone(); }

        public static Object Instantiate(Object original)
        {
            return Engine.Clone(original, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Engine.Clone(original, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Engine.Clone(original, null, null);
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if ((object)obj != null) Engine.ScheduleDestroy(obj, t);
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.ActiveObjects().OfType<T>().ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return Engine.ActiveObjects().Where(type.IsInstanceOfType).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        bool active = true;
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            isAsset = Engine.MakingAssets;
            AddComponentInternal(new Transform());
            if (!isAsset) Engine.Register(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == active) return;
            bool before = activeInHierarchy;
            active = value;
            bool after = activeInHierarchy;
            if (before != after) Engine.ActiveChanged(this, after);
        }

        internal Component AddComponentInternal(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            AddComponentInternal(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return transform.CollectInChildren<T>(includeInactive); }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
            internal set { owner = value; }
        }

        public Transform transform { get { return owner == null ? null : owner.transform; } }

        public override string name
        {
            get { return owner == null ? base.name : owner.name; }
            set { if (owner == null) base.name = value; else owner.name = value; }
        }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }

        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }

        public T[] GetComponentsInChildren<T>() { return transform.CollectInChildren<T>(false); }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                Engine.EnabledChanged(this);
            }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly MonoBehaviour owner;
        internal Func<bool> waitUntil;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool enableCalled;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines) c.done = true;
        }

        public void Invoke(string methodName, float time) { Engine.ScheduleInvoke(this, methodName, time); }
    }

    public class Transform : Component, IEnumerable
    {
        [SerializeField] Vector3 localPos = Vector3.zero;
        [SerializeField] Quaternion localRot = Quaternion.identity;
        [SerializeField] Vector3 localScl = Vector3.one;
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if ((object)newParent == parentTransform) return;
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            bool before = owner.activeInHierarchy;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
                if (newParent.owner.isAsset) owner.isAsset = true;
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
                localScl = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            bool after = owner.activeInHierarchy;
            if (before != after) Engine.ActiveChanged(owner, after);
        }

        static float Div(float a, float b) { return b == 0f ? a : a / b; }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
            set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
            set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set
            {
                Vector3 axis = Vector3.Cross(Vector3.up, value);
                float angle = Mathf.Atan2(axis.magnitude, Vector3.Dot(Vector3.up, value)) * Mathf.Rad2Deg;
                rotation = axis.sqrMagnitude > 0f ? Quaternion.AngleAxis(angle, axis) : (value.y < 0f ? Quaternion.Euler(180f, 0f, 0f) : Quaternion.identity);
            }
        }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
        }

        public void Rotate(Vector3 eulerAngles) { localRot = localRot * Quaternion.Euler(eulerAngles); }

        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

        public void Rotate(Vector3 axis, float angle) { localRot = localRot * Quaternion.AngleAxis(angle, axis); }

        public Transform GetChild(int index) { return children[index]; }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.children.FirstOrDefault(c => !c.destroyed && c.owner.name == part);
                if (current == null) return null;
            }
            return current;
        }

        public Transform FindChild(string path) { return Find(path); }

        public IEnumerator GetEnumerator() { return children.Where(c => !c.destroyed).ToList().GetEnumerator(); }

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform c in children.ToArray())
            {
                foreach (Transform d in c.SelfAndDescendants()) yield return d;
            }
        }

        internal T[] CollectInChildren<T>(bool includeInactive)
        {
            return SelfAndDescendants()
                .Where(t => includeInactive || t.owner.activeInHierarchy)
                .SelectMany(t => t.owner.GetComponents<T>())
                .ToArray();
        }
    }
}
