/*
 * An entity that shows one sprite from its sprites list; SetSprite makes a new pick through the
 * Random extension each time it is called.
 */
using QuaroRio.Application.Entities;
using QuaroRio.Application.Misc;
using System.Collections.Generic;
using UnityEngine;

namespace QuaroRio.Application.Entities
{
    public class WheelParticle : Entity
    {
		[Header("WheelParticle sprites")]
		public List<Sprite> sprites;

		protected override void OnCreate()
        {
            base.OnCreate();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

		public virtual void SetSprite()
		{
			this.SetSprite(sprites.Random());
		}
    }
}
