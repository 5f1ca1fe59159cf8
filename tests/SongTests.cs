/*
 * Checks where the songs controller gets its audio. The first song loads from the package, other
 * songs download into persistentDataPath, and a failed download still leaves the game starting
 * without a clip. The song is chosen by writing "store.song" before waiting through start-up.
 */
using System.IO;
using QuaroRio;
using Xunit;
using Controller = QuaroRio.Application.Controller;

namespace Tests
{
    public class SongTests
    {
        [Fact]
        public void BundledSongLoadsFromThePackageAndFadesWithPlay()
        {
            var host = Play.Game();
            var songs = host.scene.controller.controllers.songs;
            Assert.Equal("song1", songs.audioSource.clip.name);
            // Polls until the clip plays and the volume has faded up past 0.69.
            Assert.True(Play.Until(host, () => songs.audioSource.isPlaying && songs.audioSource.volume > 0.69f));
        }

        [Fact]
        public void OtherSongsDownloadToLocalStorageOnce()
        {
            var host = Play.Start();
            // Stored value 2 selects the level with id 3, whose file is song3.wav.
            Storage.SetInt("store.song", 2);
            host.Run("wait 2");
            var songs = host.scene.controller.controllers.songs;
            var local = Path.Combine(UnityEngine.Application.persistentDataPath, "song3.wav");
            Assert.Equal(3, songs.GetCurrentLevel().id);
            Assert.True(File.Exists(local));
            Assert.Equal("song3", songs.audioSource.clip.name);
            Assert.Equal(Controller.State.GAME, host.scene.controller.state);
        }

        [Fact]
        public void FailedDownloadStillStartsTheGameWithoutAClip()
        {
            var host = Play.Start();
            Storage.SetInt("store.song", 3);
            // Points WWW_ROOT at the temp directory so the download finds no file. The finally
            // block clears the variable even if the wait throws, so later tests see it unset.
            System.Environment.SetEnvironmentVariable("WWW_ROOT", Path.GetTempPath());
            try { host.Run("wait 3"); }
            finally { System.Environment.SetEnvironmentVariable("WWW_ROOT", null); }
            // The download was tried and gave no file: no clip loads, its popup hides and play starts.
            Assert.False(host.scene.controller.popups.process.states.create);
            Assert.Null(host.scene.controller.controllers.songs.audioSource.clip);
            Assert.Equal(Controller.State.GAME, host.scene.controller.state);
        }
    }
}
