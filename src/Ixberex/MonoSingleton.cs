using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Base of the MonoBehaviour singletons; creates their instances.
    /// </summary>
    public abstract class MonoSingleton : MonoBehaviour
    {
        static bool m_bApplicationQuitting = false;

        /// <summary>
        /// Returns the instance of K in the scene if there is one, otherwise a new object kept
        /// across scene loads that carries K. Gives null once the application is quitting, so no
        /// new object is made while everything is being torn down.
        /// </summary>
        public static K CreateMonoSingleton<K>() where K : MonoBehaviour, ISingleton
        {
            if (m_bApplicationQuitting)
            {
                return null;
            }

            K instance = Object.FindObjectOfType<K>();
            if (instance == null)
            {
                GameObject goSingleton = new GameObject(typeof(K).Name);
                Object.DontDestroyOnLoad(goSingleton);
                instance = goSingleton.AddComponent<K>();
            }
            instance.OnSingletonInit();
            return instance;
        }

        protected virtual void OnApplicationQuit()
        {
            m_bApplicationQuitting = true;
        }
    }
}
