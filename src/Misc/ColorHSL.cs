/*
 * Converts colours between RGB and hue, saturation and lightness; FromColor takes lightness and
 * saturation from the largest and smallest channels and hue from which channel leads, and ToColor
 * rebuilds each channel through Channel at hue offsets of a third.
 */
using UnityEngine;

namespace QuaroRio.Application.Misc
{
	/// <summary>
	/// A colour as hue, saturation and lightness, each from 0 to 1.
	/// </summary>
	public struct ColorHSL
	{
		public float h;
		public float s;
		public float l;

		public static ColorHSL FromColor(Color color)
		{
			var max = Mathf.Max(color.r, Mathf.Max(color.g, color.b));
			var min = Mathf.Min(color.r, Mathf.Min(color.g, color.b));
			var hsl = new ColorHSL();
			hsl.l = (max + min) / 2f;
			var d = max - min;
			// A grey, with all channels equal, keeps hue and saturation at 0, which also avoids
			// dividing by zero.
			if (d <= 0f) return hsl;
			hsl.s = hsl.l > 0.5f ? d / (2f - max - min) : d / (max + min);
			// Hue is counted in sixths of the circle; the +6 keeps red-led hues non-negative, so
			// magenta (1,0,1) gives -1+6=5, then 5/6.
			if (max == color.r) hsl.h = (color.g - color.b) / d + (color.g < color.b ? 6f : 0f);
			else if (max == color.g) hsl.h = (color.b - color.r) / d + 2f;
			else hsl.h = (color.r - color.g) / d + 4f;
			hsl.h /= 6f;
			return hsl;
		}

		public static Color ToColor(ColorHSL hsl)
		{
			if (hsl.s <= 0f) return new Color(hsl.l, hsl.l, hsl.l);
			var q = hsl.l < 0.5f ? hsl.l * (1f + hsl.s) : hsl.l + hsl.s - hsl.l * hsl.s;
			var p = 2f * hsl.l - q;
			return new Color(Channel(p, q, hsl.h + 1f / 3f), Channel(p, q, hsl.h), Channel(p, q, hsl.h - 1f / 3f));
		}

		static float Channel(float p, float q, float t)
		{
			// Wraps the shifted hue into 0..1, so h+1/3 above 1 loops back.
			t = Mathf.Repeat(t, 1f);
			if (t < 1f / 6f) return p + (q - p) * 6f * t;
			if (t < 0.5f) return q;
			if (t < 2f / 3f) return p + (q - p) * (2f / 3f - t) * 6f;
			return p;
		}
	}
}
