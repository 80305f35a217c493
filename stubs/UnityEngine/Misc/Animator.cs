// Stand-in for the Unity engine: Animator (states kept; a placeholder clip per state may call an animation event).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        /// <summary>The host's placeholder clip of a state: its length and the method its event calls at the end.</summary>
        [Serializable]
        internal sealed class StateClip
        {
            internal string m_strState;
            internal float m_fLength;
            internal string m_strEventMethod;
        }

        private static List<Animator> s_listPlaying = new List<Animator>();

        internal List<StateClip> m_listClips = new List<StateClip>();
        internal string m_strDefaultState;
        [NonSerialized] private string m_strState;
        [NonSerialized] private float m_fStateTime;
        [NonSerialized] private bool m_bEventSent;

        public float speed { get; set; } = 1f;

        internal string CurrentState { get { return m_strState; } }

        internal static void Reset()
        {
            s_listPlaying = new List<Animator>();
        }

        internal void SetClip(string strState, float fLength, string strEventMethod, bool bDefault)
        {
            m_listClips.RemoveAll(c => c.m_strState == strState);
            StateClip clip = new StateClip();
            clip.m_strState = strState;
            clip.m_fLength = fLength;
            clip.m_strEventMethod = strEventMethod;
            m_listClips.Add(clip);
            if (bDefault)
            {
                m_strDefaultState = strState;
            }
        }

        public void Play(string stateName)
        {
            Play(stateName, -1, 0f);
        }

        public void Play(string stateName, int layer)
        {
            Play(stateName, layer, 0f);
        }

        /// <summary>Enters the state at a normalized time (0 = its start).</summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_strState = stateName;
            StateClip clip = Clip(stateName);
            m_fStateTime = clip == null ? 0f : Mathf.Max(0f, normalizedTime) * clip.m_fLength;
            m_bEventSent = false;
        }

        private StateClip Clip(string strState)
        {
            return m_listClips.Find(c => c.m_strState == strState);
        }

        internal override void EngineOnEnable()
        {
            if (m_strState == null && m_strDefaultState != null)
            {
                Play(m_strDefaultState);
            }
            s_listPlaying.Add(this);
        }

        internal override void EngineOnDisable()
        {
            Refs.Remove(s_listPlaying, this);
            if (!m_gameObject.activeInHierarchy)
            {
                m_strState = null;
            }
        }

        /// <summary>Advances the states; a clip that has played its length calls its event once (SendMessage).</summary>
        internal static void Tick()
        {
            foreach (Animator a in s_listPlaying.ToArray())
            {
                if (a.m_bDestroyed || a.m_strState == null)
                {
                    continue;
                }
                a.m_fStateTime += Time.deltaTime * a.speed;
                StateClip clip = a.Clip(a.m_strState);
                if (clip == null || a.m_bEventSent || a.m_fStateTime < clip.m_fLength)
                {
                    continue;
                }
                a.m_bEventSent = true;
                if (!string.IsNullOrEmpty(clip.m_strEventMethod))
                {
                    a.m_gameObject.SendMessage(clip.m_strEventMethod, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }
}
