/*
 * Plays the game frame by frame through the Play helpers and checks what happens on each kind of
 * landing. It covers a normal arch, a pass, a Fail arch in and out of boost, and a finish arch,
 * looking at rebound speed, splashes, score, boost, level progress, state changes, and the revive
 * or finish flow after a loss. Each test builds a fresh host with its own config overrides. It
 * then drives the host with Play.Pass, Play.Land, Play.Until and host.Run commands such as wait,
 * tap, state and offline, and reads controller fields after each step.
 */
using System.Linq;
using QuaroRio.Application.Entities;
using UnityEngine;
using Xunit;
using Controller = QuaroRio.Application.Controller;

namespace Tests
{
    public class BounceTests
    {
        /// <summary>
        /// Looks up the ball's Rigidbody on every call, so each condition reads the velocity after
        /// the latest frame.
        /// </summary>
        static Rigidbody Body(Example.Host host) => host.scene.controller.character.GetComponent<Rigidbody>();

        [Fact]
        public void LandingOnANormalArchPaintsBouncesAndStartsTheMusic()
        {
            var host = Play.Game();
            var controller = host.scene.controller;
            // An upward speed over 30 means the ball has bounced; the bounce speed must then be 60
            // once rounded to whole units.
            Assert.True(Play.Until(host, () => Body(host).velocity.y > 30));
            Assert.Equal(60, Body(host).velocity.y, 0);
            // After the bounce the ball is above the plate it hit, so the first plate below is
            // that plate, and one of its arches must hold an active splash.
            var plate = Play.Below(host);
            Assert.Contains(plate.archList, a => a.listCD.Any(splash => splash.states.create));
            Assert.True(controller.screens.game.levelProcess.states.create);
            Assert.True(controller.controllers.songs.audioSource.isPlaying);
            Assert.Equal(Controller.State.GAME, controller.state);
        }

        [Fact]
        public void PassingScoresAndThreeInARowBoostThroughAFailArch()
        {
            // A slow fall leaves time to turn the tower between passes.
            var host = Play.Game("level_map", "0|2|0|4", "physic_gravity", -20, "ball_velocity", 20);
            var controller = host.scene.controller;
            // One pass scores 1, and level progress is 1/6, about 0.167, checked to three
            // decimals; one pass alone gives no boost.
            Play.Pass(host, 1);
            Assert.Equal(1, controller.counter.score);
            Assert.Equal(1 / 6f, controller.GetLevelProgress(), 3);
            Assert.False(controller.character.IsBoost());
            Play.Pass(host, 1);
            // The third pass in a row, and a landing on a Fail arch of the plate after it.
            var plates = Play.Below(host, 2);
            Assert.True(Play.Align(host, null, "Fail"));
            // Each pass in a row scores its place in the run, so the third pass brings the total
            // to 1 + 2 + 3 = 6 and turns boost on.
            Assert.True(Play.Until(host, () => plates[0].isBreakOut));
            Assert.Equal(1 + 2 + 3, controller.counter.score);
            Assert.True(controller.character.IsBoost());
            // In boost the Fail landing breaks the plate instead of losing: its Fail arch gets a
            // splash, the fourth pass adds 4 for a total of 10, the camera shakes and boost ends.
            Assert.True(Play.Until(host, () => plates[1].isBreakOut));
            Assert.Contains(plates[1].archList, a => a.CompareTag("Fail") && a.listCD.Count > 0);
            Assert.Equal(Controller.State.GAME, controller.state);
            Assert.Equal(1 + 2 + 3 + 4, controller.counter.score);
            Assert.NotNull(controller.cameras.main.GetTween("shake"));
            Assert.False(controller.character.IsBoost());
        }

        [Fact]
        public void FinishArchEndsTheLevelAndStartsTheNext()
        {
            var host = Play.Game("level_map", "3|0|0|0");
            var controller = host.scene.controller;
            Play.Pass(host, 3);
            // Three passes finish the level, so the level counter moves to 1, the generator
            // switches to endless mode and plate index and nextLevel are set.
            Assert.True(Play.Until(host, () => controller.counter.values.level == 1));
            Assert.Equal(GameMode.ENDLESS, controller.generator.components.plate.gameMode);
            Assert.Equal(1, controller.counter.values.plateIndex);
            Assert.True(controller.counter.nextLevel);
            // Storage of a finished tutorial level, then the unlock-skin prompt that pauses play.
            Assert.True(QuaroRio.Storage.GetBool("tutorial"));
            // About 1.6 s after the finish the unlock-skin popup is up; tapping it and waiting
            // 0.75 s lifts the pause.
            host.Run("wait 1.6");
            Assert.True(controller.popups.unlock.skin.states.create);
            Assert.True(controller.IsPause());
            host.Run("tap skin");
            host.Run("wait 0.75");
            Assert.False(controller.IsPause());
            // Back at the top once play resumes, over the next level's plates.
            Assert.InRange(controller.character.GetPositionY(), -10, 0.1f);
            Assert.True(controller.counter.IsPlateUnlock(1));
        }

        [Fact]
        public void FailArchLosesThenReviveGoesOnAndSkipRestarts()
        {
            // A short level: its finish plate is built before the loss.
            var host = Play.Game("level_map", "0|4|0|0");
            var controller = host.scene.controller;
            Play.Pass(host, 1);
            Play.Land(host, "Fail");
            // A pass then a Fail landing ends in LOSE, counts one missed level and leaves the
            // plate generator's index at 0.
            Assert.True(Play.Until(host, () => controller.state == Controller.State.LOSE));
            Assert.Equal(1, controller.counter.values.levelMissing);
            Assert.Equal(0, controller.generator.components.plate.index);
            host.Run("wait 1");
            // Only the first two space-separated fields of the status are compared, so the rest of
            // it may vary.
            Assert.Equal("state=REVIVE screen=revive", string.Join(" ", host.Status().Split(' ').Take(2)));
            // The plate and score are kept before the revive so the test can check that the score
            // is kept and the lost plate is swapped out.
            var (failed, score) = (controller.character.GetPlate(), controller.counter.score);
            host.Run("tap revive");
            Assert.Equal((Controller.State.GAME, score), (controller.state, controller.counter.score));
            Assert.NotSame(failed, controller.character.GetPlate());
            Assert.False(failed.states.create);
            // The ball comes down on the plate put in place of the lost one and bounces from it.
            var replaced = controller.character.GetPlate();
            Assert.True(Play.Until(host, () => Body(host).velocity.y < 0));
            Assert.True(Play.Until(host, () => Body(host).velocity.y > 0));
            // The plate is still the same after a fall and a rise, so the ball bounced on the new
            // plate rather than passing through it.
            Assert.Same(replaced, controller.character.GetPlate());

            Play.Pass(host, 1);
            Play.Land(host, "Fail");
            Assert.True(Play.Until(host, () => controller.state == Controller.State.LOSE));
            host.Run("wait 1");
            var games = controller.counter.values.games;
            // After the second loss the test forces FINISH, which counts one more game.
            host.Run("state FINISH");
            Assert.Equal(games + 1, controller.counter.values.games);
            // The new run waits for the player: the ball back at the top, the tower at turn 0.
            host.Run("wait 1.5");
            Assert.Equal((Controller.State.GAME, 0, 0f), (controller.state, controller.counter.score, controller.environment.parent.transform.localEulerAngles.y));
        }

        [Fact]
        public void OfflineLossGoesToFinishWithoutRevive()
        {
            var host = Play.Game("level_map", "0|6|0|0");
            var controller = host.scene.controller;
            // With the host offline, a loss skips the revive offer and goes straight to FINISH
            // with nextLevel left false.
            host.Run("offline");
            Play.Pass(host, 1);
            Play.Land(host, "Fail");
            Assert.True(Play.Until(host, () => controller.state == Controller.State.FINISH));
            Assert.False(controller.counter.nextLevel);
            host.Run("wait 0.5");
            Assert.True(controller.screens.finish.states.create);
            // The finish screen reports itself as retry, and tapping it starts a new run in GAME
            // within a second.
            Assert.Equal("retry", controller.GetScreenName());
            host.Run("tap finish");
            host.Run("wait 1");
            Assert.Equal(Controller.State.GAME, controller.state);
        }
    }
}
