using System.Collections.Generic;
using System.Linq;
using QuaroRio.Application;
using Xunit;

namespace Tests
{
    public class ChallengeTests
    {
        static List<LevelItem> Levels(params object[] config) => Play.Game(config).scene.controller.controllers.challenge.GetLevelData().levels;

        // Segments per item: 2, 3, 4 in sessions 0 to 2, then 2 to 20, 3 to 30, 4 after.
        static int Repeat(int session) => session < 3 ? session + 2 : session <= 20 ? 2 : session <= 30 ? 3 : 4;

        [Fact]
        public void FiftySessionsOfThreeItemsWithSegmentsByTheRules()
        {
            var levels = Levels();
            Assert.Equal(Enumerable.Range(0, 150).Select(i => Repeat(i / 3)), levels.Select(l => l.levelSegments.Count));
            Assert.All(levels.SelectMany(l => l.levelSegments), s =>
                Assert.Equal(s.beginCount + s.easyCount + s.midCount + s.hardCount + s.superHardCount, s.totalCount));
            // Segment two is the hard variant of each session.
            for (var session = 0; session < 50; session++)
            {
                var easier = levels.Skip(session * 3).Take(2).SelectMany(l => l.levelSegments).ToList();
                // Each of its segments has more mid, hard and super-hard plates than any other.
                int Weight(LevelSegment s) => s.midCount + s.hardCount + s.superHardCount;
                Assert.All(levels[session * 3 + 2].levelSegments, s => Assert.True(Weight(s) > easier.Max(Weight)));
                // Hard plates come only in segment 2, except for session 0's single one.
                Assert.All(easier, s => Assert.Equal(session == 0 ? 1 : 0, s.hardCount));
            }
            // Later sessions draw from ranges that grow with the segment count.
            for (var session = 3; session < 50; session++)
            {
                var r = Repeat(session);
                Assert.All(levels.Skip(session * 3).Take(3).SelectMany(l => l.levelSegments), s =>
                {
                    Assert.InRange(s.beginCount, 1, r);
                    Assert.InRange(s.easyCount, 4, r + 4);
                    Assert.InRange(s.midCount, r + 3, r + 8);
                });
            }
        }

        [Fact]
        public void RemoteHardFlagRaisesTheHardRangeFromSessionThree()
        {
            foreach (var hard in new[] { false, true })
            {
                var levels = Levels("level_challenge_us_hard", hard ? 1 : 0);
                var segments = Enumerable.Range(3, 47).SelectMany(session => levels[session * 3 + 2].levelSegments.Select(s => (r: Repeat(session), s))).ToList();
                // hardCount is 2r + 7..10, or 2r + 10..15 when hard; superHardCount r + 1..2, or r + 2..4.
                Assert.Equal(Enumerable.Range(hard ? 10 : 7, hard ? 6 : 4), segments.Select(x => x.s.hardCount - 2 * x.r).Distinct().OrderBy(v => v));
                Assert.Equal(Enumerable.Range(hard ? 2 : 1, hard ? 3 : 2), segments.Select(x => x.s.superHardCount - x.r).Distinct().OrderBy(v => v));
                // The first three sessions keep their own range.
                Assert.All(levels[8].levelSegments, s => Assert.InRange(s.hardCount, 2, 3));
            }
        }
    }
}
