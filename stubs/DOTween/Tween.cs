// Stands in for the DOTween library: the tween base, the value tweener and the callback/getter/setter delegates.
using System;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<T>();
    public delegate void DOSetter<T>(T v);

    /// <summary>A running tween; times are kept in double so loop and sequence ends meet exactly.</summary>
    public abstract class Tween
    {
        const double Epsilon = 1e-6;

        public object id;
        public object target;
        internal Ease ease;
        internal float amplitude = 1.70158f, period;
        internal int loops = 1, completedLoops;
        internal double position, elapsed; // inside the current loop / since the start
        internal bool killed, complete, playing = true;
        internal Sequence parent;
        internal TweenCallback onComplete;

        /// <summary>Length of one loop.</summary>
        internal abstract double duration { get; }
        /// <summary>Applies the state at a time inside a loop.</summary>
        internal abstract void Goto(double time);
        /// <summary>Called when a new loop begins.</summary>
        internal virtual void Rewind() { }

        internal double FullDuration => loops < 0 ? duration : duration * loops;

        internal void Advance(double dt)
        {
            if (killed || complete) return;
            elapsed += dt;
            position += dt;
            double d = duration;
            while (position >= d - Epsilon)
            {
                Goto(d);
                if (killed) return;
                completedLoops++;
                if (loops >= 0 && completedLoops >= loops) { Complete(); return; }
                position = Math.Max(0, position - d);
                Rewind();
                if (d <= 0) return; // a zero-length endless loop runs once per update
            }
            Goto(position);
        }

        internal void Complete()
        {
            complete = true;
            if (parent == null) killed = true; // autokill; a sequence's tween lives as long as its sequence
            if (onComplete != null) DOTween.Call(onComplete);
        }

        /// <summary>Back to the start (a sequence's new loop); start values already read are kept.</summary>
        internal void Reset()
        {
            position = elapsed = 0;
            completedLoops = 0;
            complete = false;
            Rewind();
        }

        internal void Stop(bool toEnd)
        {
            if (killed) return;
            if (toEnd && !complete) { Goto(duration); if (!killed) Complete(); }
            killed = true;
        }
    }

    /// <summary>Moves one value from where it is on its first update to an end value.</summary>
    internal sealed class ValueTween<T> : Tween
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly T end;
        readonly double length;
        T start;
        bool started;

        internal ValueTween(DOGetter<T> getter, DOSetter<T> setter, T end, float length, Func<T, T, float, T> lerp)
        {
            this.getter = getter; this.setter = setter; this.end = end; this.length = Math.Max(0, length); this.lerp = lerp;
        }

        internal override double duration => length;

        internal override void Goto(double time)
        {
            if (!started) { start = getter(); started = true; }
            // the elastic period is given in seconds, the curve takes it as a share of the duration
            float k = length > 0 ? EaseCurve.Evaluate(ease, (float)Math.Min(1, time / length), amplitude, (float)(period / length)) : 1f;
            setter(lerp(start, end, k));
        }
    }
}
