// Stands in for the DOTween library's Ease enum and its easing curves.
using System;

namespace DG.Tweening
{
    public enum Ease { Unset, Linear, InSine, InOutSine, InElastic, OutElastic, InOutBounce }

    /// <summary>Maps a linear progress 0..1 to the eased progress (Unset is the default OutQuad).</summary>
    internal static class EaseCurve
    {
        const float TwoPi = (float)(Math.PI * 2);

        internal static float Evaluate(Ease ease, float t, float amplitude, float period)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - (float)Math.Cos(t * Math.PI / 2);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1);
                case Ease.InElastic: return InElastic(t, amplitude, period > 0 ? period : 0.3f);
                case Ease.OutElastic: return 1 - InElastic(1 - t, amplitude, period > 0 ? period : 0.3f);
                case Ease.InOutBounce: return t < 0.5f ? (1 - OutBounce(1 - 2 * t)) / 2 : (1 + OutBounce(2 * t - 1)) / 2;
                default: return 1 - (1 - t) * (1 - t); // Unset (OutQuad)
            }
        }

        /// <summary>A sine whose swing grows exponentially to 1 at t = 1; amplitude below 1 counts as 1.</summary>
        static float InElastic(float t, float amplitude, float period)
        {
            if (t <= 0) return 0;
            if (t >= 1) return 1;
            float a = Math.Max(1, amplitude);
            float shift = period / TwoPi * (float)Math.Asin(1 / a);
            float u = t - 1;
            return -(a * (float)Math.Pow(2, 10 * u) * (float)Math.Sin((u - shift) * TwoPi / period));
        }

        /// <summary>Falls to 1 with three rebounds of shrinking height.</summary>
        static float OutBounce(float t)
        {
            const float k = 7.5625f, w = 2.75f;
            if (t < 1 / w) return k * t * t;
            if (t < 2 / w) { t -= 1.5f / w; return k * t * t + 0.75f; }
            if (t < 2.5f / w) { t -= 2.25f / w; return k * t * t + 0.9375f; }
            t -= 2.625f / w;
            return k * t * t + 0.984375f;
        }
    }
}
