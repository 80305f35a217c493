// Stand-in for the Unity engine: UnityEngine.UI.ToggleGroup (at most one toggle on).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ToggleGroup : UIBehaviour
    {
        internal bool m_bAllowSwitchOff;
        [NonSerialized] private List<Toggle> m_listToggles = new List<Toggle>();

        public bool allowSwitchOff
        {
            get { return m_bAllowSwitchOff; }
            set { m_bAllowSwitchOff = value; }
        }

        /// <summary>Turns the group's other toggles off.</summary>
        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            foreach (Toggle t in m_listToggles.ToArray())
            {
                if (t == toggle)
                {
                    continue;
                }
                if (sendCallback)
                {
                    t.isOn = false;
                }
                else
                {
                    t.SetIsOnWithoutNotify(false);
                }
            }
        }

        public void RegisterToggle(Toggle toggle)
        {
            if (Refs.IndexOf(m_listToggles, toggle) < 0)
            {
                m_listToggles.Add(toggle);
            }
        }

        public void UnregisterToggle(Toggle toggle)
        {
            Refs.Remove(m_listToggles, toggle);
        }

        public bool AnyTogglesOn()
        {
            return m_listToggles.Exists(t => t.isOn);
        }
    }
}
