/*
 * Generic base for lazily created singletons built on MonoSingleton. S creates the instance
 * through MonoSingleton.CreateMonoSingleton<T> on first access and caches it. OnDestroy clears the
 * cache, so a later access creates a new instance.
 */
using UnityEngine;

namespace Ixberex
{
    public abstract class TMonoSingleton<T> : MonoSingleton, ISingleton where T : TMonoSingleton<T>
    {
        /// <summary>
        /// Static per closed type T, so each subclass keeps its own instance.
        /// </summary>
        static T m_Instance = null;
        static object s_lock = new object();

        protected TMonoSingleton()
        {
        }

        public static T S
        {
            get
            {
                // The outer check skips the lock once the instance exists; the inner check stops
                // two threads that both saw null from creating it twice.
                if (m_Instance == null)
                {
                    lock (s_lock)
                    {
                        if (m_Instance == null)
                        {
                            m_Instance = MonoSingleton.CreateMonoSingleton<T>();
                        }
                    }
                }
                return m_Instance;
            }
        }

        void OnDestroy()
        {
            if (m_Instance != null)
            {
                // Destroys the component, then resets the field.
                GameObject.Destroy(m_Instance);
                m_Instance = null;
            }
        }

        public virtual void OnSingletonInit()
        {
        }

    }

}
