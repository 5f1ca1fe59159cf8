/*
 * Builds a fixed table of challenge levels in levelData.levels: 50 sessions times 3 items, so item
 * k belongs to session k / 3 and is that session's item k % 3. Each item holds several
 * LevelSegments whose begin, easy, mid, hard and super-hard counts are drawn at random. Sessions
 * 0, 1 and 2 have their own ranges; later sessions scale with a repeat factor. The third item of
 * each session gets the largest hard counts, and a remote parameter can raise those further.
 * Controller.OnStart calls buildLevelData during loading.
 */
using System.Collections.Generic;
using QuaroRio.Application.Entities;
using QuaroRio.Misc;
using QuaroRio.Platform;
using Firebase = QuaroRio.Platform.Firebase;
namespace QuaroRio.Application {
public class ControllerChallenge : Entity
{
    /// <summary>
    /// Filled by buildLevelData; GetLevelData returns this same object.
    /// </summary>
    public LevelData levelData;

    public LevelData GetLevelData()
    {
        return levelData;
    }

    protected override void OnStart()
    {
    }

    /// <summary>
    /// Reads a remote integer parameter that defaults to 0; only the value 1 selects the harder
    /// ranges.
    /// </summary>
    private bool IsHardLevel() {
        return Firebase.Parameters.GetInt("level_challenge_us_hard", 0) == 1;
    }

    public void buildLevelData()
    {
        // A new list replaces any earlier build, so repeated calls do not accumulate items.
        // levelData itself must already exist or this line throws.
        levelData.levels = new List<LevelItem>();
        var totalSession = 50;
        for (var session = 0; session < totalSession; session++)
        {
            // Each pass of this loop creates one LevelItem; the inner loops below add its
            // LevelSegments.
            for (var segment = 0; segment < 3; segment++)
            {
                var levelItem = new LevelItem();
                levelItem.levelSegments = new List<LevelSegment>();
                switch (session)
                {
                    // Two segments per item, each with begin Math.Random(3, 4), easy 1 and hard 1;
                    // item 2 adds mid 2. If begin draws 3, totalCount is 3+1+0+1+0 = 5, or 7 in
                    // item 2.
                    case 0:

                        for (var i = 0; i < 2; i++)
                        {
                            LevelSegment levelSegment = new LevelSegment();
                            levelSegment.beginCount = Math.Random(3, 4);
                            levelSegment.easyCount = 1;
                            levelSegment.midCount = 0;
                            levelSegment.hardCount = 1;
                            levelSegment.superHardCount = 0;
                            if (segment == 2) {
                              levelSegment.midCount = 2;
                            }
                            levelSegment.totalCount = levelSegment.beginCount + levelSegment.easyCount +
                                                    levelSegment.midCount + levelSegment.hardCount + levelSegment.superHardCount;

                            levelItem.levelSegments.Add(levelSegment);
                        }

                        break;
                    // Three segments per item; only item 2 adds hard Math.Random(1, 3) and a
                    // super-hard count of 1.
                    case 1:

                        for (var i = 0; i < 3; i++)
                        {
                            LevelSegment levelSegment = new LevelSegment();
                            levelSegment.beginCount = Math.Random(3, 5);
                            levelSegment.easyCount = Math.Random(1, 2);
                            levelSegment.midCount = 0;
                            levelSegment.hardCount = 0;
                            levelSegment.superHardCount = 0;
                            if (segment == 2) {
                                levelSegment.hardCount = Math.Random(1, 3);
                                levelSegment.superHardCount = 1;
                            }
                            levelSegment.totalCount = levelSegment.beginCount + levelSegment.easyCount +
                                                    levelSegment.midCount + levelSegment.hardCount + levelSegment.superHardCount;

                            levelItem.levelSegments.Add(levelSegment);
                        }

                        break;
                    // Four segments per item: begin drops to Math.Random(1, 2) while mid
                    // Math.Random(2, 3) is added, and item 2 again adds hard and one super-hard.
                    case 2:

                        for (var i = 0; i < 4; i++)
                        {
                            LevelSegment levelSegment = new LevelSegment();
                            levelSegment.beginCount = Math.Random(1, 2);
                            levelSegment.easyCount = Math.Random(1, 2);
                            levelSegment.midCount = Math.Random(2, 3);
                            levelSegment.hardCount = 0;
                            levelSegment.superHardCount = 0;
                            if (segment == 2) {
                                levelSegment.hardCount = Math.Random(2, 3);
                                levelSegment.superHardCount = 1;
                            }
                            levelSegment.totalCount = levelSegment.beginCount + levelSegment.easyCount +
                                                    levelSegment.midCount + levelSegment.hardCount + levelSegment.superHardCount;

                            levelItem.levelSegments.Add(levelSegment);
                        }

                        break;
                    // repeat sets both the number of segments and the offsets of every range: 2
                    // for sessions 3 to 20, 3 for 21 to 30, 4 for 31 to 49. The checks run in
                    // order, so a later threshold overrides an earlier one.
                    default:
                        var repeat = 2;

                        if (session > 20) {
                            repeat = 3;
                        }

                        if (session > 30) {
                            repeat = 4;
                        }

                        if(session > 50) {
                            repeat = 5;
                        }
                        for (var i = 0; i < repeat; i++)
                        {
                            LevelSegment levelSegment = new LevelSegment();
                            // The lower bounds are random too, so each range's floor varies. With
                            // repeat 3: begin Math.Random(Math.Random(1, 2), 3), easy
                            // Math.Random(Math.Random(4, 5), 7), mid Math.Random(Math.Random(3, 4)
                            // + 3, 11).
                            levelSegment.beginCount = Math.Random(Math.Random(1, 2), repeat );
                            levelSegment.easyCount = Math.Random(Math.Random(4, 5), repeat + 4);
                            levelSegment.midCount = Math.Random(Math.Random(3, 4) + repeat, repeat + 8);
                            levelSegment.superHardCount = Math.Random(1, 2);
                            // In item 2 the super-hard count drawn above is replaced. With repeat
                            // 3, the normal ranges are hard Math.Random(13, 16) and super-hard
                            // Math.Random(4, 5); the hard variant uses Math.Random(16, 21) and
                            // Math.Random(5, 7). IsHardLevel is queried again for every such
                            // segment.
                            if (segment == 2) {
                                if(IsHardLevel()){
                                    levelSegment.hardCount = Math.Random(repeat * 2 + 10, repeat * 2 + 15);
                                    levelSegment.superHardCount = Math.Random(2 + repeat, 4 + repeat);
                                } else {
                                    levelSegment.hardCount = Math.Random(repeat * 2 + 7, repeat * 2 + 10);
                                    levelSegment.superHardCount = Math.Random(1 + repeat, 2 + repeat);
                                }
                                
                            }
                            // totalCount is the sum of the five counts as they stand after the
                            // draws above.
                            levelSegment.totalCount = levelSegment.beginCount + levelSegment.easyCount +
                                                    levelSegment.midCount + levelSegment.hardCount + levelSegment.superHardCount;

                            levelItem.levelSegments.Add(levelSegment);
                        }

                        break;
                }

                levelData.levels.Add(levelItem);
            }
        }
    }
}
}
