// Stands in for the DOTween library's extension classes: settings, sequence building, control and component shortcuts.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetId<T>(this T t, object id) where T : Tween { if (t != null) t.id = id; return t; }

        public static T SetTarget<T>(this T t, object target) where T : Tween { if (t != null) t.target = target; return t; }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t != null) t.ease = ease; return t; }

        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween
        {
            if (t != null) { t.ease = ease; t.amplitude = amplitude; t.period = period; }
            return t;
        }

        /// <summary>-1 repeats forever.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween { if (t != null) t.loops = loops < 0 ? -1 : System.Math.Max(1, loops); return t; }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }

        public static Sequence Append(this Sequence s, Tween t) => s.Add(s.End, t, null);

        public static Sequence AppendInterval(this Sequence s, float interval) => s.Grow(interval);

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) => s.Add(s.End, null, callback);
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween for good; with complete it first jumps to its end and calls OnComplete.</summary>
        public static void Kill(this Tween t, bool complete = false) => t?.Stop(complete);

        public static T Pause<T>(this T t) where T : Tween { if (t != null) t.playing = false; return t; }

        public static T Play<T>(this T t) where T : Tween { if (t != null) t.playing = true; return t; }

        public static bool IsActive(this Tween t) => t != null && !t.killed;

        public static bool IsComplete(this Tween t) => t != null && t.complete;
    }

    public static class ShortcutExtensions
    {
        /// <summary>Pauses the tweens whose target is the component, its transform or its GameObject.</summary>
        public static int DOPause(this Component c) => DOTween.Each(t => IsOf(t, c), t => t.playing = false);

        static bool IsOf(Tween t, Component c)
            => t.target != null && (ReferenceEquals(t.target, c) || ReferenceEquals(t.target, c.transform) || ReferenceEquals(t.target, c.gameObject));
    }
}
