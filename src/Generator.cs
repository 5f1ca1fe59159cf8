/*
 * Runs the generator components, one per direct child. OnGame switches them all on, after
 * resetting them when p is FINISH, NONE or REVIVE. OnLose switches them off, and Reset calls each
 * one's Reset. During prepare and game frames, UpdateComponents keeps letting each component
 * create until none reports that it still needs to.
 */
using QuaroRio.Application.Entities;
using QuaroRio.Application.Generators;
using QuaroRio.Application.Misc;
using UnityEngine;

namespace QuaroRio.Application
{
	public class Generator : Entity
	{
		[System.Serializable]
		public struct Components
		{
			public Generators.Plate plate;
		}

		[Header("Generator refrences")]
		public Components components;

		[Header("Generator settings")]
		public float distance;

		public virtual void OnGame()
		{
			switch (controller.p)
			{
				case Controller.State.FINISH:
				case Controller.State.NONE:
				case Controller.State.REVIVE:
					Reset();
					break;
			}
			// Every direct child must carry a Generators.Components; a child without one throws
			// here, in Reset and in UpdateComponents.
			foreach (Transform child in transform) child.GetComponent<Generators.Components>().active = true;
		}
		
		public virtual void OnFinish()
		{
			Reset();
		}

		public virtual void OnRevive()
		{

		}

		public virtual void OnLose()
		{
			foreach (Transform child in transform) child.GetComponent<Generators.Components>().active = false;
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

		public virtual void Reset()
		{
			foreach (Transform child in transform)
			{
				child.GetComponent<Generators.Components>().Reset();
			}
		}

		public virtual void UpdateMenu()
		{

		}

		public virtual void UpdatePrepare()
		{
			UpdateComponents();
		}

		public virtual void UpdateGame()
		{
			UpdateComponents();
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

		public virtual void UpdateComponents()
		{
			// Calls Create on every child until a full pass finds none whose State is true. A
			// Create that neither moves position out of distance nor clears active keeps this loop
			// running forever.
			var done = false;
			while (!done)
			{
				done = true;
				for (int i = 0; i < transform.childCount; i++)
				{
					var component = transform.GetChild(i).GetComponent<Generators.Components>();

					component.Create();

					if (component.State()) done = false;
				}
			}
		}
	}
}
