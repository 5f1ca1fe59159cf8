/*
 * Keeps a plate made of child Arch components under the environment parent and breaks it once the
 * plate sits more than 2 units above the character. OnStart collects the arches. OnCreate resets
 * them and the break flags, and places the plate at y -1000. LateUpdate triggers BreakOut, which
 * scores once unless the plate is tagged Finish. BreakOut also starts a coroutine that swaps each
 * arch for a broken effect from the current skin and destroys the plate two seconds later.
 */
using QuaroRio.Application.Entities;
using QuaroRio.Application.Misc;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace QuaroRio.Application.Entities
{
	public class Plate : Element
	{
		[Header("Plate references")]
		public PlatePosition position;
		protected double speed;
		public int index;
		public bool passed;
		public bool isBreakOut;
		public bool isDestroy;
		public bool isTouch;
		public Animator animator;
		private DG.Tweening.DOTweenAnimation tweenAnimation;

		[HideInInspector]
		public List<Arch> archList = new List<Arch>();

		protected override void OnCreate()
		{
			base.OnCreate();
			this.SetParent(controller.environment.parent, false);
			UpdateTexture();

			this.SetPositionY(-1000);
			// Clearing isBreakOut lets LateUpdate and BreakOut act again on a plate that has
			// broken before.
			passed = false;
			isBreakOut = false;
			isDestroy = false;
			foreach (var p in archList)
			{
				p.Create(true);
				p.plate = this;
				p.Reset();
				p.SetParent(this, false);
			}

			StopAnimation();
		}

		protected override void OnStart()
		{
			base.OnStart();
			archList.Clear();
			foreach (Transform child in transform)
			{
				var p = child.GetComponent<Arch>();
				if (p) archList.Add(p);
			}

			if (GetComponent<Animator>()) animator = GetComponent<Animator>();
			if (GetComponent<DG.Tweening.DOTweenAnimation>()) tweenAnimation = GetComponent<DG.Tweening.DOTweenAnimation>();

			StopAnimation();
		}

		public void UpdateColor(Color color)
		{

		}

		public void StartAnimation()
		{
			if (animator) animator.enabled = true;
			if (tweenAnimation) tweenAnimation.DOPlay();
		}

		public void StopAnimation()
		{
			if (animator) animator.enabled = false;
			if (tweenAnimation) tweenAnimation.DOPause();
		}

		protected override void OnDestroy()
		{
			this.SetParent(null, false);
			StopAnimation();
			base.OnDestroy();
		}

		public virtual void SetSpeed(double speed)
		{
			this.speed = speed;
		}

		public virtual double GetSpeed()
		{
			return speed;
		}

		public virtual void SetIndex(int index)
		{
			this.index = index;
		}

		public virtual int GetIndex()
		{
			return index;
		}

		public virtual void UpdateTexture()
		{

		}

		public void BreakOut()
		{
			// The isBreakOut guard means the coroutine and the score run once per creation, not on
			// every later frame.
			if (!isBreakOut)
			{
				StartCoroutine(brokenPlateCoroutine());
				isBreakOut = true;
				isDestroy = true;
				if (!CompareTag("Finish"))
					controller.character.OnScore();
			}
		}

		protected override void LateUpdate()
		{
			// Example: with the character at y 10 and the plate at y 12.5, 12.5 > 12, so the plate
			// breaks; at 11.9 it waits.
			if (!isBreakOut && this.GetPositionY() > controller.character.GetPositionY() + 2)
				BreakOut();
		}

		IEnumerator brokenPlateCoroutine()
		{
			float time = 0;

			StopAnimation();

			foreach (var p in archList)
			{
				p.DisableColliders();
				p.Destroy(true);

				// An index outside 0..7 falls back to 0 before the pool lookup.
				if (p.brokeIndex < 0 || p.brokeIndex > 7)
					p.brokeIndex = 0;

				var effect = controller.environment.GetCurrentSkin().archBrokenPool.GetPool(p.brokeIndex).Create() as ArchBroken;
				// Summing the arch, plate and environment-parent rotations gives the effect, which
				// is detached below, the facing the arch had in the scene.
				effect.SetRotation(p.GetRotation() + this.GetRotation() + controller.environment.parent.GetRotation());
				effect.SetPositionY(this.GetPositionY());
				effect.SetParent(null, false);
				effect.SetTexture(p.meshRenderer.material.mainTexture);
				effect.OnBroken();
			}

			var skinPool = controller.environment.GetCurrentSkin();
			var effect3 = skinPool.characterDecoration3.Create() as CharacterDecoration3;
			effect3.SetPositionY(this.GetPositionY());
			effect3.OnBroken();

			while (time < 2)
			{
				time += Time.deltaTime;
				yield return null;
			}

			Destroy(true);
		}

		IEnumerator destroyPlateCoroutine()
		{
			float speed = 0;
			float time = 0;

			StopAnimation();

			foreach (var p in archList)
			{
				p.DisableColliders();
				p.transform.parent = null;
			}

			while (time < 1)
			{
				time += Time.deltaTime;
				speed += Time.deltaTime * Physics.gravity.y * 2;

				foreach (var p in archList)
				{
					var position = -p.transform.forward * Time.deltaTime * 50;
					p.transform.position += new Vector3(position.x, speed * Time.deltaTime, position.z);
					p.transform.Rotate(90 * Time.deltaTime, 0, 20 * Time.deltaTime);
				}

				yield return null;
			}

			Destroy(true);
		}

		public void UpdateTexture(Plate plate)
		{
			// For each active arch tagged Normal, calls its UpdateTexture once if the other plate
			// has at least one Normal arch; the inner break stops repeated calls for the same
			// arch.
			foreach (Arch arch in archList)
			{
				if (arch.isActiveAndEnabled && arch.CompareTag("Normal"))
				{
					if (plate.archList.Count > 0)
					{
						foreach (Arch otherArch in plate.archList)
						{
							if (otherArch.CompareTag("Normal"))
							{
								arch.UpdateTexture();

								break;
							}
						}
					}
				}
			}
		}
	}
}
