// Stand-in for the Unity engine: UnityEngine.GameObject (components, active state, child transforms, messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        readonly Transform m_Transform;
        bool m_ActiveSelf = true;
        internal bool m_InScene;   // false for a prefab template (an asset), true for objects of the scene

        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            m_InScene = Engine.s_LoadingAsset == 0;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (m_InScene) Engine.s_Objects.Add(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                {
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Sends no OnEnable or OnDisable to the behaviours, unlike Unity, which calls them when
        /// this changes their object's active state in the hierarchy.
        /// </summary>
        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            if (!value) Engine.StopCoroutinesUnder(this);
            else if (activeInHierarchy) foreach (Animator a in GetComponentsInChildren<Animator>(false)) a.Rebind();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return m_Transform;
            if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
            {
                Debug.LogError("AddComponent: '" + componentType.Name + "' is not a component that can be added.");
                return null;
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            // Sends no Awake or OnEnable here, unlike Unity, which calls them during AddComponent
            // on an active object; Attach only marks the behaviour awoken, and Start comes later
            // from Engine.Frame.
            Attach(c);
            // Components that Unity adds with their owner (RequireComponent).
            if (c is TextMesh && GetComponent<MeshRenderer>() == null) AddComponent(typeof(MeshRenderer));
            if (c is ParticleSystem && GetComponent<ParticleSystemRenderer>() == null) AddComponent(typeof(ParticleSystemRenderer));
            return c;
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            if (m_InScene) Engine.Register(c);
            if (m_InScene && c is MonoBehaviour mb && activeInHierarchy) mb.m_Awoken = true;
        }

        public T GetComponent<T>() where T : Component { return GetComponent(typeof(T)) as T; }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            List<T> list = new List<T>();
            Collect(m_Transform, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> list) where T : Component
        {
            if (!includeInactive && !t.m_GameObject.activeInHierarchy) return;
            foreach (Component c in t.m_GameObject.m_Components)
            {
                if (!c.m_Destroyed && c is T x) list.Add(x);
            }
            foreach (Transform child in t.m_Children) Collect(child, includeInactive, list);
        }

        // Calls the method of that name on every MonoBehaviour of this object (private ones too);
        // Unity logs an error when no component has it.
        public void SendMessage(string methodName) { SendMessage(methodName, null); }

        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (Component c in m_Components.ToArray())
            {
                if (c is MonoBehaviour mb && !c.m_Destroyed)
                {
                    received |= Messages.Send(mb, methodName, value);
                }
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // The Unity 4 shortcut properties.
        public Camera camera { get { return GetComponent<Camera>(); } }
    }
}
