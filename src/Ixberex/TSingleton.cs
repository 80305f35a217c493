namespace Ixberex
{
    /// <summary>
    /// Plain-class singleton: the single instance of T is created on first access to S.
    /// T must be the deriving class itself, with a public parameterless constructor.
    /// </summary>
    public class TSingleton<T> where T : TSingleton<T>, new()
    {
        static T m_Instance = null;
        static object s_lock = new object();

        protected TSingleton()
        {
        }

        public static T S
        {
            get
            {
                if (m_Instance == null)
                {
                    lock (s_lock)
                    {
                        if (m_Instance == null)
                        {
                            m_Instance = new T();
                        }
                    }
                }
                return m_Instance;
            }
        }
    }
}
