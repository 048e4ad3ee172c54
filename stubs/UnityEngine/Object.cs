// Stand-in for UnityEngine.Object (the Unity engine is not here): names, the destroyed-equals-null rule,
// Instantiate (a deep copy with references inside the copied tree pointing at the copies), Destroy, DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal static readonly List<Object> live = new List<Object>();
        static readonly List<Object> s_pendingDestroy = new List<Object>();

        internal bool m_destroyed;
        string m_name = "";

        public Object() { live.Add(this); }

        public virtual string name { get { return m_name; } set { m_name = value; } }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && this == null; }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.m_destroyed, bNull = (object)b == null || b.m_destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }

        /// <summary>Scene objects (not assets nor parts of one, not destroyed) whose game object is active, for the Find family.</summary>
        internal static IEnumerable<Object> SceneObjects()
        {
            foreach (Object o in live.ToArray())
            {
                GameObject go = o is GameObject g ? g : o is Component c ? c.gameObject : null;
                if (!o.m_destroyed && (go == null || (!go.transform.root.gameObject.m_asset && go.activeInHierarchy))) yield return o;
            }
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in SceneObjects())
                if (type.IsInstanceOfType(o)) return o;
            return null;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is GameObject g ? g : target is Component c ? c.gameObject : null;
            // For a child object this marks the whole tree from its root; Unity applies
            // DontDestroyOnLoad only to root objects (or components on them) and logs a warning
            // for others.
            if (go != null) go.transform.root.gameObject.m_keepOnLoad = true;
        }

        /// <summary>Unity destroys at the end of the frame; the frame driver calls FlushDestroyed then.</summary>
        public static void Destroy(Object obj)
        {
            if (obj != null && !s_pendingDestroy.Contains(obj)) s_pendingDestroy.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Component c) c.DestroyComponent();
            else { obj.m_destroyed = true; live.Remove(obj); }
        }

        internal static void FlushDestroyed()
        {
            Object[] pending = s_pendingDestroy.ToArray();
            s_pendingDestroy.Clear();
            foreach (Object o in pending) DestroyImmediate(o);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // The clone is moved only after Instantiate(original) has already run SendActivation
            // on the new tree, so anything sent during that step sees the copied local values; in
            // Unity the object is placed before Awake and OnEnable run.
            Object clone = Instantiate(original);
            Transform t = clone is GameObject g ? g.transform : (clone as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return clone;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        public static Object Instantiate(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original is GameObject g ? g : (original as Component)?.gameObject;
            if (source == null)
            {
                // MemberwiseClone is shallow, so arrays, lists and other references held by this
                // copy stay shared with the original, whereas Unity's Instantiate gives the copy
                // its own copies of serialized arrays and lists.
                Object copy = (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                live.Add(copy);
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(source, null, map);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            if (root.activeInHierarchy) root.SendActivation(true);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { m_active = source.m_active, layer = source.layer };
            Transform t = go.transform, s = source.transform;
            if (parent != null) t.AttachTo(parent);
            t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
            map[source] = go; map[s] = t;
            foreach (Component c in source.m_components)
                if (!(c is Transform)) map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (Transform child in s.m_children.ToArray()) CloneTree(child.gameObject, t, map);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).m_enabled = b.m_enabled;
            // Every instance field below the Unity base classes is copied, private ones without
            // SerializeField too, whenever Copies accepts its type; Unity copies only serialized
            // fields and leaves the rest at their constructed values.
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Copies(f.FieldType)) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        /// <summary>As Unity, a copy keeps its own (constructed) delegates and dictionaries; arrays and lists are copied.</summary>
        static bool Copies(Type t)
        {
            return !typeof(Delegate).IsAssignableFrom(t) && (t == typeof(string) || t.IsArray || !typeof(IEnumerable).IsAssignableFrom(t)
                || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return o != null && map.TryGetValue(o, out Object mapped) ? mapped : v;
            if (v is Array a)
            {
                Array copy = (Array)a.Clone();
                for (int i = 0; a.Rank == 1 && !a.GetType().GetElementType().IsValueType && i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            return v;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
