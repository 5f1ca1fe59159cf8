/*
 * Builds the level's track one plate at a time, placing each plate a fixed distance below the
 * last, turning it relative to the previous angle, and picking its pool by which difficulty band
 * its index falls in. Reset loads physics, control and level tables from Firebase.Parameters and
 * overwrites the inspector lists. It then calls ResetLeveOld, which turns the player's level into
 * the band ends m1 to m4 and the plate count. Each Create call gets timing from
 * CreatePlatePosition and a plate from CreatePlateOld, then advances index and position. The plate
 * at index numberPlate ends the cycle and restarts index at 0. ResetToFirst instead sizes the run
 * from the song's bpm and duration.
 */
using QuaroRio.Application.Entities;
using UnityEngine;
using Firebase = QuaroRio.Platform.Firebase;

namespace QuaroRio.Application.Generators
{
    public class Plate : Components
    {
        /// <summary>
        /// Per-level tables indexed by levelIndex: the four count lists give how many plates fall
        /// in each difficulty band, and each boostCount entry is either empty or a type|angle pair
        /// read by CreatePlateOld.
        /// </summary>
        [System.Serializable]
        public struct LevelSetting
        {
            public System.Collections.Generic.List<int> beginCount;
            public System.Collections.Generic.List<int> easyCount;
            public System.Collections.Generic.List<int> midCount;
            public System.Collections.Generic.List<int> hardCount;
            public System.Collections.Generic.List<string> boostCount;
        }

        [System.Serializable]
        public struct Settings
        {
            public LevelSetting levelSetting;
        }

        [Header("Component settings")]
        public Settings settings;
        /// <summary>
        /// Vertical gap between plates: Create lowers position by it after each plate, and
        /// CreatePlatePosition scales speed by it.
        /// </summary>
        [Header("Games settings")]
        public float distance;
        /// <summary>
        /// Start time of the next plate; each CreatePlatePosition stamps it on the plate and then
        /// adds timeStep.
        /// </summary>
        [HideInInspector]
        public float totalTime;
        /// <summary>
        /// Seconds per beat, 60 / bpm, set in ResetToFirst, so each plate lasts one beat.
        /// </summary>
        [HideInInspector]
        public float timeStep;
        [HideInInspector]
        float timeInterval;
        /// <summary>
        /// Index at which CreatePlatePosition marks END_GAME; ResetLeveOld sets it to m4,
        /// ResetToFirst sets it from the song length.
        /// </summary>
        public int numberPlate;
        public int levelIndex;
        [HideInInspector]
        public GameMode gameMode;
        public Node background;
        public int index;
        protected bool decorations;

        public PlatePosition currentPosition;

        PlatePosition lastPostion;

        /// <summary>
        /// Accumulated Y rotation: each plate adds a turn to the previous plate's angle instead of
        /// taking an absolute angle.
        /// </summary>
        float constructAngle;
        int countDivisor;
        public int stage;

        int segementCount;

        /// <summary>
        /// Missed levels per step of easing in ResetLeveOld; 0 turns easing off.
        /// </summary>
        int lowerDifficulty;
        /// <summary>
        /// Cumulative band ends: indices below m1 are begin plates, below m2 easy, below m3 mid,
        /// below m4 hard, and m4 is the level's plate count.
        /// </summary>
        int m1, m2, m3, m4;

        /// <summary>
        /// Fallback for level_map: four pipe-separated lists of comma-separated counts, applied in
        /// order to beginCount, easyCount, midCount and hardCount.
        /// </summary>
        private const string levelDefault = "5,5,5,5,3,3,3,3,3,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1|3,3,3,6,6,6,6,5,5,5,5,5,5,5,4,4,4,3,3,3,3,3,3,3,3,3,3,3,3,3,3,2,2,2,2,2,2,2,2,2,2,2,2,2,2,2,2,2,2,2|0,0,1,0,0,1,5,7,8,9,12,15,15,15,15,15,15,15,15,15,10,10,10,10,10,10,10,10,10,10,10,10,10,10,10,10,10,10,10,10,10,10,10,10,10,10,10,10,10,10|0,0,0,0,0,0,1,3,6,8,8,9,10,10,10,10,10,15,15,21,22,23,24,25,26,27,28,28,30,30,30,30,30,30,30,30,30,30,30,30,32,33,34,35,36,37,38,39,45,50";
        public int levelMapIndex;

        /// <summary>
        /// Fallback for level_boost: one comma-separated entry per level index, where an empty
        /// entry means no boost and a type|angle entry sets the pool and turn CreatePlateOld uses.
        /// </summary>
        private const string levelBoostData = ",,,,0|5,,,,,,0|5,,,,0|5,,,,,,0|5,,,,0|5,,,,,,0|5,,,,0|5,,,,,,0|5,,,,0|5,,,,,,";
        int lastIndex;

        /// <summary>
        /// ResetToFirst restores distance to this value.
        /// </summary>
        public float distanceStart = 6f;
        public float distanceMax = 10f;

        /// <summary>
        /// Sprites built by ChangeSprite, keyed by resource path, so each background texture is
        /// turned into a sprite only once.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, Sprite> cache = new System.Collections.Generic.Dictionary<string, Sprite>();

        /// <summary>
        /// Stamps the plate with the current totalTime and a one-beat duration, then advances the
        /// clock. The type uses index before Create increments it, so with numberPlate 26, indices
        /// 0 to 25 are TRACK and index 26 is END_GAME. Speed is distance times beats per second:
        /// distance 6 at 120 bpm gives 12.
        /// </summary>
        public PlatePosition CreatePlatePosition()
        {
            PlatePosition position = new PlatePosition();
            position.time = totalTime;
            position.duration = timeStep;
            timeInterval += timeStep;
            totalTime += timeStep;
            if (index >= numberPlate)
            {
                position.type = PlateType.END_GAME;
            }
            else
            {
                position.type = PlateType.TRACK;
            }
            position.distance = distance;
            position.speed = position.distance * GetCurrentLevel().bpm / 60f;
            lastPostion = position;
            return position;
        }

        /// <summary>
        /// In endless mode CheckTimeValue passes regardless of time.
        /// </summary>
        public void SwichEndlessMode()
        {
            gameMode = GameMode.ENDLESS;
        }

        public SongData GetCurrentLevel()
        {
            return controller.controllers.songs.GetCurrentLevel();
        }

        public void SetCurrentPosition(PlatePosition p)
        {
            currentPosition = p;
        }

        bool firstPlatform = true;

        /// <summary>
        /// Sizes the run from the song rather than the level tables. totalTime continues from the
        /// current position's time, so the clock is not rewound. Speed uses the same
        /// distance-times-beats-per-second formula as CreatePlatePosition.
        /// </summary>
        public virtual void ResetToFirst()
        {
            this.distance = distanceStart;
            SongData songData = this.GetCurrentLevel();
            this.currentPosition.position = Vector3.zero;
            this.currentPosition.distance = this.distance;
            this.currentPosition.speed = songData.bpm * (this.distance / 60f);
            this.totalTime = this.currentPosition.time;
            this.timeStep = 60f / songData.bpm;
            this.currentPosition.index = 1;
            // At 120 bpm timeStep is 0.5, so a 90.3 second song gives 180.6, truncated to 180
            // plates.
            this.numberPlate = (int)(songData.duration / this.timeStep);
            this.gameMode = GameMode.NONE;
            this.lastPostion = null;
            controller.environment.UpdateIndexes();
        }

        protected new void Start()
        {

        }

        /// <summary>
        /// Starts a new stage: updates the counter's level, recomputes the bands and numberPlate
        /// for it, then resets progress to the generator plate component's count.
        /// </summary>
        public void OnStage()
        {
            this.controller.counter.OnLevel();
            ResetLeveOld();
            controller.counter.ResetLevelProgress(controller.generator.components.plate.numberPlate);
        }

        LevelData GetLevelData()
        {
            return controller.controllers.challenge.GetLevelData();
        }

        LevelSetting GetLevelSetting()
        {
            return settings.levelSetting;
        }

        /// <summary>
        /// Sizes the level from the challenge LevelData instead: the player level picks a
        /// LevelItem, bounded to the list, and numberPlate is the sum of its segments' totalCount.
        /// It leaves m1 to m4 untouched.
        /// </summary>
        void ResetLevel()
        {
            segementCount = 0;
            lastIndex = 0;
            levelIndex = Math.Range(controller.counter.values.level, 0, GetLevelData().levels.Count - 1);
            LevelItem item = GetLevelData().levels[levelIndex];
            numberPlate = 0;
            foreach (LevelSegment segment in item.levelSegments)
            {
                numberPlate += segment.totalCount;
            }
        }

        /// <summary>
        /// When easing is on, each full lowerDifficulty of missed levels adds one to lower, capped
        /// at min(7, hard count) / 3. lower moves plates from the mid and hard bands into the begin
        /// and easy bands without changing the total. Example: counts 1, 5, 12, 8 with
        /// lowerDifficulty 3 and levelMissing 7 give lower 2, so m1 3, m2 12, m3 22, m4 26.
        /// </summary>
        void ResetLeveOld()
        {
            // The other three lists are read with this same levelIndex, so each needs at least as
            // many entries as beginCount.
            levelIndex = Math.Range(controller.counter.values.level, 0, GetLevelSetting().beginCount.Count - 1);
            int lower = 0;
            countDivisor = 1;
            if (lowerDifficulty > 0 && controller.counter.values.levelMissing >= lowerDifficulty)
            {
                lower = Math.Range(controller.counter.values.levelMissing / lowerDifficulty, 0, Mathf.Min(7, GetLevelSetting().hardCount[levelIndex]) / 3);
            }
            // countDivisor is 1 here, so the divisions leave the counts unchanged.
            m1 = GetLevelSetting().beginCount[levelIndex] / countDivisor + lower;
            m2 = m1 + GetLevelSetting().easyCount[levelIndex] / countDivisor + lower + lower;
            m3 = m2 + GetLevelSetting().midCount[levelIndex] / countDivisor - lower;
            m4 = m3 + GetLevelSetting().hardCount[levelIndex] / countDivisor - lower - lower;
            numberPlate = m4;
        }

        /// <summary>
        /// Restarts generation at the top: index 0, position (0, -2, 0), angle -80 and the
        /// first-plate flag set. It then loads tuning from remote parameters, passing the second
        /// argument of each call as its default.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            index = 0;

            position.x = 0;
            position.y = -2;
            position.z = 0;
            constructAngle = -80;
            firstPlatform = true;

            stage = 0;
            segementCount = 0;
            lastIndex = 0;

            controller.character.gravity = Firebase.Parameters.GetFloat("physic_gravity", 0f);
            controller.character.velocity = Firebase.Parameters.GetFloat("ball_velocity", 0f);
            controller.character.startDrag = Firebase.Parameters.GetFloat("start_darg", 0f);
            controller.character.finalDrag = Firebase.Parameters.GetFloat("final_darg", 0f);

            controller.control.maxRotSpeed = Firebase.Parameters.GetInt("max_rotate_speed_131", 0);
            controller.control.rotateSpeed = Firebase.Parameters.GetInt("rotate_speed_131", 0);

            controller.character.maxPassCount = Firebase.Parameters.GetInt("boost_plate_count", 0);
            // Keeps at least one pass even when the parameter is 0 or negative.
            if (controller.character.maxPassCount < 1)
                controller.character.maxPassCount = 1;

            controller.counter.StageCountMax = Firebase.Parameters.GetInt("stage_count_max", 3);
            controller.counter.UpdateStateCounter();
            lowerDifficulty = Firebase.Parameters.GetInt("lower_difficulty", 0);
            string levelMap = Firebase.Parameters.GetString("level_map", levelDefault);
            string levelBoost = Firebase.Parameters.GetString("level_boost", levelBoostData);
            // The tables are replaced only when level_map splits into exactly four parts.
            // Otherwise the inspector lists and the existing boostCount stay as they are.
            string[] values = levelMap.TrimSplit('|');
            if (values.Length == 4)
            {
                string[] temp;
                int length;

                temp = values[0].TrimSplit(',');
                // Only existing slots are overwritten: extra config entries are dropped and the
                // lists never grow. GetLevelSetting returns a copy of the struct, but its lists
                // are shared references, so these writes reach settings.
                length = Mathf.Min(temp.Length, GetLevelSetting().beginCount.Count);
                for (int i = 0; i < length; i++)
                {
                    GetLevelSetting().beginCount[i] = temp[i].ToInt();
                }
                temp = values[1].TrimSplit(',');
                length = Mathf.Min(temp.Length, GetLevelSetting().easyCount.Count);
                for (int i = 0; i < length; i++)
                {
                    GetLevelSetting().easyCount[i] = temp[i].ToInt();
                }
                temp = values[2].TrimSplit(',');
                length = Mathf.Min(temp.Length, GetLevelSetting().midCount.Count);
                for (int i = 0; i < length; i++)
                {
                    GetLevelSetting().midCount[i] = temp[i].ToInt();
                }
                temp = values[3].TrimSplit(',');
                length = Mathf.Min(temp.Length, GetLevelSetting().hardCount.Count);
                for (int i = 0; i < length; i++)
                {
                    GetLevelSetting().hardCount[i] = temp[i].ToInt();
                }
                temp = levelBoost.TrimSplit(',');
                // The new list must be assigned through settings.levelSetting; assigning it on the
                // copy that GetLevelSetting returns would be lost.
                settings.levelSetting.boostCount = new System.Collections.Generic.List<string>();
                length = temp.Length;
                for (int i = 0; i < length; i++)
                {
                    GetLevelSetting().boostCount.Add(temp[i]);
                }
                // Pads to midCount's length with empty entries (no boost), so indexing by
                // levelIndex stays in range.
                if (length < GetLevelSetting().midCount.Count)
                    for (int i = 0; i < GetLevelSetting().midCount.Count - length; i++)
                    {
                        GetLevelSetting().boostCount.Add("");
                    }
            }
            // Bands and plate count are recomputed only after the tables are loaded, and progress
            // is then reset to the new count.
            ResetLeveOld();
            controller.counter.ResetLevelProgress(numberPlate);
            ChangeBackGround();
        }

        /// <summary>
        /// Loads the texture once per path and wraps it in a full-size sprite with a centred pivot
        /// at 100 pixels per unit. Later calls with the same path reuse the cached sprite.
        /// </summary>
        void ChangeSprite(string path)
        {
            if (!cache.ContainsKey(path))
            {
                var texture = Resources.Load(path, typeof(Texture2D)) as Texture2D;
                Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100f);
                cache.Add(path, sprite);
            }
            background.ChangeSprite(cache[path]);
        }

        /// <summary>
        /// With use_bg_skin at 1, the default, two parallel sequences run. One fades to 0 over 0.5
        /// s and swaps the sprite when done; the other waits 0.5 s and fades back to 1, so the swap
        /// happens while hidden. Otherwise Bg/0 is set at once without fading.
        /// </summary>
        public void ChangeBackGround()
        {
            if (Firebase.Parameters.GetInt("use_bg_skin", 1) == 1)
            {
                background.Spawn
                    (
                        background.Sequence
                        (
                            background.Fade(0.5, 0),
                            background.Finish(() =>
                            {
                                ChangeSprite("Bg/" + controller.environment.GetScheme().backgroundIndex.ToInt());
                            })
                        ),
                        background.Sequence
                        (
                            background.Delay(0.5),
                            background.Fade(0.5, 1)
                        )
                    );
            }
            else
            {
                ChangeSprite("Bg/0");
            }
        }

        int GetValue(string key)
        {
            return Firebase.Parameters.GetInt(key, 0);
        }

        /// <summary>
        /// True once the position's start time passes value, or at any time in endless mode.
        /// </summary>
        bool CheckTimeValue(PlatePosition pos, float value)
        {
            return pos.time > value || gameMode == GameMode.ENDLESS;
        }

        /// <summary>
        /// The boost entry belongs to the level, not the plate: when levelIndex has one, every
        /// plate from index 1 up to m4 comes from the begin pool it names and turns by its fixed
        /// angle. Random turns take their sign from Random.Range(-5, 5), an int from -5 to 4, with
        /// Mathf.Sign(0) equal to 1, so left and right are equally likely. The magnitude comes from
        /// the band's range with the upper bound excluded.
        /// </summary>
        Entities.Plate CreatePlateOld()
        {
            Entities.Plate plate = null;
            string levelBoost = settings.levelSetting.boostCount[levelIndex];
            int boostPlateType = -1;
            float boostangle = 0;
            if (!string.IsNullOrEmpty(levelBoost))
            {
                // An entry such as 0|5 gives boostPlateType 0 and boostangle 5, so a non-empty
                // entry must hold both parts.
                string[] values = levelBoost.TrimSplit('|');
                boostPlateType = values[0].ToInt();
                boostangle = values[1].ToFloat();
            }

            // Index 0 is tested first, so it never falls into a band even when m1 is above 0.
            if (index == 0)
            {
                // Only the first plate after Reset starts at plus or minus 90 with begin pool 1.
                // Index 0 after an END_GAME wrap gets a finish plate and a relative turn.
                if (firstPlatform)
                {
                    constructAngle = Math.Probably(50) ? 90 : -90;
                    plate = (Entities.Plate)controller.environment.GetCurrentSkin().plateBegin.GetPool(1).Create();
                    firstPlatform = false;
                }
                else
                {
                    plate = (Entities.Plate)controller.environment.GetCurrentSkin().plateFinish.GetRandomPool(0).Create();
                    constructAngle += Mathf.Sign(Random.Range(-5, 5)) * Random.Range(20, 60);
                }
            }
            else if (index < m1)
            {
                if (boostPlateType >= 0)
                {
                    plate = (Entities.Plate)controller.environment.GetCurrentSkin().plateBegin.GetPool(boostPlateType).Create();
                    constructAngle += boostangle;
                }
                else
                {
                    // The first four level indices use one fixed begin pool; later ones choose at
                    // random.
                    if (levelIndex < 4)
                    {
                        plate = (Entities.Plate)controller.environment.GetCurrentSkin().plateBegin.GetPool(2).Create();
                    }
                    else
                    {
                        plate = (Entities.Plate)controller.environment.GetCurrentSkin().plateBegin.GetRandomPool(1).Create();
                    }
                    constructAngle += Mathf.Sign(Random.Range(-5, 5)) * Random.Range(20, 60);
                }
            }
            else if (index < m2)
            {
                if (boostPlateType >= 0)
                {
                    plate = (Entities.Plate)controller.environment.GetCurrentSkin().plateBegin.GetPool(boostPlateType).Create();
                    constructAngle += boostangle;
                }
                else
                {
                    plate = (Entities.Plate)controller.environment.GetCurrentSkin().plateEasy.GetRandomPool(0).Create();
                    constructAngle += Mathf.Sign(Random.Range(-5, 5)) * Random.Range(60, 80);
                }
            }
            else if (index < m3)
            {
                if (boostPlateType >= 0)
                {
                    plate = (Entities.Plate)controller.environment.GetCurrentSkin().plateBegin.GetPool(boostPlateType).Create();
                    constructAngle += boostangle;
                }
                else
                {
                    constructAngle += Mathf.Sign(Random.Range(-5, 5)) * Random.Range(80, 120);
                    // Indices 9 and 10, when inside the mid band, use their own pools and always
                    // animate.
                    switch (index)
                    {
                        case 9:
                            plate = (Entities.Plate)controller.environment.GetCurrentSkin().plateMid.GetPool(0).Create();
                            plate.StartAnimation();
                            break;
                        case 10:
                            plate = (Entities.Plate)controller.environment.GetCurrentSkin().plateMid.GetRandomPool(1).Create();
                            plate.StartAnimation();
                            break;
                        default:
                            plate = (Entities.Plate)controller.environment.GetCurrentSkin().plateMid.GetRandomPool(0).Create();
                            break;
                    }
                }
            }
            else if (index < m4)
            {
                if (boostPlateType >= 0)
                {
                    plate = (Entities.Plate)controller.environment.GetCurrentSkin().plateBegin.GetPool(boostPlateType).Create();
                    constructAngle += boostangle;
                }
                else
                {
                    constructAngle += Mathf.Sign(Random.Range(-5, 5)) * Random.Range(90, 180);
                    Pool pool = controller.environment.GetCurrentSkin().plateHard.GetRandomPool(0, 5);
                    if (Firebase.Parameters.GetInt("add_plate_hard", 0) == 1)
                    {
                        pool = controller.environment.GetCurrentSkin().plateHard.GetRandomPool(0);
                    }
                    plate = (Entities.Plate)pool.Create();
                }
            }
            else
            {
                // Reached for indices from m4 on; when numberPlate equals m4, this is the END_GAME
                // plate.
                plate = (Entities.Plate)controller.environment.GetCurrentSkin().plateFinish.GetRandomPool(0).Create();
                constructAngle += Mathf.Sign(Random.Range(-5, 5)) * Random.Range(90, 180);
            }
            // Any branch whose pool returns null falls back to a random easy plate.
            if (plate == null)
                plate = (Entities.Plate)controller.environment.GetCurrentSkin().plateEasy.GetRandomPool(0).Create();

            // The accumulated angle, not the single turn, sets the plate's rotation.
            plate.SetRotationY(constructAngle);
            plate.SetIndex(this.index);
            plate.passed = false;

            // Animation chance grows with player level; levels 0 to 2 never animate here.
            if (controller.counter.values.level > 2 && controller.counter.values.level < 25)
            {
                if (Math.Probably(50))
                {
                    plate.StartAnimation();
                }
            }
            else if (controller.counter.values.level >= 25 && controller.counter.values.level < 50)
            {
                if (Math.Probably(70))
                {
                    plate.StartAnimation();
                }
            }
            else if (controller.counter.values.level >= 50)
            {
                if (Math.Probably(90))
                {
                    plate.StartAnimation();
                }
            }
            return plate;
        }

        /// <summary>
        /// Runs only when State() allows. Timing and type are stamped from the index before the
        /// plate is made, then index advances for the next call.
        /// </summary>
        public override void Create()
        {
            if (State())
            {
                PlatePosition plateInfo = CreatePlatePosition();
                plateInfo.position = position;
                plateInfo.index = index;


                Entities.Plate plate = CreatePlateOld();
                plate.position = plateInfo;
                plate.SetPosition(plateInfo.position);
                index++;
                if (plateInfo.type == PlateType.END_GAME)
                {
                    index = 0;
                    // The END_GAME plate is followed by a drop of 20 distances instead of one, for
                    // example 120 units with distance 6, before the next cycle's index 0 plate.
                    position.y -= 20 * distance;
                }
                else
                {
                    position.y -= distance;
                }
            }
        }
    }
}
