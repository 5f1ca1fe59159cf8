/*
 * Drives the controller's state machine with host.Run commands. Pause freezes the character and
 * the main camera and drops the music to 0.25, and resume brings it back to 0.7. Each menu state
 * names its screen and creates its node, and "state NONE" returns to action_phase and removes that
 * node. A repeated GAME request is ignored, while NONE toggles back to the previous state, which
 * is kept in p.
 */
using Xunit;
using Controller = QuaroRio.Application.Controller;

namespace Tests
{
    public class StateTests
    {
        /// <summary>
        /// Reads the name the controller reports for what is on screen.
        /// </summary>
        static string Screen(Example.Host host) => host.scene.controller.GetScreenName();

        [Fact]
        public void PauseHoldsTheGameAndResumeLetsItGo()
        {
            var host = Play.Game();
            var controller = host.scene.controller;
            // Waits for the song to fade in, so the later 0.25 and 0.7 checks measure the pause
            // and resume levels.
            Assert.True(Play.Until(host, () => controller.controllers.songs.audioSource.volume > 0.69f));
            host.Run("pause");
            // Height is sampled after pausing; if the ball kept moving during the two-second wait,
            // the equality below would fail.
            var height = controller.character.GetPositionY();
            host.Run("wait 2");
            Assert.True(controller.IsPause());
            Assert.True(controller.character.pause.state);
            Assert.True(controller.cameras.main.pause.state);
            Assert.Equal(height, controller.character.GetPositionY());
            Assert.Equal(0.25f, controller.controllers.songs.audioSource.volume, 2);
            host.Run("resume");
            host.Run("wait 2");
            Assert.False(controller.character.pause.state);
            Assert.NotEqual(height, controller.character.GetPositionY());
            Assert.Equal(0.7f, controller.controllers.songs.audioSource.volume, 2);
        }

        [Fact]
        public void MenuStatesShowTheirScreensAndNameThem()
        {
            var host = Play.Game();
            var screens = host.scene.controller.screens;
            Assert.Equal("action_phase", Screen(host));
            // RENT and SONG pass a null node, so only their screen name is checked.
            foreach (var (state, name, screen) in new (string, string, QuaroRio.Node)[]
            {
                ("STORE", "shop_ball", screens.store), ("MORE", "settings", screens.more), ("WHEEL", "spin", screens.wheel),
                ("CAPTURE", "capture", screens.capture), ("PROMOTION", "daily_reward", screens.promotion),
                ("RENT", "rent", null), ("SONG", "song", null),
            })
            {
                host.Run("state " + state);
                host.Run("wait 0.5");
                Assert.Equal(name, Screen(host));
                if (screen != null) Assert.True(screen.states.create, state);
                host.Run("state NONE");
                host.Run("wait 0.5");
                Assert.Equal("action_phase", Screen(host));
                if (screen != null) Assert.False(screen.states.create, state);
            }
            host.Run("state STORE");
            // Each tap moves to the next store tab: ball, then platform, then song.
            host.Run("tap store");
            Assert.Equal("shop_platform", Screen(host));
            host.Run("tap store");
            Assert.Equal("shop_song", Screen(host));
            // Showing the FIRST currency present changes the reported name to "gift" while the
            // state stays STORE.
            host.scene.controller.popups.currency.present.Show(QuaroRio.Application.Popups.CurrencyPresent.Type.FIRST);
            Assert.Equal("gift", Screen(host));
        }

        [Fact]
        public void GoingBackTogglesAndReenteringIsIgnored()
        {
            var host = Play.Game();
            var controller = host.scene.controller;
            var games = controller.counter.values.games;
            // Entering GAME while already in GAME is ignored: p stays NONE and the games count
            // does not change.
            host.Run("state GAME");
            Assert.Equal(Controller.State.NONE, controller.p);
            Assert.Equal(games, controller.counter.values.games);
            host.Run("state MORE");
            // NONE returns from MORE to GAME and records MORE as the previous state.
            host.Run("state NONE");
            Assert.Equal(Controller.State.GAME, controller.state);
            Assert.Equal(Controller.State.MORE, controller.p);
            // A second NONE toggles back to MORE. By then the games count has risen by one, which
            // the direct GAME request did not do.
            host.Run("state NONE");
            Assert.Equal(Controller.State.MORE, controller.state);
            Assert.Equal(games + 1, controller.counter.values.games);
            host.Run("state PAUSE");
            Assert.Equal("pause", Screen(host));
        }
    }
}
