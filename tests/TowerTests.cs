/*
 * Checks the generated tower. Plates sit below the ball 6 units apart, each turned differently,
 * and the level ends on a finish plate. With "lower_difficulty" set, missed levels move plates to
 * begin stages. A malformed level map still plays on the scene's counts, and levels past a short
 * "level_boost" list still build. From level 25 plates animate, and dragging turns the tower by
 * half the dragged amount.
 */
using System.Linq;
using QuaroRio;
using QuaroRio.Application.Entities;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TowerTests
    {
        /// <summary>
        /// Collects the Plate children of the environment parent whose create state is set, sorted
        /// by position.time, so index 0 is the first plate below the ball.
        /// </summary>
        static Plate[] Plates(Example.Host host) => host.scene.controller.environment.parent.transform.Cast<Transform>()
            .Select(t => t.GetComponent<Plate>()).Where(p => p && p.states.create).OrderBy(p => p.position.time).ToArray();

        [Fact]
        public void PlatesGoBelowTheBallOneGapApartAndEndWithAFinishPlate()
        {
            // With this map the level has 3 numbered plates plus a finish plate, four in all.
            var host = Play.Game("level_map", "3|0|0|0");
            Play.Until(host, () => Plates(host).Any(p => p.CompareTag("Finish")));
            var plates = Plates(host);
            Assert.Equal(-2, plates[0].transform.position.y, 3);
            // The y positions step down 6 at a time: -2, -8, -14, -20.
            Assert.Equal(new[] { 6f, 6f, 6f }, plates.Zip(plates.Skip(1), (a, b) => a.transform.position.y - b.transform.position.y));
            Assert.Equal(new[] { 0, 1, 2, 3 }, plates.Select(p => p.index));
            // Four distinct rounded y angles, so no two plates share a rotation.
            Assert.Equal(4, plates.Select(p => Mathf.Round(p.transform.localEulerAngles.y)).Distinct().Count());
            Assert.True(plates[3].CompareTag("Finish"));
            Assert.Equal(3, host.scene.controller.generator.components.plate.numberPlate);
        }

        [Fact]
        public void MissedLevelsMovePlatesToEasierStages()
        {
            foreach (var (missing, begin) in new[] { (7, true), (2, false) })
            {
                var host = Play.Start("lower_difficulty", 3, "level_map", "5|3|0|9");
                Storage.SetInt("counter.levelMissing", missing);
                host.scene.controller.generator.distance = 200;
                host.Run("wait 2");
                // Plate 5 is past the five begin plates unless two misses' worth moved it back.
                Assert.Equal(begin, Plates(host)[5].name.StartsWith("PlateNNNNN___"));
                // 17 equals the map's fields summed, 5+3+0+9, and it is the same whether plates
                // moved or not.
                Assert.Equal(17, host.scene.controller.generator.components.plate.numberPlate);
            }
        }

        [Fact]
        public void MalformedLevelMapPlaysOnTheSceneCounts()
        {
            var host = Play.Game("level_map", "5,5|3,3|0,0");
            // The scene's 5 begin and 3 easy plates a level.
            Assert.Equal(8, host.scene.controller.generator.components.plate.numberPlate);
            // Passing one plate scores one point even with the malformed map.
            Play.Pass(host, 1);
            Assert.Equal(1, host.scene.controller.counter.score);
        }

        [Fact]
        public void LevelsPastAShortBoostListBuildAndFromLevel25PlatesAnimate()
        {
            foreach (var level in new[] { 25, 50 })
            {
                // Three empty fields, so both levels 25 and 50 lie past the boost list.
                var host = Play.Start("level_boost", ",,");
                Storage.SetInt("counter.level", level);
                host.Run("wait 2");
                Assert.True(Plates(host).Length > 2);
                // A new plate's first Start stops its animation; a restart builds from used ones.
                host.Run("state FINISH");
                host.Run("wait 1.5");
                Assert.Contains(Plates(host), p => p.animator.enabled);
            }
        }

        [Fact]
        public void DraggingTurnsTheTower()
        {
            var host = Play.Game();
            var tower = host.scene.controller.environment.parent.transform;
            host.Run("drag 90");
            // Dragging 90 turns the tower 45 degrees; dragging -30 then takes off 15, leaving 30.
            Assert.Equal(45, tower.localEulerAngles.y, 2);
            host.Run("drag -30");
            Assert.Equal(30, tower.localEulerAngles.y, 2);
        }
    }
}
