/*
 * Holds a set of child Arch components. OnStart gathers the direct children carrying Arch, and
 * OnCreate creates, resets and reparents each of them under this object; unlike Plate, it sets no
 * owner on them and has no breaking logic. Animation is toggled through whatever Animator is on
 * the object, looked up on each call.
 */
using QuaroRio.Application.Entities;
using QuaroRio.Application.Misc;
using System.Collections.Generic;
using UnityEngine;

namespace QuaroRio.Application.Entities
{
    public class PlateDecoration : Entity
    {
		[HideInInspector]
		public List<Arch> archList = new List<Arch>();

		protected override void OnStart()
        {
            base.OnStart();
			archList.Clear();
			foreach (Transform child in transform)
			{
				var p = child.GetComponent<Arch>();
				if (p) archList.Add(p);
			}
		}

		protected override void OnCreate()
		{
			base.OnCreate();
			foreach (var p in archList)
			{
				p.Create(true);
				p.Reset();
				p.SetParent(this, false);
			}
		}

        protected override void OnDestroy()
        {
			base.OnDestroy();
		}

		public void UpdateColor(Color color)
		{

		}

		public void EnableAnimation()
		{
			if (GetComponent<Animator>()) GetComponent<Animator>().enabled = true;
		}

		public void DisableAnimation()
		{
			if (GetComponent<Animator>()) GetComponent<Animator>().enabled = false;
		}
	}
}
