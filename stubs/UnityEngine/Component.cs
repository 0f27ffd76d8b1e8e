// Stand-in for Unity's Component and Behaviour: what is attached to a GameObject, with the look-ups that forward to it.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.transform;

        public override string name
        {
            get => m_GameObject != null ? m_GameObject.name : base.name;
            set
            {
                if (m_GameObject != null)
                {
                    m_GameObject.name = value;
                }
                else
                {
                    base.name = value;
                }
            }
        }

        public string tag => m_GameObject.tag;

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        private bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (gameObject != null && gameObject.activeInHierarchy)
                {
                    if (value)
                    {
                        EngineLoop.Enable(this);
                    }
                    else
                    {
                        EngineLoop.Disable(this);
                    }
                }
            }
        }

        public bool isActiveAndEnabled => m_Enabled && gameObject != null && gameObject.activeInHierarchy;
    }
}
