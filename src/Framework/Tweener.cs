using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace QuaroRio
{
    /// <summary>
    /// Runs a node's tweens. Every tween it makes has the node as its target, so StopTweens,
    /// Pause and Resume reach all of them.
    /// </summary>
    public class Tweener : MonoBehaviour
    {
        // Delay, Finish, Name and Loops hand back placeholder tweens; Sequence turns each into its step.
        static readonly Dictionary<Tween, System.Action<DG.Tweening.Sequence>> steps = new Dictionary<Tween, System.Action<DG.Tweening.Sequence>>();

        [System.NonSerialized] readonly List<Tween> sequences = new List<Tween>();

        internal static Tween Step(Tweener owner, System.Action<DG.Tweening.Sequence> apply)
        {
            var t = DOTween.Sequence().SetTarget(owner).Pause();
            steps[t] = apply;
            return t;
        }

        /// <summary>Runs the tweens one after the other; Delay, Finish, Name and Loops shape it.</summary>
        public Tween Sequence(params Tween[] tweens)
        {
            var sequence = DOTween.Sequence().SetTarget(this);
            foreach (var t in tweens)
            {
                if (t == null) continue;
                if (steps.TryGetValue(t, out var apply))
                {
                    steps.Remove(t);
                    t.Kill();
                    apply(sequence);
                }
                else sequence.Append(t);
            }
            Track(sequence);
            return sequence;
        }

        /// <summary>Runs the tweens side by side, each on its own (so each keeps its own loops).</summary>
        public void Spawn(params Tween[] tweens)
        {
            foreach (var t in tweens)
            {
                if (t == null) continue;
                if (steps.Remove(t)) { t.Kill(); continue; }
                Track(t.Play());
            }
        }

        public void StopTweens(bool complete = false)
        {
            DOTween.Kill(this, complete);
            sequences.Clear();
        }

        /// <summary>The running sequence with this name, or null.</summary>
        public Tween GetTween(string name)
        {
            foreach (var t in sequences)
                if (t.IsActive() && !t.IsComplete() && Equals(t.id, name)) return t;
            return null;
        }

        void Track(Tween t)
        {
            sequences.RemoveAll(s => !s.IsActive());
            if (!sequences.Contains(t)) sequences.Add(t);
        }
    }

    public static class Tweener_Delay
    {
        public static Tween Delay(this Tweener tweener, double time)
        {
            return Tweener.Step(tweener, s => s.AppendInterval((float)time));
        }
    }

    public static class Tweener_Misc
    {
        public static Tween Finish(this Tweener tweener, TweenCallback callback)
        {
            return Tweener.Step(tweener, s => s.AppendCallback(callback));
        }

        /// <summary>Names the sequence it is put in (see GetTween).</summary>
        public static Tween Name(this Tweener tweener, string name)
        {
            return Tweener.Step(tweener, s => s.SetId(name));
        }

        /// <summary>The sequence it is put in repeats for ever.</summary>
        public static Tween Loops(this Tweener tweener)
        {
            return Tweener.Step(tweener, s => s.SetLoops(-1));
        }
    }

    public static class Tweener_Fade
    {
        public static Tween Fade(this Node node, double time, double alpha = 1)
        {
            return DOTween.To(() => node.GetColor().a, a => node.SetFade(a), (float)alpha, (float)time).SetTarget(node);
        }
    }

    public static class Tweener_Scale
    {
        public static Tween Scale(this Node node, double time, double scale)
        {
            return node.Scale((float)time, (float)scale, (float)scale, (float)scale);
        }

        public static Tween Scale(this Node node, float time, float x, float y, float z)
        {
            return DOTween.To(() => node.transform.localScale, v => node.transform.localScale = v, new Vector3(x, y, z), time).SetTarget(node);
        }
    }

    public static class Tweener_Color
    {
        public static Tween Color(this Node node, double time, float r, float g, float b, float a)
        {
            return node.Color((float)time, new UnityEngine.Color(r, g, b, a));
        }

        public static Tween Color(this Node node, float time, UnityEngine.Color color)
        {
            return DOTween.To(() => node.GetColor(), c => node.SetColor(c), color, time).SetTarget(node);
        }

        public static Tween Color(this Node node, float time, string property, UnityEngine.Color color)
        {
            return DOTween.To(() => node.GetColor(property), c => node.SetColor(property, c), color, time).SetTarget(node);
        }
    }

    public static class Tweener_Move
    {
        /// <summary>Moves the local position by (x, y) from where the node is when the step starts.</summary>
        public static Tween MoveBy(this Node node, double time, double x, double y)
        {
            var from = Vector3.zero;
            var by = new Vector3((float)x, (float)y, 0);
            return DOTween.To(() => { from = node.transform.localPosition; return 0f; },
                k => node.transform.localPosition = from + by * k, 1f, (float)time).SetTarget(node);
        }
    }

    public static class Tweener_Shake
    {
        /// <summary>
        /// Shakes the local position: vibrato swings over the duration, up to strength away, fading
        /// out; randomness (degrees) turns each swing's direction. It ends where it started.
        /// </summary>
        public static Tween Shake(this Node node, float duration, float strength, float vibrato, float randomness)
        {
            var from = Vector3.zero;
            var angle = 0f;
            var swing = -1;
            return DOTween.To(() => { from = node.transform.localPosition; return 0f; }, k =>
            {
                var n = (int)(k * vibrato);
                if (n != swing)
                {
                    swing = n;
                    angle += 180 + UnityEngine.Random.Range(-randomness, randomness);
                }
                var power = strength * (1 - k) * Mathf.Sin(Mathf.PI * (k * vibrato - n));
                var rad = angle * Mathf.Deg2Rad;
                node.transform.localPosition = from + new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0) * power;
            }, 1f, duration).SetTarget(node);
        }
    }
}
