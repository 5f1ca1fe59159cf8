/*
 * Checks the mission chain kept in Storage: which play counts toward a mission, when a completed
 * or skipped mission moves the chain on, and how the new-best notice and the mission notice take
 * turns. Tests set missions.index or call counter methods directly, and switch the controller's
 * state with host.Run to start and end runs.
 */
using QuaroRio;
using Xunit;
using Mission = QuaroRio.Application.Misc.Mission;

namespace Tests
{
    public class MissionTests
    {
        [Fact]
        public void BouncesCompleteAJumpMissionThatAdvancesAtTheRunsEnd()
        {
            var host = Play.Start();
            // Starting at stored index 1 makes the ten-bounce mission the current one.
            Storage.SetInt("missions.index", 1);
            host.Run("wait 2");
            var missions = host.scene.controller.controllers.mission;
            Assert.Equal("Bounce 10 times in one game", missions.GetCurrentMissionDescription());
            // Gives play up to 15 s to reach ten bounces.
            Assert.True(Play.Until(host, () => missions.GetCurrentMission().state == Mission.State.COMPLETE, 15));
            Assert.True(host.scene.controller.controllers.notifications.mission.states.create);
            host.Run("state STORE");
            // Going through STORE to FINISH ends the run, and the completed mission then moves the
            // chain on.
            host.Run("state FINISH");
            Assert.Equal(3, missions.GetCurrentMissionIndex());
            Assert.Equal(2, Storage.GetInt("missions.index"));
            Assert.Equal(2, missions.GetCompleteMissions());
        }

        [Fact]
        public void OnlyPlayCountsAndAnUnreachedMissionCarriesOver()
        {
            var host = Play.Game();
            var controller = host.scene.controller;
            var missions = controller.controllers.mission;
            host.Run("state STORE");
            // Score and currency gained in STORE or NONE do not count, so after the run the
            // mission is still current at index 1, and a score of 50 now completes it.
            controller.counter.OnScore(100);
            controller.counter.OnCurrency(100);
            host.Run("state NONE");
            controller.counter.OnScore(49);
            host.Run("state STORE");
            host.Run("state FINISH");
            Assert.Equal(1, missions.GetCurrentMissionIndex());
            controller.counter.OnScore(50);
            Assert.Equal(Mission.State.COMPLETE, missions.GetCurrentMission().state);
        }

        [Fact]
        public void SkippedMissionsAdvanceButDoNotCountAsComplete()
        {
            var host = Play.Game();
            var missions = host.scene.controller.controllers.mission;
            // Two skips move the index on by two and are stored as skips, with no completions
            // counted.
            missions.SkipMission();
            missions.SkipMission();
            Assert.Equal(3, missions.GetCurrentMissionIndex());
            Assert.Equal(0, missions.GetCompleteMissions());
            Assert.Equal(2, Storage.GetInt("missions.skipped"));
            Assert.Equal("Get 1 boost in one game", missions.GetCurrentMissionDescription());
        }

        [Fact]
        public void ANewBestShowsItsNoticeWhichHidesBeforeTheMissionNotice()
        {
            var host = Play.Game();
            var notifications = host.scene.controller.controllers.notifications;
            // A score of 60 sets a new best; its notice shows first and gives way to the mission
            // notice within half a second, which hides 3 s later.
            host.scene.controller.counter.OnScore(60);
            Assert.Equal(60, host.scene.controller.counter.values.best);
            host.Run("wait 0.1");
            Assert.True(notifications.score.states.create);
            Assert.False(notifications.mission.states.create);
            host.Run("wait 0.4");
            Assert.False(notifications.score.states.create);
            Assert.True(notifications.mission.states.create);
            host.Run("wait 3");
            Assert.False(notifications.mission.states.create);
            // A score of 10 is below the best, so no score notice appears.
            host.scene.controller.counter.OnScore(10);
            host.Run("wait 0.1");
            Assert.False(notifications.score.states.create);
        }
    }
}
