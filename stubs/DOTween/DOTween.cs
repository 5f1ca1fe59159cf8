// Stands in for the DOTween library's static DOTween class: tween creation, filtered control and the per-frame update.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        // Tweens updated on their own; a tween put into a sequence leaves this list.
        static readonly List<Tween> tweens = new List<Tween>();

        public static Tween To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => Add(new ValueTween<float>(getter, setter, endValue, duration, (a, b, k) => a + (b - a) * k));

        public static Tween To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
            => Add(new ValueTween<Vector3>(getter, setter, endValue, duration, (a, b, k) => a + (b - a) * k));

        public static Tween To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
            => Add(new ValueTween<Color>(getter, setter, endValue, duration,
                (a, b, k) => new Color(a.r + (b.r - a.r) * k, a.g + (b.g - a.g) * k, a.b + (b.b - a.b) * k, a.a + (b.a - a.a) * k)));

        public static Sequence Sequence() => Add(new Sequence());

        /// <summary>Kills the tweens whose target or id is the given object; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false) => Each(t => Matches(t, targetOrId), t => t.Stop(complete));

        public static int Pause(object targetOrId) => Each(t => Matches(t, targetOrId), t => t.playing = false);

        public static int Play(object targetOrId) => Each(t => Matches(t, targetOrId), t => t.playing = true);

        /// <summary>Advances every playing tween; the engine stand-in calls it once a frame.</summary>
        public static void ManualUpdate(float deltaTime)
        {
            foreach (var t in tweens.ToArray())
            {
                if (t.parent != null || t.killed || !t.playing) continue;
                try { t.Advance(deltaTime); }
                catch (Exception e) { UnityEngine.Debug.LogException(e); t.killed = true; }
            }
            tweens.RemoveAll(t => t.killed || t.parent != null);
        }

        /// <summary>Forgets every tween (tests that start a new scene).</summary>
        public static void Clear() => tweens.Clear();

        internal static int Each(Func<Tween, bool> match, Action<Tween> action)
        {
            int count = 0;
            foreach (var t in tweens.ToArray())
                if (t.parent == null && !t.killed && match(t)) { action(t); count++; }
            return count;
        }

        internal static void Call(TweenCallback callback)
        {
            try { callback(); }
            catch (Exception e) { UnityEngine.Debug.LogException(e); }
        }

        static T Add<T>(T tween) where T : Tween { tweens.Add(tween); return tween; }

        static bool Matches(Tween t, object key)
            => key != null && (ReferenceEquals(t.target, key) || (t.id != null && t.id.Equals(key)));
    }
}
