using QuaroRio.Application.Entities;
using UnityEngine;

namespace QuaroRio.Application
{
	/// <summary>
	/// Keeps the player's stored values (sessions, play time, currency, level, plate index) and
	/// the run's score, best score and level progress.
	/// </summary>
	public class Counter : Entity
	{
		[System.Serializable]
		public struct Values
		{
			public int games;
			public int playTime;
			public int currency;
			public int beginCurrency;
			public int plateIndex;
			public int level;
			public int levelMissing;
			public int best;
		}

		[HideInInspector]
		public Values values;
		[HideInInspector]
		public int score;
		[HideInInspector]
		public bool tutorialStart;
		[HideInInspector]
		public bool nextLevel;
		[HideInInspector]
		public int StageCountMax = 3;

		int stageCount;
		int progress;
		int progressMax;
		bool best;
		float time;

		protected override void OnStart()
		{
			base.OnStart();
			values.games = Storage.GetInt("counter.games");
			values.playTime = Storage.GetInt("counter.playTime");
			values.currency = Storage.GetInt("counter.currency");
			values.beginCurrency = Storage.GetInt("counter.beginCurrency");
			values.plateIndex = Storage.GetInt("counter.plateIndex");
			values.level = Storage.GetInt("counter.level");
			values.levelMissing = Storage.GetInt("counter.levelMissing");
			values.best = Storage.GetInt("counter.best");
		}

		protected virtual void Save()
		{
			Storage.SetInt("counter.games", values.games);
			Storage.SetInt("counter.playTime", values.playTime);
			Storage.SetInt("counter.currency", values.currency);
			Storage.SetInt("counter.beginCurrency", values.beginCurrency);
			Storage.SetInt("counter.plateIndex", values.plateIndex);
			Storage.SetInt("counter.level", values.level);
			Storage.SetInt("counter.levelMissing", values.levelMissing);
			Storage.SetInt("counter.best", values.best);
			Storage.Save();
		}

		/// <summary>
		/// A new run: the score starts again and the currency at its start is kept.
		/// </summary>
		public virtual void OnGame()
		{
			score = 0;
			best = false;
			values.games++;
			values.beginCurrency = values.currency;
			Save();
		}

		public virtual void OnFinish()
		{
			Save();
		}

		public virtual void OnLose()
		{
			Save();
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

		/// <summary>
		/// Adds to the score. Passing the stored best calls OnBest once a run.
		/// </summary>
		public virtual void OnScore(int value)
		{
			score += value;
			if (score > values.best)
			{
				values.best = score;
				Storage.SetInt("counter.best", values.best);
				if (!best)
				{
					best = true;
					controller.environment.OnBest();
				}
			}
			controller.controllers.mission.OnScore(value);
		}

		/// <summary>
		/// Adds (or, negative, takes) currency and stores it; gains count for the mission.
		/// </summary>
		public virtual void OnCurrency(int value)
		{
			values.currency += value;
			Storage.SetInt("counter.currency", values.currency);
			Storage.Save();
			if (value > 0) controller.controllers.mission.OnCurrency(value);
		}

		/// <summary>
		/// A level is done: the next level and plate scheme. The first level ending in the
		/// tutorial stores the "tutorial" flag.
		/// </summary>
		public virtual void OnLevel()
		{
			values.level++;
			values.plateIndex++;
			values.levelMissing = 0;
			if (tutorialStart)
			{
				tutorialStart = false;
				Storage.SetBool("tutorial", true);
			}
			Save();
		}

		public virtual void OnLevelMissing()
		{
			values.levelMissing++;
			Save();
		}

		public virtual void ResetLevelProgress(int count)
		{
			progress = 0;
			progressMax = count;
		}

		public virtual void OnProgress(int value)
		{
			progress += value;
		}

		/// <summary>
		/// Plates passed over the level's plate count, from 0 to 1.
		/// </summary>
		public virtual float GetLevelProgress()
		{
			return progressMax > 0 ? Mathf.Clamp01(progress * 1f / progressMax) : 0f;
		}

		/// <summary>
		/// Keeps the stage counter inside StageCountMax after it changes.
		/// </summary>
		public virtual void UpdateStateCounter()
		{
			if (stageCount >= StageCountMax) stageCount = 0;
		}

		/// <summary>
		/// Returns the stage counter, then moves it on: 0, 1, 2, 0, ... with StageCountMax 3.
		/// </summary>
		public virtual int OnStageCounter()
		{
			var count = stageCount;
			stageCount++;
			UpdateStateCounter();
			return count;
		}

		/// <summary>
		/// Plate skin 0 is always unlocked.
		/// </summary>
		public virtual bool IsPlateUnlock(int index)
		{
			return index == 0 || Storage.GetBool("plate.unlock." + index);
		}

		public virtual void UnlockPlate(int index)
		{
			Storage.SetBool("plate.unlock." + index, true);
			Storage.Save();
		}

		public virtual void UpdateMenu()
		{
		}

		public virtual void UpdatePrepare()
		{
		}

		/// <summary>
		/// Counts the play time in whole seconds.
		/// </summary>
		public virtual void UpdateGame()
		{
			if (controller.IsPause()) return;
			time += Time.deltaTime;
			if (time >= 1f)
			{
				values.playTime += (int)time;
				time -= (int)time;
			}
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
