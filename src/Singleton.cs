using UnityEngine;

namespace DORLAVIA
{
    /// <summary>
    /// The one object of T: found in the scene on first use, or created on a new GameObject when
    /// there is none. Instance and instance are the same object.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T s_Instance;

        public static T Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = FindObjectOfType<T>();
                    if (s_Instance == null)
                    {
                        s_Instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                }
                return s_Instance;
            }
        }

        public static T instance
        {
            get { return Instance; }
        }
    }
}
