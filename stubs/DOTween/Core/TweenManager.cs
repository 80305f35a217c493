// Stand-in for DOTween (DG.Tweening.Core): keeps the playing tweens and moves them on each frame.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    internal static class TweenManager
    {
        private static readonly List<Tween> s_listTweens = new List<Tween>();
        private static DOTweenComponent s_updater;

        /// <summary>Starts playing a new tween from the next frame.</summary>
        public static void Add(Tween tween)
        {
            EnsureUpdater();
            s_listTweens.Add(tween);
        }

        /// <summary>One frame: every tween playing at its start moves on by the frame's scaled time.</summary>
        public static void Update(float fDeltaTime)
        {
            int nCount = s_listTweens.Count;
            for (int i = 0; i < nCount && i < s_listTweens.Count; i++)
            {
                Tween tween = s_listTweens[i];
                if (!tween.m_bActive || tween.m_sequenceParent != null)
                {
                    continue;
                }
                if (tween.IsTargetDestroyed())
                {
                    tween.KillTween(false);
                    continue;
                }
                tween.Advance(fDeltaTime);
            }
            s_listTweens.RemoveAll(tween => !tween.m_bActive || tween.m_sequenceParent != null);
        }

        /// <summary>Kills the stand-alone tweens whose id or target is objTargetOrId; returns how many.</summary>
        public static int Kill(object objTargetOrId, bool bComplete)
        {
            if (objTargetOrId == null)
            {
                return 0;
            }
            int nKilled = 0;
            foreach (Tween tween in s_listTweens.ToArray())
            {
                if (!tween.m_bActive || tween.m_sequenceParent != null)
                {
                    continue;
                }
                if (Equals(tween.m_objId, objTargetOrId) || ReferenceEquals(tween.m_objTarget, objTargetOrId))
                {
                    tween.KillTween(bComplete);
                    nKilled++;
                }
            }
            return nKilled;
        }

        /// <summary>Called when the updater object goes away (the world was reset): no tween outlives it.</summary>
        public static void Clear()
        {
            foreach (Tween tween in s_listTweens)
            {
                tween.m_bActive = false;
            }
            s_listTweens.Clear();
            s_updater = null;
        }

        private static void EnsureUpdater()
        {
            if (s_updater != null)
            {
                return;
            }
            GameObject goUpdater = new GameObject("[DOTween]");
            Object.DontDestroyOnLoad(goUpdater);
            s_updater = goUpdater.AddComponent<DOTweenComponent>();
        }
    }
}
