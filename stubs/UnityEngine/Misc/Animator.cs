// Stand-in for the Unity engine: Animator (states kept; a placeholder clip per state may call animation events).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        /// <summary>An animation event: at a time of its clip, a method of the object is called (with an optional argument).</summary>
        [Serializable]
        internal sealed class ClipEvent
        {
            internal float m_fTime;
            internal string m_strMethod;
            internal object m_argument;
        }

        /// <summary>The host's placeholder clip of a state: its length and its events in time order.</summary>
        [Serializable]
        internal sealed class StateClip
        {
            internal string m_strState;
            internal float m_fLength;
            internal List<ClipEvent> m_listEvents = new List<ClipEvent>();
        }

        private static List<Animator> s_listPlaying = new List<Animator>();

        internal List<StateClip> m_listClips = new List<StateClip>();
        internal string m_strDefaultState;
        [NonSerialized] private string m_strState;
        [NonSerialized] private float m_fStateTime;
        [NonSerialized] private int m_nNextEvent;

        public float speed { get; set; } = 1f;

        internal string CurrentState { get { return m_strState; } }

        internal static void Reset()
        {
            s_listPlaying = new List<Animator>();
        }

        internal void SetClip(string strState, float fLength, bool bDefault)
        {
            StateClip clip = Clip(strState);
            if (clip == null)
            {
                clip = new StateClip();
                clip.m_strState = strState;
                m_listClips.Add(clip);
            }
            clip.m_fLength = fLength;
            if (bDefault)
            {
                m_strDefaultState = strState;
            }
        }

        internal void AddEvent(string strState, float fTime, string strMethod, object argument)
        {
            StateClip clip = Clip(strState);
            if (clip == null)
            {
                SetClip(strState, fTime, false);
                clip = Clip(strState);
            }
            ClipEvent e = new ClipEvent();
            e.m_fTime = fTime;
            e.m_strMethod = strMethod;
            e.m_argument = argument;
            int i = clip.m_listEvents.FindLastIndex(x => x.m_fTime <= fTime);
            clip.m_listEvents.Insert(i + 1, e);
        }

        public void Play(string stateName)
        {
            Play(stateName, -1, 0f);
        }

        /// <summary>Enters the state at a normalized time (0 = its start); events before that time are skipped.</summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            // This stub ignores the layer argument. Unity's Animator uses it to choose the layer,
            // and -1 there means the first layer that has the named state.
            m_strState = stateName;
            StateClip clip = Clip(stateName);
            m_fStateTime = clip == null ? 0f : Mathf.Max(0f, normalizedTime) * clip.m_fLength;
            m_nNextEvent = 0;
            while (clip != null && m_nNextEvent < clip.m_listEvents.Count && clip.m_listEvents[m_nNextEvent].m_fTime < m_fStateTime)
            {
                m_nNextEvent++;
            }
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

        /// <summary>Advances the states; the events whose time has come are sent to the object (SendMessage).</summary>
        internal static void Tick()
        {
            foreach (Animator a in s_listPlaying.ToArray())
            {
                if (!a.m_bDestroyed && a.m_strState != null)
                {
                    a.Advance(Time.deltaTime * a.speed);
                }
            }
        }

        private void Advance(float dt)
        {
            string strState = m_strState;
            m_fStateTime += dt;
            StateClip clip = Clip(strState);
            while (clip != null && m_strState == strState && m_nNextEvent < clip.m_listEvents.Count
                && clip.m_listEvents[m_nNextEvent].m_fTime <= m_fStateTime && !m_bDestroyed)
            {
                ClipEvent e = clip.m_listEvents[m_nNextEvent++];
                if (e.m_argument == null)
                {
                    // In this stub, an event whose method no component defines is dropped
                    // silently. Unity logs an error that the AnimationEvent has no receiver.
                    m_gameObject.SendMessage(e.m_strMethod, SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    m_gameObject.SendMessage(e.m_strMethod, e.m_argument, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }
}
