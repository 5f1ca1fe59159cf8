using QuaroRio.Application.Entities;
using UnityEngine;

namespace QuaroRio.Application
{
	/// <summary>
	/// Turns the tower (the environment's parent) about Y while the player drags sideways.
	/// </summary>
	public class Control : Entity
	{
		[Header("Control settings")]
		public float rotateSpeed = 1;
		public float maxRotSpeed = 10;

		bool drag;
		float last;

		/// <summary>A new run starts with the tower at turn 0, as at the first start.</summary>
		public virtual void OnGame()
		{
			drag = false;
			controller.environment.parent.SetRotationY(0);
		}

		public virtual void OnFinish()
		{
			drag = false;
		}

		public virtual void OnLose()
		{
			drag = false;
		}

		public virtual void OnRevive()
		{
			drag = false;
		}

		public virtual void OnStore()
		{
		}

		public virtual void OnRent()
		{
		}

		public virtual void OnMore()
		{
		}

		public virtual void OnWheel()
		{
		}

		public virtual void OnCapture()
		{
		}

		public virtual void OnPromotion()
		{
		}

		public virtual void UpdateMenu()
		{
		}

		public virtual void UpdatePrepare()
		{
		}

		/// <summary>
		/// Each frame the button is held, the horizontal move since the last frame turns the
		/// tower by rotateSpeed * pixels / 10 degrees, at most maxRotSpeed. Nothing turns while
		/// paused.
		/// </summary>
		public virtual void UpdateGame()
		{
			if (!Input.GetMouseButton(0))
			{
				drag = false;
				return;
			}
			var x = Input.mousePosition.x;
			if (drag && !controller.IsPause())
			{
				var angle = Mathf.Clamp(rotateSpeed * (x - last) / 10f, -maxRotSpeed, maxRotSpeed);
				controller.environment.parent.transform.Rotate(0, angle, 0);
			}
			drag = true;
			last = x;
		}

		public virtual void UpdateFinish()
		{
		}

		public virtual void UpdateRevive()
		{
		}

		public virtual void UpdateStore()
		{
		}

		public virtual void UpdateRent()
		{
		}

		public virtual void UpdateMore()
		{
		}

		public virtual void UpdateWheel()
		{
		}

		public virtual void UpdateCapture()
		{
		}

		public virtual void UpdatePromotion()
		{
		}
	}
}
