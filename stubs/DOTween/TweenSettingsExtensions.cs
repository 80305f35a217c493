// Stand-in for DOTween (DG.Tweening): the chained settings of a tween and the building of sequences.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.m_ease = ease;
            return t;
        }

        /// <summary>Waits delay seconds before the tween starts.</summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.m_fDelay = delay;
            return t;
        }

        /// <summary>Plays the tween loops times from its start (-1: for ever).</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.m_nLoops = loops;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            t.m_objId = id;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_onComplete = action;
            return t;
        }

        /// <summary>Adds a tween at the end of the sequence.</summary>
        public static Sequence Append(this Sequence s, Tween t)
        {
            s.InsertTween(s.m_fDuration, t);
            return s;
        }

        /// <summary>Adds a tween at the same time as the one appended or inserted last.</summary>
        public static Sequence Join(this Sequence s, Tween t)
        {
            s.InsertTween(s.m_fLastInsertTime, t);
            return s;
        }

        /// <summary>Adds a callback at the end of the sequence.</summary>
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.AddCallback(callback);
            return s;
        }
    }
}
