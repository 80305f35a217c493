using System.Collections.Generic;
using UnityEngine;

namespace SydaTia.Game
{
    /// <summary>
    /// Base of every dialog and panel. A dialog counts as open while it is enabled; game-play
    /// input waits for GetPops() to be 0.
    /// </summary>
    public class UIDialog : MonoBehaviour
    {
        static List<UIDialog> m_listPops = new List<UIDialog>();

        /// <summary>
        /// How many dialogs are open now.
        /// </summary>
        public static int GetPops()
        {
            // A dialog destroyed without being disabled first no longer counts.
            m_listPops.RemoveAll(dialog => dialog == null);
            return m_listPops.Count;
        }

        protected virtual void Awake()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnEnable()
        {
            if (!m_listPops.Contains(this))
            {
                m_listPops.Add(this);
            }
        }

        protected virtual void OnDisable()
        {
            m_listPops.Remove(this);
        }

        protected virtual void OnDestroy()
        {
            m_listPops.Remove(this);
        }
    }
}
