/*
 * Recolours two particle systems to follow the hue of the control colour while keeping their own
 * saturation and lightness. UpdateColor converts the main system's min and max start colours and
 * the child's single start colour to HSL, replaces each hue, and writes the results back.
 */
using QuaroRio.Application.Entities;
using QuaroRio.Application.Misc;
using UnityEngine;

namespace QuaroRio.Application.Entities
{
    public class PlateDecoration4 : Element
    {
		public ParticleSystem main;
		public ParticleSystem child;

		protected override void UpdateColor()
		{
			var minHsl = ColorHSL.FromColor(main.main.startColor.colorMin);
			var maxHsl = ColorHSL.FromColor(main.main.startColor.colorMax);
			var controlHsl = ColorHSL.FromColor(controller.control.GetColor());

			minHsl.h = controlHsl.h;
			maxHsl.h = controlHsl.h;

			var childHsl = ColorHSL.FromColor(child.main.startColor.color);
			childHsl.h = controlHsl.h;

			// Only the hue changes: each colour keeps its own alpha.
			var mainModule = main.main;
			var colorMin = ColorHSL.ToColor(minHsl);
			var colorMax = ColorHSL.ToColor(maxHsl);
			colorMin.a = mainModule.startColor.colorMin.a;
			colorMax.a = mainModule.startColor.colorMax.a;
			mainModule.startColor = new ParticleSystem.MinMaxGradient() {
				colorMin = colorMin,
				colorMax = colorMax,
			};
			var childModule = child.main;
			var color = ColorHSL.ToColor(childHsl);
			color.a = childModule.startColor.color.a;
			childModule.startColor = color;
		}
	}
}
