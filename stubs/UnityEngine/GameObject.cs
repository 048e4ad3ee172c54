// Stand-in for UnityEngine.GameObject, Component and Transform: the object tree, component look-ups and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_active = true, m_asset, m_keepOnLoad;

        public GameObject(string name) { this.name = name; transform = (Transform)Attach(new Transform()); }

        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        public bool activeSelf { get { return m_active; } }
        public bool activeInHierarchy { get { return m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        internal bool inScene { get { return !m_asset && !m_destroyed && activeInHierarchy; } }

        public void SetActive(bool value)
        {
            bool was = inScene;
            m_active = value;
            if (inScene != was) SendActivation(!was);
        }

        /// <summary>Awake/OnEnable (or OnDisable) to the behaviours of this tree whose objects are active, in tree order.</summary>
        internal void SendActivation(bool active)
        {
            foreach (Component c in m_components.ToArray())
                if (c is MonoBehaviour b) { if (active) b.Activate(); else { b.Deactivate(); b.StopAllCoroutines(); } }
            foreach (Transform child in transform.m_children.ToArray())
                if (child.gameObject.m_active) child.gameObject.SendActivation(active);
        }

        internal Component Attach(Component c)
        {
            c.m_gameObject = this;
            m_components.Add(c);
            if (c is MonoBehaviour b) MonoBehaviour.s_live.Add(b);
            return c;
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            Component c = Attach((Component)Activator.CreateInstance(type, true));
            if (c is MonoBehaviour b && inScene) b.Activate();
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T[] GetComponents<T>() { return Cast<T>(m_components.FindAll(c => c is T)); }

        public Component GetComponentInChildren(Type type)
        {
            Component[] all = GetComponentsInChildren(type);
            return all.Length > 0 ? all[0] : null;
        }
        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var found = new List<Component>();
            Collect(type, includeInactive, found);
            return found.ToArray();
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Cast<T>(new List<Component>(GetComponentsInChildren(typeof(T), includeInactive))); }

        void Collect(Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !activeInHierarchy) return;
            found.AddRange(m_components.FindAll(type.IsInstanceOfType));
            foreach (Transform child in transform.m_children) child.gameObject.Collect(type, includeInactive, found);
        }

        static T[] Cast<T>(List<Component> list) { return list.ConvertAll(c => (T)(object)c).ToArray(); }

        /// <summary>An active scene object by name.</summary>
        public static GameObject Find(string name)
        {
            // This stub compares the whole name only, unlike Unity, where a name containing '/' is
            // followed as a path through the hierarchy.
            foreach (Object o in SceneObjects())
                if (o is GameObject go && go.name == name) return go;
            return null;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!MonoBehaviour.Deliver(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (Transform t in GetComponentsInChildren<Transform>()) received |= MonoBehaviour.Deliver(t.gameObject, methodName, parameter);
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        /// <summary>OnDisable, then OnDestroy, to every behaviour of the tree; the tree leaves its parent and the scene.</summary>
        internal void DestroyTree()
        {
            if (m_destroyed) return;
            if (inScene) SendActivation(false);
            transform.AttachTo(null);
            MarkDestroyed();
        }

        void MarkDestroyed()
        {
            foreach (Transform child in transform.m_children.ToArray()) child.gameObject.MarkDestroyed();
            foreach (Component c in m_components.ToArray()) c.DestroyComponent();
            transform.m_destroyed = m_destroyed = true;
            live.Remove(transform);
            live.Remove(this);
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject?.transform; } }
        public override string name
        {
            get { return m_gameObject != null ? m_gameObject.name : base.name; }
            set { if (m_gameObject != null) m_gameObject.name = value; else base.name = value; }
        }

        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public Component GetComponentInChildren(Type type) { return gameObject.GetComponentInChildren(type); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return gameObject.GetComponentsInChildren(type, includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }

        /// <summary>Removes the component (a behaviour gets OnDisable and OnDestroy first).</summary>
        internal virtual void DestroyComponent()
        {
            if (m_destroyed) return;
            if (this is MonoBehaviour b)
            {
                if (m_gameObject != null && m_gameObject.inScene) b.Deactivate();
                b.Destroyed();
            }
            m_gameObject?.m_components.Remove(this);
            m_destroyed = true;
            live.Remove(this);
        }
    }

    public class Transform : Component
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Transform root { get { return m_parent == null ? this : m_parent.root; } }

        /// <summary>Sets the parent keeping the world position, rotation and scale, as Unity does.</summary>
        public Transform parent
        {
            get { return m_parent; }
            set
            {
                Vector3 pos = position, scale = lossyScale;
                Quaternion rot = rotation;
                bool was = gameObject.inScene;
                AttachTo(value);
                position = pos; rotation = rot;
                Vector3 ps = value == null ? Vector3.one : value.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
                if (gameObject.inScene != was) gameObject.SendActivation(!was);
            }
        }

        static float Div(float a, float b) { return b == 0f ? a : a / b; }

        internal void AttachTo(Transform newParent)
        {
            m_parent?.m_children.Remove(this);
            m_parent = newParent;
            newParent?.m_children.Add(this);
        }

        public Vector3 lossyScale { get { return m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale); } }

        public Vector3 position
        {
            get { return m_parent == null ? localPosition : m_parent.position + m_parent.rotation * Vector3.Scale(m_parent.lossyScale, localPosition); }
            set
            {
                if (m_parent == null) { localPosition = value; return; }
                Vector3 local = Quaternion.Inverse(m_parent.rotation) * (value - m_parent.position), s = m_parent.lossyScale;
                localPosition = new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
            }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? localRotation : m_parent.rotation * localRotation; }
            set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public void Rotate(Vector3 eulerAngles) { localRotation = localRotation * Quaternion.Euler(eulerAngles); }

        /// <summary>A child by name, inactive ones included.</summary>
        public Transform Find(string name) { return m_children.Find(c => c.name == name); }

        /// <summary>
        /// Destroying a Transform does nothing in this stub, while Unity refuses it with an error
        /// and asks for the GameObject to be destroyed instead.
        /// </summary>
        internal override void DestroyComponent() { }
    }
}
