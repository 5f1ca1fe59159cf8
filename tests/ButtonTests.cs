/*
 * Checks the menu buttons and what they store: which applications get promoted, the present's
 * countdown and its schedule of waits, the social reward given once, and how an owned no-ads
 * purchase changes ads and the More screen. Each test starts a fresh host through Play and reads
 * Storage keys directly to see what a button saved.
 */
using System.Linq;
using QuaroRio;
using Xunit;
using Controller = QuaroRio.Application.Controller;

namespace Tests
{
    public class ButtonTests
    {
        [Fact]
        public void PromotedApplicationIsOneOfTheList()
        {
            var host = Play.Game();
            // Over thirty draws, the distinct ids, once sorted, must be exactly 1, 2 and 3.
            var ids = Enumerable.Range(0, 30).Select(_ => host.scene.controller.controllers.applications.GetApplication().id).Distinct();
            Assert.Equal(new[] { "1", "2", "3" }, ids.OrderBy(id => id));
            host.Run("state PROMOTION");
            host.Run("wait 1");
            Assert.NotEmpty(host.scene.controller.screens.promotion.application.text);
        }

        [Fact]
        public void PresentCountsDownThenOpensTheGiftAndStartsTheNextWait()
        {
            var host = Play.Game();
            var present = host.scene.present;
            // The wait is stored in seconds, so 300 is five minutes and the label reads 04:xx or
            // 05:xx.
            Assert.Equal(300, Storage.GetInt("present.time.elapsed"));
            Assert.Matches("^0[45]:[0-5][0-9]$", present.text1.text);
            // A tap before the wait is over opens no present popup.
            host.Run("tap Present");
            Assert.False(host.scene.controller.popups.currency.present.states.create);
            var waits = new int[8];
            for (var i = 0; i < waits.Length; i++)
            {
                // Moves the start time back by the whole wait plus one second, so the next tap
                // finds the present ready.
                Storage.SetInt("present.time.current", Times.Now() - Storage.GetInt("present.time.elapsed") - 1);
                host.Run("wait 0.1");
                host.Run("tap Present");
                Assert.Equal("gift", host.scene.controller.GetScreenName());
                // Each opening stores the next wait in seconds; dividing by 60 gives minutes, so
                // 900 becomes 15.
                waits[i] = Storage.GetInt("present.time.elapsed") / 60;
                host.scene.controller.popups.currency.present.Hide();
                host.Run("wait 0.5");
            }
            Assert.Equal(new[] { 15, 30, 60, 15, 45, 60, 15, 30 }, waits);
        }

        [Fact]
        public void SocialRewardIsGivenOnceAndKept()
        {
            var host = Play.Game();
            var counter = host.scene.controller.counter;
            Assert.True(host.scene.social.background.states.create);
            host.Run("tap Social");
            host.Run("tap Social");
            host.Run("wait 1");
            // Several taps still pay only once: 50 currency in all, with the reward flag stored.
            host.Run("tap Social");
            host.Run("wait 1");
            Assert.Equal(50, counter.values.currency);
            Assert.True(Storage.GetBool("social.reward"));
            host.scene.social.Destroy();
            // Once the reward flag is stored, rebuilding the social button leaves its background
            // off.
            host.scene.social.Create(true);
            Assert.False(host.scene.social.background.states.create);
        }

        [Fact]
        public void RestoredNoAdsTurnsAdsOffAndDropsTheButton()
        {
            // Runs once without and once with the owned purchase, each on a new host so the
            // store's owned list starts cleared.
            foreach (var owned in new[] { false, true })
            {
                var host = Play.Start();
                if (owned) Services.AppStore.AddOwned("noads");
                host.Run("wait 2");
                Assert.Equal((Controller.State.GAME, owned), (host.scene.controller.state, QuaroRio.Platform.Ad.IsDisabled()));
                host.Run("state MORE");
                host.Run("wait 0.5");
                Assert.Equal(!owned, host.scene.controller.screens.more.noAds.states.create);
            }
        }
    }
}
