/*
 * Walks start-up: the controller stays in state NONE through the first 0.4 s, then enters GAME. By
 * then songs, store items, 150 challenge levels, a song clip and 30 skin-0 schemes are loaded.
 * Other tests check that the tutorial event depends on the stored "tutorial" flag, and that a
 * remote "song_config" JSON list replaces the bundled songs.
 */
using System.Linq;
using QuaroRio;
using Xunit;
using Controller = QuaroRio.Application.Controller;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void StartUpLoadsEverythingAndEntersGame()
        {
            var host = Play.Start();
            var controller = host.scene.controller;
            host.Run("wait 0.4");
            Assert.Equal(Controller.State.NONE, controller.state);
            // The store turns a tab before start-up has loaded their content.
            host.Run("state STORE");
            // The "tap store" output names the screen, so the tab is seen moving to shop_platform
            // during start-up.
            Assert.Contains("screen=shop_platform", host.Run("tap store"));
            host.Run("wait 1.6");
            Assert.Equal(Controller.State.GAME, controller.state);
            // The bundled list holds four songs with ids 1 to 4.
            Assert.Equal(new[] { 1, 2, 3, 4 }, controller.controllers.songs.levels.Select(s => s.id));
            Assert.NotEmpty(controller.controllers.store.GetItems(QuaroRio.Application.Item.Type.SONG));
            Assert.Equal(150, controller.controllers.challenge.GetLevelData().levels.Count);
            Assert.NotNull(controller.controllers.songs.audioSource.clip);
            Assert.False(controller.popups.process.states.create);
            Assert.Equal(30, controller.environment.skinSchemes[0].schemeColors.Length);
            // No "tutorial" flag was stored, so the tutorial event fires.
            Assert.True(controller.counter.tutorialStart);
        }

        [Fact]
        public void TutorialEventOnlyBeforeTheTutorialIsDone()
        {
            var host = Play.Start();
            Storage.SetBool("tutorial", true);
            host.Run("wait 2");
            Assert.Equal((Controller.State.GAME, false), (host.scene.controller.state, host.scene.controller.counter.tutorialStart));
        }

        [Fact]
        public void RemoteSongListReplacesTheBundledOne()
        {
            // A one-object JSON array yields exactly one level, and its Name becomes the level's
            // title.
            var host = Play.Game("song_config", "[{\"ID\":1,\"Name\":\"Remote\",\"Path\":\"song1.wav\",\"BMP\":100,\"Duration\":30}]");
            var song = Assert.Single(host.scene.controller.controllers.songs.levels);
            Assert.Equal("Remote", song.title);
            Assert.Equal(Controller.State.GAME, host.scene.controller.state);
        }
    }
}
