// Stands in for the DOTween library's Sequence: tweens and callbacks placed on one timeline.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        sealed class Item { public double at; public Tween tween; public TweenCallback callback; public bool done; }

        readonly List<Item> items = new List<Item>(); // kept sorted by start time, insertion order for ties
        double length;

        internal Sequence() { ease = Ease.Linear; }

        internal override double duration => length;

        internal Sequence Add(double at, Tween tween, TweenCallback callback)
        {
            if (tween == null && callback == null) return this;
            if (tween != null)
            {
                if (tween.parent != null || tween.killed) return this;
                tween.parent = this;
                if (tween.loops < 0) tween.loops = 1; // endless loops cannot be nested
            }
            var item = new Item { at = Math.Max(0, at), tween = tween, callback = callback };
            int i = items.Count;
            while (i > 0 && items[i - 1].at > item.at) i--;
            items.Insert(i, item);
            length = Math.Max(length, item.at + (tween != null ? tween.FullDuration : 0));
            return this;
        }

        internal Sequence Grow(double interval) { length += Math.Max(0, interval); return this; }

        internal double End => length;

        /// <summary>
        /// Only moves forward: items already done are skipped, unlike DOTween, whose sequences can
        /// also be sent back to an earlier time.
        /// </summary>
        internal override void Goto(double time)
        {
            for (int i = 0; i < items.Count && !killed; i++)
            {
                var item = items[i];
                if (item.done || time < item.at) continue;
                if (item.callback != null) { item.done = true; DOTween.Call(item.callback); continue; }
                var t = item.tween;
                if (!t.killed)
                {
                    double local = time >= length ? t.FullDuration : time - item.at;
                    t.Advance(local - t.elapsed);
                }
                item.done = t.killed || t.complete;
            }
        }

        internal override void Rewind()
        {
            foreach (var item in items)
            {
                item.done = false;
                if (item.tween != null && !item.tween.killed) item.tween.Reset();
            }
        }
    }
}
