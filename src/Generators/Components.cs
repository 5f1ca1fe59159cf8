/*
 * Base generator component. State is true while active and position.y lies within
 * generator.distance of the character's height above the environment parent: character 50, parent
 * 0, position.y 40 and distance 30 give 10 < 30, so true.
 */
using UnityEngine;

namespace QuaroRio.Application.Generators
{
	public class Components : MonoBehaviour
	{
		[Header("Component references")]
		public Controller controller;

		[Header("Component settings")]
		public bool active;
		public Vector3 position;

		public virtual void Reset()
		{
			position.x = 0; position.y = 0; position.z = 0;
		}

		public virtual void Create()
		{

		}

		public virtual bool State()
		{
			return active && Mathf.Abs(position.y - (controller.character.transform.position.y - controller.environment.parent.transform.position.y)) < controller.generator.distance;
		}

		public virtual Vector3 GetPosition()
		{
			return position;
		}
	}
}
