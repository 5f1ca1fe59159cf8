/*
 * Drives the player ball through a run. Collisions with tagged arches set the current plate, spawn
 * splashes and queue a jump, which LateUpdate performs during unpaused GAME. passCount counts
 * plates passed since the last bounce, and reaching maxPassCount enters boost, where Fail arches
 * are smashed through instead of ending the run. A Finish arch breaks its plate and resets level
 * progress; a nonzero plate index also starts a delayed stage switch. Reset and Jump write the
 * global Physics.gravity, which the particle decorations read.
 */
using System;
using System.Collections.Generic;

using DG.Tweening;

using QuaroRio.Audio;
using QuaroRio.Platform;
using QuaroRio.Platform.Firebase;

using UnityEngine;

namespace QuaroRio.Application.Entities {
    public class Character : Element {
        [Header("Character references")]
        public Node content;
        public Ball ball;
        public TrailRenderer trail;
        public Node streakAnimation;
        public Collider collider;

        //--[ Constructors ]-->>

        private List<string> perfectString = new List<string>() {
            "brilliant",
            "fantastic",
            "great",
            "wonderful",
            "amazing",
            "superb",
            "awesome",
            "fabulous",
            "marvelous",
            "good",
            "perfect"
        };

        private int perfectCount = 1;
        public bool gameOver;
        /// <summary>
        /// Collisions set this and LateUpdate consumes it, so the jump happens outside the physics
        /// callback and only while the game runs.
        /// </summary>
        bool pendingJump;
        /// <summary>
        /// Counts plates passed since the last bounce; Jump and OnFinish set it back to zero.
        /// </summary>
        int passCount;
        /// <summary>
        /// Passes needed for boost: with 3, the third OnScore call in one fall switches to BOOST.
        /// </summary>
        [HideInInspector] public int maxPassCount = 3;
        private float durationJump;
        bool spawnPaint;
        public bool begin;
        /// <summary>
        /// Set by a Finish hit on a plate with a nonzero index, and cleared in the same
        /// OnCollisionEnter once the switch is scheduled.
        /// </summary>
        bool switchStage;
        bool showStage;
        public Audio audio;
        private int currentIndex = -1;

        /// <summary>
        /// Reset and Jump write this into the global Physics.gravity, so every rigidbody and the
        /// gravity-scaled particles depend on it.
        /// </summary>
        public float gravity = -140;
        public float velocity = 60;
        /// <summary>
        /// Update uses this range, moving drag from startDrag toward finalDrag as passCount grows.
        /// </summary>
        public float startDrag = 1;
        public float finalDrag = 2;

        private enum CharacterStatus {
            NORMAL,
            BOOST
        }
        private Plate plate;
        private CharacterStatus characterStatus;

        [Serializable]
        public struct Audio {
            public AudioSource splash1;
            public AudioSource splash2;
        }
        /// <summary>
        /// Clip ids returned by AndroidNativeAudio.load in OnStart and played by Jump; they are
        /// separate from the AudioSource fields in audio.
        /// </summary>
        private int splash1, splash2;

        //--[ MonoBehaviour ]-->>

        protected override void OnStart() {
            AndroidNativeAudio.makePool(2);
            splash1 = AndroidNativeAudio.load("splash1.wav");
            splash2 = AndroidNativeAudio.load("splash2.wav");
        }

        public void ChangeSoundState() {
            // Copies Sound.state onto every native player: unmuted resumes them all, and any other
            // state pauses them all.
            if (Sound.state == Sound.State.UNMUTED) {
                AndroidNativeAudio.resumeAll();
            } else {
                AndroidNativeAudio.pauseAll();
            }
        }

        /// <summary>
        /// Rotates perfectString by returning the head and moving it to the tail, so brilliant
        /// comes before fantastic and the list repeats after eleven calls.
        /// </summary>
        private string GetPerfectMessage() {
            // get item
            string item = perfectString[0];
            // remove
            perfectString.RemoveAt(0);
            // add
            perfectString.Add(item);
            // ---
            return item;
        }

        /// <summary>
        /// Called for each plate passed. Once the count exceeds maxPassCount - 1, boost is entered
        /// a single time (tracking and mission calls), while the streak trail is switched on for
        /// every such pass. Points grow with both values: the third pass at level 2 scores 3 × (2 +
        /// 1) = 9.
        /// </summary>
        public void OnScore() {
            passCount++;

            controller.counter.OnProgress(1);

            if (passCount > maxPassCount - 1) {
                if (characterStatus == CharacterStatus.NORMAL) {
                    TrackCounter.OnCounter(Platform.CountType.OS_BOOST);
                    Tracker.StatusChange.Send();
                    characterStatus = CharacterStatus.BOOST;
                    controller.controllers.mission.OnBoost();
                }
                OnTrail(1);
            }

            int score = passCount * (controller.counter.values.level + 1);
            controller.counter.OnScore(score);

            if (controller.screens.game.states.create) {
                controller.screens.game.HideMainMenu();
            }
        }

        protected override void OnCreate() {
            base.OnCreate();
            Reset();
        }

        /// <summary>
        /// Builds a new Sprites/Default material on every call, with a gradient in the ball
        /// emission color whose alpha fades from 0.8 at the head to 0 at the tail.
        /// </summary>
        public void UpdateTrailColor() {
            var scheme = controller.environment.GetScheme();
            scheme.ballEmission.a = 1;
            trail.material = new Material(Shader.Find("Sprites/Default"));
            Gradient gradient = new Gradient();
            gradient.SetKeys(
                new GradientColorKey[] { new GradientColorKey(scheme.ballEmission, 0.1f), new GradientColorKey(scheme.ballEmission, 0.5f) },
                new GradientAlphaKey[] { new GradientAlphaKey(0.8f, 0), new GradientAlphaKey(0, 1) }
            );
            trail.colorGradient = gradient;
        }

        /// <summary>
        /// Mode 0 stops the streak particles and shows a cleared trail, and mode 1 plays the streak
        /// and hides the trail. Any other value only updates currentIndex.
        /// </summary>
        public virtual void OnTrail(int index = 0) {
            currentIndex = index;
            switch (currentIndex) {
                case 0: // hide
                    streakAnimation.GetComponent<ParticleSystem>().Stop();
                    trail.enabled = true;
                    trail.Clear();
                    break;
                case 1: // spawn
                    streakAnimation.GetComponent<ParticleSystem>().Play();
                    trail.enabled = false;
                    break;
                default:
                    break;
            }
        }

        protected override void OnDestroy() {
            base.OnDestroy();
        }

        /// <summary>
        /// Entry point from Ball. OnFinish runs first against the plate from the last landing. Then
        /// plate is replaced by the hit object's plate if it has an Arch, before the state switches
        /// to LOSE.
        /// </summary>
        public void OnFail(Collision collision) {
            OnFinish();
            if (collision.gameObject.GetComponent<Arch>()) {
                plate = collision.gameObject.GetComponent<Arch>().plate;
            }
            controller.ChangeState(Controller.State.LOSE);
        }

        //--[ Collisions ]-->>

        protected override void OnCollisionEnter(Collision collision) {
            // Any tagged arch becomes the current plate and its position goes to the plate
            // generator, so every object with these tags needs an Arch component.
            switch (collision.gameObject.tag) {
                case "Fail":
                case "Normal":
                case "Finish":
                    plate = collision.gameObject.GetComponent<Arch>().plate;
                    controller.generator.components.plate.SetCurrentPosition(plate.position);
                    break;
            }
            switch (collision.gameObject.tag) {
                case "Finish":
                    // A Finish arch switches the generator to endless mode before the branches
                    // below run.
                    controller.generator.components.plate.SwichEndlessMode();
                    break;
            }
            switch (collision.gameObject.tag) {
                case "Fail":

                    if (controller.state == Application.Controller.State.GAME) {
                        // In boost, a Fail arch is painted and bounced on like a normal one
                        // instead of ending the run.
                        if (IsBoost()) {
                            SpawnPaint(collision.gameObject.GetComponent<Arch>());
                            pendingJump = true;
                        } else {
                            OnFinish();

                            // delay action
                            controller.ChangeState(Controller.State.LOSE, 0);
                        }
                    }
                    break;
                case "Normal":
                    // begin stays true from Reset until the first Normal landing. That landing
                    // shows level progress, refreshes the skin element and starts the music, once
                    // per run.
                    if (begin) {
                        begin = false;
                        showStage = true;

                        // show target process
                        controller.screens.game.ShowLevelProcess();
                        // skin
                        controller.screens.game.skinElement.OnUpdateData();
                        // on play
                        controller.controllers.songs.Play();
                    }
                    SpawnPaint(collision.gameObject.GetComponent<Arch>());
                    // Outside GAME the splash is still requested, but SpawnPaint returns early and
                    // no jump is queued.
                    if (controller.state == Controller.State.GAME) {
                        pendingJump = true;
                    }
                    break;
                case "Finish":
                    if (controller.state == Controller.State.GAME) {

                        SpawnPaint(collision.gameObject.GetComponent<Arch>());
                        plate.BreakOut();
                        pendingJump = true;

                        // A nonzero plate index starts a stage switch that hides the progress and
                        // skin UI and marks the next level; index 0 shows that UI instead.
                        if (plate.index != 0) {
                            switchStage = true;
                            controller.screens.game.HideLevelProcesss();

                            // hide skin element
                            controller.screens.game.skinElement.Hide();

                            controller.counter.nextLevel = true;
                        } else {
                            // show target process
                            controller.screens.game.ShowLevelProcess();

                            // show
                            showStage = true;
                            // skin
                            controller.screens.game.skinElement.Show();
                            controller.screens.game.skinElement.OnUpdateData();
                        }

                        //counter level
                        controller.counter.ResetLevelProgress(controller.generator.components.plate.numberPlate);

                        OnTrail(0);

                        // spawn
                        Elements.SkinPool skin = controller.environment.GetCurrentSkin();
                        // Two bursts, 13 and 33 units below the ball, mark the finish.
                        var burst = (CharacterDecoration2)skin.characterDecoration2.Create();
                        burst.SetPositionY(this.GetPositionY() - 13f);
                        burst.OnSplash();
                        burst = (CharacterDecoration2)skin.characterDecoration2.Create();
                        burst.SetPositionY(this.GetPositionY() - 33f);
                        burst.OnSplash();
                    }
                    break;
            }

            // switch stage
            if (switchStage) {
                // This puts passCount past the boost threshold, so the queued jump takes the boost
                // branch, with the plate break, the second splash clip and the camera shake.
                passCount = maxPassCount + 1;
                switchStage = false;
                controller.generator.components.plate.OnStage();
                // After 1 s the streak trail returns. When popup_unlock_skin is 1, the next
                // platform skin is checked: a locked one opens the unlock popup if OnStageCounter
                // returns 0, and an unlocked one only advances OnStageCounter.
                Sequence(
                    this.Delay(1f),
                    this.Finish(() => {
                        OnTrail(1);

                        UpdateTrailColor();

                        if (Parameters.GetInt("popup_unlock_skin") == 1) {
                            int index = controller.environment.GetScheme().platformIndex.ToInt() + 1;
                            bool unlocked = controller.counter.IsPlateUnlock(index);

                            if (!unlocked) {
                                if (controller.counter.OnStageCounter() == 0) {
                                    controller.popups.unlock.skin.Show(() => {
                                        controller.screens.game.mainMenu.Create(true);

                                        if (Parameters.GetInt("popup_unlock_fs") == 1) {
                                            // With popup_unlock_fs at 1, the game resumes only
                                            // from Ad.OnFinish's update callback, while its state
                                            // callback shows or destroys the process popup.
                                            Ad.OnFinish(onUpdate => {
                                                controller.Resume();
                                            }, onState => {
                                                if (onState) {
                                                    controller.popups.process.Show();
                                                } else {
                                                    controller.popups.process.Destroy();
                                                }
                                            });
                                        } else {
                                            controller.Resume();
                                        }

                                    });
                                }
                            } else {
                                controller.counter.OnStageCounter();
                            }
                        }
                    })
                );
                // After 1.5 s the ball and camera are recentered at height 0. The generator's next
                // position restarts four plate distances below, so distance 10 gives y = -40.
                // Colors then tween to the current scheme.
                Sequence(
                    this.Delay(1.5f),
                    this.Finish(() => {

                        this.SetPositionY(0);

                        controller.cameras.parent.transform.position = new Vector3(0, 0, controller.cameras.parent.transform.position.z);
                        controller.generator.components.plate.position.y = -4 * controller.generator.components.plate.distance;

                        UpdateColor(true);
                        controller.generator.components.plate.ChangeBackGround();
                    })
                );
            }
        }

        //--[ Others ]-->>

        PlatePosition GetCurrentPosition() {
            return controller.generator.components.plate.currentPosition;
        }

        /// <summary>
        /// Starts or resumes play: it refreshes the texture, sets colors instantly, and calls
        /// OnStageFinish only when no next level is pending from a Finish hit.
        /// </summary>
        public virtual void OnGame() {
            // Back from REVIVE the ball stays where OnContinual put it; any other run starts it over.
            if (controller.p != Controller.State.REVIVE) Create(true);
            UpdateTexture();

            if (!controller.counter.nextLevel) {
                controller.screens.game.OnStageFinish();
            }

            UpdateColor(false);
            UpdateTrailColor();

            controller.controllers.songs.Play();
        }

        /// <summary>
        /// Puts the ball back at (0, 5, -7) with scale 1.8, no velocity, gravity off and normal
        /// status. Clearing pendingJump keeps a jump queued before a loss from firing in the next
        /// run.
        /// </summary>
        public virtual void Reset() {
            gameOver = false;
            begin = true;

            pendingJump = false;
            passCount = 0;

            this.SetPosition(0, 5, -7);
            this.SetScale(1.8f);

            this.ResetVelocity();
            OnTrail(0);

            UpdateTrailColor();

            Physics.gravity = new Vector3(0, gravity, 0);
            this.SetGravity(false);

            characterStatus = CharacterStatus.NORMAL;
        }

        /// <summary>
        /// With anim, the ball color and emission tween over 0.5 s; without it they are set at
        /// once. Both paths then rebuild the trail.
        /// </summary>
        protected void UpdateColor(bool anim = true) {
            var scheme = controller.environment.GetScheme();
            scheme.ball.a = 1;
            scheme.ballEmission.a = 1;
            if (anim) {
                ball.Color(0.5f, scheme.ball);
                ball.Color(0.5f, "_EmissionColor", scheme.ballEmission);
            } else {
                ball.SetColor(scheme.ball);
                ball.SetColor("_EmissionColor", scheme.ballEmission);
            }

            UpdateTrailColor();
        }

        public virtual void OnPause() {
            this.GetComponents().rigidBody.useGravity = false;
        }

        public virtual void OnResume() {
            this.GetComponents().rigidBody.useGravity = true;
        }

        /// <summary>
        /// Continues after a loss by putting a fresh plate under the ball and jumping at once,
        /// without waiting for a collision.
        /// </summary>
        public virtual void OnContinual() {
            ReplaceCurrentPlate();
            Jump();
        }

        public void BreakOutCurrentPlate() {
            plate.isBreakOut = false;
            if (plate.isActiveAndEnabled) {
                plate.BreakOut();
            } else {
                plate.Destroy(true);
            }
        }

        public Plate GetPlate() {
            return plate;
        }

        /// <summary>
        /// Replaces the current plate with a plateBegin pool instance that carries over its
        /// texture, height and generator position, rotated 90 or -90 degrees by Math.Probably(50).
        /// The old plate is destroyed, and the ball is placed 5 above the new one with gravity on.
        /// With no plate, only the level progress is shown.
        /// </summary>
        public void ReplaceCurrentPlate() {
            if (plate) {
                var angle = Math.Probably(50) ? 90 : -90;
                var archplate = (Plate)controller.environment.GetCurrentSkin().plateBegin.GetPool(1).Create();
                archplate.UpdateTexture(plate);
                archplate.SetRotationY(angle);
                archplate.SetPositionY(plate.GetPositionY());
                archplate.position = plate.position;
                plate.Destroy(true);
                plate = archplate;
                this.SetPosition(0, plate.GetPositionY() + 5f, -7f);
                this.GetComponents().rigidBody.useGravity = true;
            }
            controller.screens.game.ShowLevelProcess();
        }

        /// <summary>
        /// Stops the run and needs plate to be set by an earlier landing. The ball is parked 2
        /// above the plate with no velocity, drag or gravity, music and tweens pause, boost and
        /// trail reset, and the loss goes to tracking and the counter.
        /// </summary>
        public virtual void OnFinish() {
            passCount = 0;
            transform.DOPause();
            plate.StopAnimation();
            this.SetPositionY(plate.GetPositionY() + 2f);

            controller.controllers.songs.Pause();

            this.ResetVelocity();

            this.GetComponents().rigidBody.drag = 0;

            this.GetComponents().rigidBody.useGravity = false;

            OnTrail(0);

            characterStatus = CharacterStatus.NORMAL;

            TrackCounter.OnCounter(Platform.CountType.OS_LOSE);

            controller.counter.OnLevelMissing();
        }

        public virtual void OnRevive() {

        }

        public virtual void OnStore() {

        }

        public virtual void OnRent() {

        }

        public virtual void OnMore() {

        }

        public virtual void OnWheel() {

        }

        public virtual void OnCapture() {

        }

        public virtual void OnPromotion() {

        }

        public virtual void OnLose() {
            this.ResetVelocity();
        }

        public virtual void UpdateMenu() {

        }

        public virtual void UpdateGame() {

        }

        public virtual void UpdateFinish() {

        }

        public virtual void UpdateRevive() {

        }

        public virtual void UpdatePrepare() {

        }

        public virtual void UpdateStore() {

        }

        public virtual void UpdateRent() {

        }

        public virtual void UpdateMore() {

        }

        public virtual void UpdateWheel() {

        }

        public virtual void UpdateCapture() {

        }

        public virtual void UpdatePromotion() {

        }

        public virtual void UpdateTexture() {

        }

        protected virtual void UpdateContent() {
            content.SetPosition(transform.position.x, transform.position.y, transform.position.z);
        }

        public bool IsBoost() {
            return passCount >= maxPassCount;
        }

        /// <summary>
        /// Applies a bounce. The ball runs a squash-and-stretch scale sequence, then plays either a
        /// boost smash (plate BreakOut, splash2, camera shake) or splash1. Finally the body gets
        /// upward velocity, and the pass count and boost status reset.
        /// </summary>
        private void Jump() {

            controller.controllers.mission.OnJump();
            this.ResetVelocity();
            ball.Sequence(ball.Scale(0.01f, 1.1f, 0.6f, 1.1f)
                .SetEase(Ease.InOutBounce),
                ball.Scale(0.5f, 1, 1.1f, 1)
                .SetEase(Ease.InOutBounce),
                ball.Scale(0.2f, 1, 1, 1f)
                .SetEase(Ease.InOutBounce));


            if (IsBoost()) {
                plate.BreakOut();
                if (Sound.state == Sound.State.UNMUTED) {
                    AndroidNativeAudio.play(splash2);
                }
                // shake camera
                if (controller.cameras.main.GetTween("shake") == null) {
                    controller.cameras.main.Sequence(
                        controller.cameras.main.Shake(0.5f, 0.5f, 10f, 10f),
                        controller.cameras.main.Name("shake")
                    );
                }
            } else {
                if (Sound.state == Sound.State.UNMUTED) {
                    AndroidNativeAudio.play(splash1);
                }
            }

            if (!switchStage) {
                OnTrail(0);
            }

            this.GetComponents().rigidBody.velocity = new Vector3(0, velocity, 0);
            Physics.gravity = new Vector3(0, gravity, 0);
            passCount = 0;

            characterStatus = CharacterStatus.NORMAL;
        }

        /// <summary>
        /// Nothing spawns outside GAME. The splash takes the ball's x and z, then is parented to
        /// the arch with its world position kept and listed in listCD, so Arch.DestroyDecoration
        /// can remove it later.
        /// </summary>
        private void SpawnPaint(Arch currentPlatform) {

            if (controller.state != Controller.State.GAME) {
                return;
            }
            Elements.SkinPool skin = controller.environment.GetCurrentSkin();

            var splash = (CharacterDecoration1)skin.characterDecoration1.Create();
            splash.SetParent(null, false);
            splash.SetPositionX(controller.character.GetPositionX());
            splash.SetPositionZ(controller.character.GetPositionZ());
            splash.SetScale(0.65f);
            splash.SetParent(currentPlatform, true);
            currentPlatform.listCD.Add(splash);
            splash.SetPositionY(1.65f);
            splash.OnSplash();

            var burst = (CharacterDecoration2)skin.characterDecoration2.Create();
            burst.SetPositionY(this.GetPositionY() - 13f);
            burst.OnSplash();
        }

        protected override void Update() {
            base.Update();

            // Drag rises with passes: with startDrag 1, finalDrag 2 and numberPlate 5, passCount 2
            // gives t = 2 / 4 = 0.5 and drag 1.5; Mathf.Lerp clamps t to 0..1.
            this.GetComponents().rigidBody.drag = Mathf.Lerp(startDrag, finalDrag, passCount * 1f / (controller.generator.components.plate.numberPlate - 1));
            if (!pause.state) {
                if (controller.state == Controller.State.GAME) {
                    // Once the generator index is past 0, a body left without gravity is switched
                    // back to a falling, non-kinematic body.
                    if (controller.generator.components.plate.index > 0) {
                        if (!this.GetComponents().rigidBody.useGravity) {
                            this.GetComponents().rigidBody.useGravity = true;
                            this.GetComponents().rigidBody.isKinematic = false;
                        }
                    }
                    UpdateContent();
                }
            }
        }

        protected override void LateUpdate() {
            base.LateUpdate();
            if (!pause.state) {
                if (controller.state == Controller.State.GAME) {
                    // Jumps queued by collisions run here, after the frame's updates, only during
                    // unpaused GAME; otherwise the flag stays set.
                    if (pendingJump) {
                        pendingJump = false;
                        Jump();
                    }

                    if (showStage) {
                        controller.screens.game.OnStageFinish();
                        showStage = false;
                    }
                }
            }
        }
    }
}
