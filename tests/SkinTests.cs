/*
 * Checks how the environment builds its skin colour schemes. It covers the scheme counts and
 * colours taken from the built-in strings, and replacement by a remote "skin_0" string when the
 * stored "use_skin_config" flag is set. It also covers wrapping of the plate index over a skin's
 * schemes, and how a stored skin number maps to an index, a name and an owned pick. Each test
 * starts the game through Play and writes Storage values. It then either waits through start-up or
 * calls UpdateIndexes, so the environment rereads those values before the asserts.
 */
using System.Linq;
using QuaroRio;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SkinTests
    {
        /// <summary>
        /// Unpacks a 0xRRGGBB int into a Color by dividing each byte by 255; 0xff6c20 gives red 1,
        /// green 108/255 and blue 32/255.
        /// </summary>
        static Color Hex(int rgb) => new Color((rgb >> 16) / 255f, (rgb >> 8 & 255) / 255f, (rgb & 255) / 255f);

        [Fact]
        public void SchemesComeFromTheBuiltInStrings()
        {
            var environment = Play.Game().scene.controller.environment;
            // The three skins hold 30, 30 and 10 built-in schemes, in that order.
            Assert.Equal(new[] { 30, 30, 10 }, environment.skinSchemes.Select(s => s.schemeColors.Length));
            var scheme = environment.skinSchemes[1].schemeColors[3];
            Assert.Equal(("3", "0", Hex(0xcf1e00), Hex(0xf3b169), Hex(0x6f6f6f)),
                (scheme.backgroundIndex, scheme.platformIndex, scheme.ballEmission, scheme.effect, scheme.ball));
            Assert.Equal(new[] { Hex(0x009eff), Hex(0xff6c20), Hex(0x009eff) }, environment.skinSchemes.Select(s => s.schemeColors[9].collision));
        }

        [Fact]
        public void RemoteSkinIsUsedOnlyWhenTheStoredFlagIsSet()
        {
            foreach (var flag in new[] { false, true })
            {
                // The remote string holds two schemes split by '|'. The asserts below read the
                // second entry: its first two fields become backgroundIndex "6" and platformIndex
                // "8", and its last field becomes the effect colour 0xddeeff.
                var host = Play.Start("skin_0", "5,7,112233,445566|6,8,aabbcc,ddeeff");
                Storage.SetBool("use_skin_config", flag);
                host.Run("wait 2");
                var environment = host.scene.controller.environment;
                var scheme = environment.skinSchemes[0].schemeColors[1];
                // With the flag set, skin 0 keeps only the two remote schemes, not its 30 built-in
                // ones.
                Assert.Equal(flag ? 2 : 30, environment.skinSchemes[0].schemeColors.Length);
                Assert.Equal(flag ? ("6", "8") : ("1", "0"), (scheme.backgroundIndex, scheme.platformIndex));
                Assert.Equal(Hex(flag ? 0xddeeff : 0x82ab06), scheme.effect);
                // Built-in strings keep their platform index too when it is set.
                Assert.Equal(flag ? "3" : "0", environment.skinSchemes[1].schemeColors[3].platformIndex);
            }
        }

        [Fact]
        public void SchemeWrapsByPlateIndexOverTheSkinsSchemes()
        {
            var host = Play.Start();
            // Plate index 45 wraps by the skin's scheme count: 45 mod 30 = 15 for skin 0, and 45
            // mod 10 = 5 for skin 2.
            Storage.SetInt("counter.plateIndex", 45);
            host.Run("wait 2");
            var environment = host.scene.controller.environment;
            foreach (var (skin, wrapped) in new[] { (0, 15), (2, 5) })
            {
                Storage.SetInt("store.skin", 2002 + skin);
                environment.UpdateIndexes();
                Assert.Equal(environment.skinSchemes[skin].schemeColors[wrapped], environment.GetScheme());
            }
        }

        [Fact]
        public void StoredSkinGivesAClampedIndexAndItsNameAnd2001AnOwnedOne()
        {
            var host = Play.Start();
            // Marks 2004 as owned, which only matters for the 2001 draw below.
            Storage.SetBool("store.skin.2004", true);
            host.Run("wait 2");
            var environment = host.scene.controller.environment;
            // Stored numbers above the range clamp to the last index, so 2010 gives 2 "Vegetable".
            // Both 0 and 1500 fall back to index 0 "Fruit".
            foreach (var (stored, index, name) in new[] { (2003, 1, "Cake"), (2010, 2, "Vegetable"), (0, 0, "Fruit"), (1500, 0, "Fruit") })
            {
                Storage.SetInt("store.skin", stored);
                environment.UpdateIndexes();
                Assert.Equal((index, name), (environment.GetSkinIndex(), environment.GetSkinName()));
            }
            // 2001 picks at random among the owned: 2002 (free) and 2004, never 2003.
            Storage.SetInt("store.skin", 2001);
            // The query is lazy, so Distinct enumerates it and runs UpdateIndexes once for each of
            // the 30 draws.
            var picks = Enumerable.Range(0, 30).Select(_ => { environment.UpdateIndexes(); return environment.index.skin; });
            Assert.Equal(new[] { 2002, 2004 }, picks.Distinct().OrderBy(i => i));
        }
    }
}
