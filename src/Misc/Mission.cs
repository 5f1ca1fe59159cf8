namespace QuaroRio.Application.Misc
{
	/// <summary>
	/// One goal for a single run. Missions cycle through score, jumps, boosts and currency;
	/// every four missions the target grows. Reaching it completes the mission at once.
	/// </summary>
	public class Mission
	{
		public enum Type
		{
			SCORE,
			JUMP,
			BOOST,
			CURRENCY
		}

		public enum State
		{
			ACTIVE,
			COMPLETE
		}

		public int index;
		public State state;
		public Type type;
		public int target;
		public int progress;

		protected Controller controller;

		/// <summary>
		/// Index 1 is the first mission: score 50. Index 5 is score 100, index 6 is 20 jumps.
		/// </summary>
		public Mission(Controller controller, int index)
		{
			this.controller = controller;
			this.index = index < 1 ? 1 : index;
			type = (Type)((this.index - 1) % 4);
			var step = (this.index - 1) / 4 + 1;
			switch (type)
			{
				case Type.SCORE: target = 50 * step; break;
				case Type.JUMP: target = 10 * step; break;
				case Type.BOOST: target = step; break;
				case Type.CURRENCY: target = 50 * step; break;
			}
		}

		protected virtual void OnProgress(Type type, int value)
		{
			if (state != State.ACTIVE || this.type != type) return;
			progress += value;
			if (progress >= target)
			{
				progress = target;
				state = State.COMPLETE;
				controller.environment.OnMissionComplete();
			}
		}

		/// <summary>
		/// Each run starts the count again.
		/// </summary>
		public virtual void OnGame()
		{
			if (state == State.ACTIVE) progress = 0;
		}

		public virtual void OnFinish()
		{
		}

		public virtual void OnRevive()
		{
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

		public virtual void OnScore(int value)
		{
			OnProgress(Type.SCORE, value);
		}

		public virtual void OnJump(int value)
		{
			OnProgress(Type.JUMP, value);
		}

		public virtual void OnBoost(int value)
		{
			OnProgress(Type.BOOST, value);
		}

		public virtual void OnCurrency(int value)
		{
			OnProgress(Type.CURRENCY, value);
		}

		public virtual int GetIndex()
		{
			return index;
		}

		public virtual string GetDescription()
		{
			switch (type)
			{
				case Type.SCORE: return "Score " + target + " points in one game";
				case Type.JUMP: return "Bounce " + target + " times in one game";
				case Type.BOOST: return "Get " + target + (target == 1 ? " boost" : " boosts") + " in one game";
				default: return "Collect " + target + " coins in one game";
			}
		}
	}
}
