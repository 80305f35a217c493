using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Base of the MonoBehaviour singletons; creates their instances.
    /// </summary>
    public abstract class MonoSingleton : MonoBehaviour
    {
        static bool m_bApplicationQuit = false;
        static int m_nQuitFrame;

        /// <summary>
        /// The application tears its objects down in the frame it quits in; a world that runs
        /// frames again afterwards (a fresh one) is no longer quitting.
        /// </summary>
        static bool IsApplicationQuitting
        {
            get { return m_bApplicationQuit && Time.frameCount == m_nQuitFrame; }
        }

        /// <summary>
        /// Returns the instance of K in the scene if there is one, otherwise a new object kept
        /// across scene loads that carries K. Gives null once the application is quitting, so no
        /// new object is made while everything is being torn down.
        /// </summary>
        public static K CreateMonoSingleton<K>() where K : MonoBehaviour, ISingleton
        {
            if (IsApplicationQuitting)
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
            m_bApplicationQuit = true;
            m_nQuitFrame = Time.frameCount;
        }
    }
}
