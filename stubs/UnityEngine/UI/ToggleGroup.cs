// Stand-in for the Unity engine: UnityEngine.UI.ToggleGroup (at most one toggle on).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Turns a group's other toggles off; unlike Unity, it neither checks that the toggle belongs
    /// to the group nor offers allowSwitchOff.
    /// </summary>
    public class ToggleGroup : UIBehaviour
    {
        [NonSerialized] private List<Toggle> m_listToggles = new List<Toggle>();

        /// <summary>Turns the group's other toggles off.</summary>
        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle t in m_listToggles.ToArray())
            {
                if (t != toggle)
                {
                    t.isOn = false;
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
