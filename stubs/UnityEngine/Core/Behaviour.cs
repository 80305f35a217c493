// Stand-in for the Unity engine: Behaviour (a component that can be enabled).
using System;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_bEnabled = true;
        [NonSerialized] internal bool m_bAwoken;
        [NonSerialized] internal bool m_bEnableCalled;

        public bool enabled
        {
            get { return m_bEnabled; }
            set
            {
                if (m_bEnabled == value)
                {
                    return;
                }
                m_bEnabled = value;
                if ((object)m_gameObject != null && !m_bDestroyed)
                {
                    World.RefreshBehaviour(this);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_bEnabled && (object)m_gameObject != null && m_gameObject.activeInHierarchy; }
        }

        /// <summary>Engine-side reactions of the stand-in's own components (not the scripts' messages).</summary>
        internal virtual void EngineOnEnable() { }
        internal virtual void EngineOnDisable() { }
    }
}
