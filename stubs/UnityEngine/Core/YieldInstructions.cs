// Stand-in for the Unity engine: what a coroutine may yield.
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Unity derives this from YieldInstruction; this stub has no base class.
    /// </summary>
    public sealed class WaitForSeconds
    {
        internal float m_fSeconds;

        public WaitForSeconds(float seconds)
        {
            m_fSeconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext() { return keepWaiting; }

        public void Reset() { }
    }
}
