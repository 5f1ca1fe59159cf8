using QuaroRio.Application.Entities;
using QuaroRio.Application.Misc;
using UnityEngine;

namespace QuaroRio.Application.Entities
{
    public class PlateDecoration4 : Element
    {
		public ParticleSystem main;
		public ParticleSystem child;

		/// <summary>
		/// Reads the particle start colours and takes the hue from the control node's colour.
		/// </summary>
		protected override void UpdateColor()
		{
			var hsl = ColorHSL.FromColor(main.main.startColor.colorMin);
			var hsl1 = ColorHSL.FromColor(main.main.startColor.colorMax);
			var hsl2 = ColorHSL.FromColor(controller.control.GetColor());

			hsl.h = hsl2.h;
			hsl1.h = hsl2.h;

			var hsl3 = ColorHSL.FromColor(child.main.startColor.color);
			hsl3.h = hsl2.h;

			// Only the hue changes: each colour keeps its own alpha.
			var mainModule = main.main;
			var colorMin = ColorHSL.ToColor(hsl);
			var colorMax = ColorHSL.ToColor(hsl1);
			colorMin.a = mainModule.startColor.colorMin.a;
			colorMax.a = mainModule.startColor.colorMax.a;
			mainModule.startColor = new ParticleSystem.MinMaxGradient() {
				colorMin = colorMin,
				colorMax = colorMax,
			};
			var childModule = child.main;
			var color = ColorHSL.ToColor(hsl3);
			color.a = childModule.startColor.color.a;
			childModule.startColor = color;
		}
	}
}
