// Stand-in for Unity: UnityEngine.Object, GameObject, Component and Transform.
// Not the engine: a plain replacement written from what the game's scripts call, so that they run here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        internal readonly int id = ++lastId;
        internal bool destroyed;
        string objectName = "";
        public virtual string name { get => objectName; set => objectName = value; }

        // A destroyed object compares equal to null, as in Unity.
        static Object Live(Object o) => o is null || o.destroyed ? null : o;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(Live(a), Live(b));
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Live(o) is not null;

        public static T Instantiate<T>(T original) where T : Object => Clone(original, null, default, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Clone(original, position, rotation, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => Clone(original, position, rotation, parent);

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            // Only a GameObject is queued, and any other Object, such as a component, stays in
            // place; Unity's Destroy also removes a single component from its object.
            if (obj is GameObject go && !go.destroyed) Host.destroyQueue.Add(go);
        }

        public static void DontDestroyOnLoad(Object target) => ((target as GameObject) ?? ((Component)target).gameObject).SetScene(Host.DontDestroy);

        public static T[] FindObjectsOfType<T>() where T : Component =>
            Host.objects.Where(g => g.InPlay).SelectMany(g => g.components.OfType<T>()).ToArray();

        static T Clone<T>(T original, Vector3? position, Quaternion rotation, Transform parent) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            Host.hold++;
            var root = Copy(source, map);
            root.name = source.name + "(Clone)";
            foreach (var (from, to) in map)
                if (from is Component && from is not Transform) CopyFields(from, to, map);
            if (parent != null) root.transform.SetParent(parent, false);
            if (position != null)
            {
                root.transform.position = position.Value;
                // Only the z angle of rotation survives, because this Quaternion keeps nothing
                // else.
                root.transform.rotation = rotation;
            }
            Host.hold--;
            Host.Refresh(root);
            return (T)map[original];
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, active = source.active };
            Transform from = source.transform, to = go.transform;
            (to.localPosition, to.angle, to.localScale) = (from.localPosition, from.angle, from.localScale);
            map[source] = go;
            map[from] = to;
            foreach (var c in source.components.Skip(1)) map[c] = go.Attach(c.GetType());
            foreach (var child in from.children) Copy(child.gameObject, map).transform.SetParent(to, false);
            return go;
        }

        // Serialized fields (public or [SerializeField], not static) are copied the way Unity copies them.
        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var clone) ? clone : o;
                case Array a:
                    var array = (Array)a.Clone();
                    for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map), i);
                    return array;
                case IList list when value.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) copy.Add(CopyValue(item, map));
                    return copy;
            }
            var type = value.GetType();
            if (!type.IsClass || !type.IsDefined(typeof(SerializableAttribute)) || value is string) return value;
            var instance = Activator.CreateInstance(type);
            CopyFields(value, instance, map);
            return instance;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new();
        internal int scene;   // 0: an asset (a prefab, in no scene); Host.DontDestroy; or a loaded scene
        internal bool active = true;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            scene = Host.target;
            Host.objects.Add(this);
            Attach(typeof(Transform));
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Host.Refresh(this);
        }

        public bool CompareTag(string t) => tag == t;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();

        public T AddComponent<T>() where T : Component
        {
            var c = (T)Attach(typeof(T));
            if (c is Behaviour b && Host.hold == 0) b.Sync();
            return c;
        }

        internal Component Attach(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is Behaviour b) Host.behaviours.Add(b);
            return c;
        }

        internal void SetScene(int handle)
        {
            scene = handle;
            foreach (var child in transform.children) child.gameObject.SetScene(handle);
        }

        // Active objects of the loaded scenes only.
        public static GameObject Find(string name) => Host.objects.FirstOrDefault(g => g.name == name && g.InPlay);
        public static GameObject FindGameObjectWithTag(string tag) => Host.objects.FirstOrDefault(g => g.tag == tag && g.InPlay);

        // Active, not destroyed, and in a loaded scene rather than an asset.
        internal bool InPlay => !destroyed && scene != 0 && activeInHierarchy;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public bool CompareTag(string t) => gameObject.CompareTag(t);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();
    }

    // Only z-rotations occur. World position = parent's world position
    // + parent's rotation * (parent's lossy scale ⊙ local position).
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new();
        Transform parentTransform;
        internal float angle;   // local z rotation, degrees
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get => parentTransform; set => SetParent(value, true); }

        public Vector3 position
        {
            get => parentTransform is null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform is null ? value
                : Divide(Quaternion.Euler(0, 0, -parentTransform.WorldAngle) * (value - parentTransform.position), parentTransform.lossyScale);
        }

        public Quaternion rotation
        {
            get => Quaternion.Euler(0, 0, WorldAngle);
            set => angle = value.deg - (parentTransform?.WorldAngle ?? 0);
        }

        public Vector3 lossyScale => parentTransform is null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);
        float WorldAngle => angle + (parentTransform?.WorldAngle ?? 0);
        internal Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);

        // Keeps the world position, rotation and scale when worldPositionStays; a child takes its parent's scene.
        public void SetParent(Transform p, bool worldPositionStays)
        {
            var (pos, rot, scale) = (position, WorldAngle, lossyScale);
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                angle = rot - (p?.WorldAngle ?? 0);
                localScale = p is null ? scale : Divide(scale, p.lossyScale);
            }
            if (p != null) gameObject.SetScene(p.gameObject.scene);
            Host.Refresh(gameObject);
        }

        // Finds inactive children too.
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
                if ((t = t.children.FirstOrDefault(c => c.name == part)) is null) return null;
            return t;
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        // Self first, active objects only.
        public new T GetComponentInChildren<T>()
        {
            if (gameObject.activeInHierarchy && gameObject.GetComponent<T>() is T found) return found;
            foreach (var child in children)
                if (child.GetComponentInChildren<T>() is T inChild) return inChild;
            return default;
        }
    }
}
