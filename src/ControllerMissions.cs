/*
 * Keeps the player's current Mission and the number of skipped missions, and saves both through
 * Storage. Game events arrive as On* calls and are forwarded to the mission. The counting events
 * (currency, score, jump, boost) are forwarded only while the controller is in GAME. When a
 * finished run leaves the mission COMPLETE, or the player skips it, a Mission with the next index
 * replaces it and progress is saved.
 */
using QuaroRio.Application.Entities;
using QuaroRio.Application.Misc;
using QuaroRio.Misc;
using UnityEngine;
namespace QuaroRio.Application {
    public class ControllerMissions : Entity
    {
        protected Application.Misc.Mission mission;
        protected int skipped;

        protected override void OnStart()
        {
            base.OnStart();

            // Both keys are read with Storage.GetInt; on a first run its default 0 gives mission
            // index 1, the first mission.
            skipped = Storage.GetInt("missions.skipped");
            mission = new Application.Misc.Mission(controller, Storage.GetInt("missions.index") + 1);
        }

        public virtual void OnGame()
        {
            mission.OnGame();
        }

        /// <summary>
        /// mission.OnFinish runs first so its state reflects the finished run before it is checked;
        /// any state other than COMPLETE keeps the same mission.
        /// </summary>
        public virtual void OnFinish()
        {
            mission.OnFinish();

            switch (mission.state)
            {
                case Mission.State.COMPLETE:

                    NextMission();

                    break;
            }
        }

        public virtual void OnRevive()
        {
            mission.OnRevive();
        }

        public virtual void OnStore()
        {
            mission.OnStore();
        }

        public virtual void OnRent()
        {
            mission.OnRent();
        }

        public virtual void OnMore()
        {
            mission.OnMore();
        }

        public virtual void OnWheel()
        {
            mission.OnWheel();
        }

        public virtual void OnCapture()
        {
            mission.OnCapture();
        }

        public virtual void OnPromotion()
        {
            mission.OnPromotion();
        }

        /// <summary>
        /// value defaults to 1. Outside GAME the event is dropped; for example, a call while the
        /// state is STORE does nothing.
        /// </summary>
        public virtual void OnCurrency(int value = 1)
        {
            switch (controller.state)
            {
                case Controller.State.GAME:

                    mission.OnCurrency(value);

                    break;
            }
        }

        public virtual void OnScore(int value = 1)
        {
            switch (controller.state)
            {
                case Controller.State.GAME:

                    mission.OnScore(value);

                    break;
            }
        }

        public virtual void OnJump(int value = 1)
        {
            switch (controller.state)
            {
                case Controller.State.GAME:

                    mission.OnJump(value);

                    break;
            }
        }

        public virtual void OnBoost(int value = 1)
        {
            switch (controller.state)
            {
                case Controller.State.GAME:

                    mission.OnBoost(value);

                    break;
            }
        }

        /// <summary>
        /// Saves right away, so the new index survives even if the app closes before the next run.
        /// </summary>
        public virtual void NextMission()
        {
            mission = new Mission(controller, mission.index + 1);

            Save();
        }

        /// <summary>
        /// skipped is raised before NextMission, so the Save it triggers writes the new count.
        /// </summary>
        public virtual void SkipMission()
        {
            skipped++;

            NextMission();
        }

        /// <summary>
        /// Storage holds the index minus 1, the reverse of the +1 in OnStart: mission 4 is stored
        /// as 3 and loads back as 4.
        /// </summary>
        protected virtual void Save()
        {
            Storage.SetInt("missions.index", GetCurrentMissionIndex() - 1);
            Storage.SetInt("missions.skipped", skipped);
            Storage.Save();
        }

        public virtual Mission GetCurrentMission()
        {
            return mission;
        }

        public virtual int GetCurrentMissionIndex()
        {
            return mission.GetIndex();
        }

        public virtual string GetCurrentMissionDescription()
        {
            return mission.GetDescription();
        }

        /// <summary>
        /// Excludes skipped missions and the current one: index 6 with 2 skips gives 6 - 2 - 1 = 3.
        /// </summary>
        public virtual int GetCompleteMissions()
        {
            return (mission.GetIndex() - skipped) - 1;
        }
    }
}
