// Stand-in for Unity's GameObject: a named node of the scene tree holding components, with activation
// (activeSelf/activeInHierarchy and the OnEnable/OnDisable messages), component look-up and SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> s_All = new List<GameObject>();

        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        private Transform m_Transform;

        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";

        public GameObject(string name) : this(name, false, true)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0, true)
        {
            foreach (Type type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type))
                {
                    AddComponent(type);
                }
            }
        }

        internal GameObject(string name, bool rect, bool active)
        {
            this.name = name;
            m_ActiveSelf = active;
            m_Transform = rect ? new RectTransform() : new Transform();
            Attach(m_Transform);
            s_All.Add(this);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.parent)
                {
                    if (!t.gameObject.m_ActiveSelf)
                    {
                        return false;
                    }
                }
                return !m_Destroyed;
            }
        }

        internal void Attach(Component component)
        {
            component.m_GameObject = this;
            m_Components.Add(component);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                if (!(m_Transform is RectTransform))
                {
                    RectTransform rect = new RectTransform();
                    rect.CopyLocalFrom(m_Transform);
                    rect.TakeTreeFrom(m_Transform);
                    m_Components[m_Components.IndexOf(m_Transform)] = rect;
                    rect.m_GameObject = this;
                    m_Transform = rect;
                }
                return m_Transform;
            }
            Component component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            if (activeInHierarchy)
            {
                EngineLoop.Awaken(component);
            }
            return component;
        }

        internal void RemoveComponent(Component component)
        {
            if (component is Transform)
            {
                return;
            }
            if (activeInHierarchy)
            {
                EngineLoop.Disable(component);
            }
            EngineLoop.Send(component, "OnDestroy");
            m_Components.Remove(component);
            component.m_Destroyed = true;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default;
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            foreach (Component c in m_Components)
            {
                if (c is T t)
                {
                    result.Add(t);
                }
            }
            return result.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            Collect(this, includeInactive, result);
            return result.ToArray();
        }

        /// <summary>The object asked is always searched; a child only when it is active itself or inactive ones are wanted.</summary>
        private static void Collect<T>(GameObject go, bool includeInactive, List<T> result)
        {
            foreach (Component c in go.m_Components)
            {
                if (c is T t)
                {
                    result.Add(t);
                }
            }
            foreach (Transform child in go.m_Transform.m_Children)
            {
                if (includeInactive || child.gameObject.m_ActiveSelf)
                {
                    Collect(child.gameObject, includeInactive, result);
                }
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            m_ActiveSelf = value;
            bool isActive = activeInHierarchy;
            if (wasActive != isActive)
            {
                EngineLoop.ActivationChanged(this, isActive);
            }
        }

        /// <summary>Calls the named method on every MonoBehaviour of this object that has it.</summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in m_Components.ToArray())
            {
                if (c is MonoBehaviour)
                {
                    EngineLoop.Send(c, methodName, value);
                }
            }
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in s_All)
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>Sends Awake and OnEnable through the tree after Instantiate, as Unity does for an active copy.</summary>
        internal void AwakeTree()
        {
            if (activeInHierarchy)
            {
                EngineLoop.ActivationChanged(this, true);
            }
        }

        internal void DestroyTree()
        {
            if (m_Destroyed)
            {
                return;
            }
            if (activeInHierarchy)
            {
                EngineLoop.ActivationChanged(this, false);
            }
            MarkDestroyed(this);
            m_Transform.SetParent(null, false);
        }

        private static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                MarkDestroyed(child.gameObject);
            }
            foreach (Component c in go.m_Components)
            {
                EngineLoop.Send(c, "OnDestroy");
                c.m_Destroyed = true;
            }
            go.m_Destroyed = true;
            s_All.Remove(go);
        }
    }
}
