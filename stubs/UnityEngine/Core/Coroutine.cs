// Stand-in for the Unity engine: Coroutine (a running IEnumerator of a script).
using System.Collections;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal object m_wait;
        internal float m_fResumeAt;
        internal int m_nYieldFrame;
        internal bool m_bDone;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_routine = routine;
        }
    }
}
