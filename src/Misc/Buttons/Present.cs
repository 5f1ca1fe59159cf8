/*
 * Drives a timed present button that switches between a countdown and a claimable state. The
 * unlock moment is kept in Storage as a start timestamp plus a wait. OnCreate compares it with
 * Times.Now to pick a state, and Update ticks the countdown and flips to ACTIVE once time runs
 * out. A tap on an ACTIVE present restarts the wait through ChangeTime and opens the currency
 * present popup. ChangeState plays each state's enter animation only when the state actually
 * changes.
 */
using DG.Tweening;
using QuaroRio.Entities;
using Sound = QuaroRio.Audio.Sound;

namespace QuaroRio.Application.Misc.Buttons
{
    public class Present : Button
    {
        /// <summary>
        /// Clips for the three escalating pulses of the ACTIVE loop and for a tap while still
        /// counting down.
        /// </summary>
        [System.Serializable]
        public struct Audio
        {
            public UnityEngine.AudioSource active1;
            public UnityEngine.AudioSource active2;
            public UnityEngine.AudioSource active3;
            public UnityEngine.AudioSource normal;
        }

        /// <summary>
        /// NONE lasts only until OnCreate picks a real state; NORMAL counts down, ACTIVE can be
        /// claimed.
        /// </summary>
        public enum State
        {
            NONE,
            NORMAL,
            ACTIVE
        }

        [UnityEngine.Header("Entity references")]
        public Controller controller;

        [UnityEngine.Header("Button references")]
        public Text text1;

        public Text text2;

        [UnityEngine.Header("Present audio references")]
        public Audio audio;
        
        protected State state;

        /// <summary>
        /// From NONE, an unlock time at or after now means still counting. A stored sum of zero or
        /// less means no wait was started, so the first one starts. Any other past time means the
        /// present is ready. A button recreated in NORMAL or ACTIVE replays its animation directly,
        /// since ChangeState would ignore the unchanged state.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            switch (state)
            {
                case State.NONE:
                    {
                        if (this.GetTime() >= Times.Now())
                        {
                            ChangeState(State.NORMAL);
                        }
                        else
                        {
                            if (this.GetTime() <= 0)
                            {
                                this.ChangeTime();
                                ChangeState(State.NORMAL);
                            }
                            else
                            {
                                ChangeState(State.ACTIVE);
                            }
                        }
                    }
                    break;
                case State.ACTIVE:
                    OnActive();
                    break;
                case State.NORMAL:
                    OnNormal();
                    break;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// Returns the button to full scale, white and opaque, brings in the countdown text after
        /// 0.2 s, and shrinks, fades and destroys the claim text.
        /// </summary>
        protected virtual void OnNormal()
        {
            StopTweens(false);
            Spawn
            (
                this.Sequence
                (
                    this.Scale(0.2, 1)
                ),
                this.Sequence
                (
                    this.Color(0.2, 1, 1, 1, 1)
                ),
                this.Sequence
                (
                    this.Fade(0.2, 1)
                )
            );
            text1.Create(true);
            text1.SetScale(0);
            text1.SetFade(0);
            text1.Spawn
            (
                text1.Sequence
                (
                    text1.Delay(0.2),
                    text1.Scale(0.2, 1).SetEase(Ease.InOutSine)
                ),
                text1.Sequence
                (
                    text1.Delay(0.2),
                    text1.Fade(0.2, 1).SetEase(Ease.InOutSine)
                )
            );
            text2.Spawn
            (
                text2.Sequence
                (
                    text2.Scale(0.2, 0).SetEase(Ease.InOutSine)
                ),
                text2.Sequence
                (
                    text2.Fade(0.2, 0).SetEase(Ease.InOutSine),
                    text2.Finish(() =>
                    {
                        text2.Destroy(true);
                    })
                )
            );
        }

        /// <summary>
        /// Loops forever with three pops to 1.3 and back, each adding a stronger vibration and its
        /// own clip, then a 2 s pause. A parallel sequence blinks alpha between 0.5 and 1 on the
        /// same 0.6 s plus 2 s timing. Feedback fires only while the controller is in FINISH, so
        /// elsewhere the loop runs silently.
        /// </summary>
        protected virtual void OnActive()
        {
            this.SetScale(1);
            this.SetColor(1, 1, 1, 1);
            Spawn
            (
                this.Sequence
                (
                    this.Scale(0.1, 1.3),
                    this.Finish(() =>
                    {
                        if (controller.state == Controller.State.FINISH)
                        {
                            Vibration.Vibrate(Vibration.Style.Light);
                            Sound.Play(audio.active1);
                        }
                    }),
                    this.Scale(0.1, 1),
                    this.Scale(0.1, 1.3),
                    this.Finish(() =>
                    {
                        if (controller.state == Controller.State.FINISH)
                        {
                            Vibration.Vibrate(Vibration.Style.Medium);
                            Sound.Play(audio.active2);
                        }
                    }),
                    this.Scale(0.1, 1),
                    this.Scale(0.1, 1.3),
                    this.Finish(() =>
                    {
                        if (controller.state == Controller.State.FINISH)
                        {
                            Vibration.Vibrate(Vibration.Style.Heavy);
                            Sound.Play(audio.active3);
                        }
                    }),
                    this.Scale(0.1, 1),
                    this.Delay(2),
                    this.Loops()
                ),
                this.Sequence
                (
                    this.Fade(0.1, 0.5),
                    this.Fade(0.1, 1),
                    this.Fade(0.1, 0.5),
                    this.Fade(0.1, 1),
                    this.Fade(0.1, 0.5),
                    this.Fade(0.1, 1),
                    this.Delay(2),
                    this.Loops()
                )
            );
            text2.Create(true);
            text2.SetScale(0);
            text2.SetFade(0);
            text2.Spawn
            (
                text2.Sequence
                (
                    text2.Delay(0.2),
                    text2.Scale(0.2, 0.95).SetEase(Ease.InOutSine),
                    text2.Finish(() =>
                    {
                        // The breathing loop between 1.05 and 0.95 starts only after the grow-in
                        // ends, so it begins from 0.95.
                        text2.Sequence
                        (
                            text2.Scale(0.5, 1.05).SetEase(Ease.InOutSine),
                            text2.Scale(0.5, 0.95).SetEase(Ease.InOutSine),
                            text2.Loops()
                        );
                    })
                ),
                text2.Sequence
                (
                    text2.Delay(0.2),
                    text2.Fade(0.2, 1).SetEase(Ease.InOutSine)
                )
            );
            text1.Spawn
            (
                text1.Sequence
                (
                    text1.Scale(0.2, 0).SetEase(Ease.InOutSine)
                ),
                text1.Sequence
                (
                    text1.Fade(0.2, 0).SetEase(Ease.InOutSine),
                    text1.Finish(() =>
                    {
                        text1.Destroy(true);
                    })
                )
            );
        }

        /// <summary>
        /// Claiming restarts the timer before switching state, so the next countdown is measured
        /// from the tap; it also hides the rectangle ad. In NORMAL the button only shakes: +10,
        /// -20, +20, -10 sum to zero, so it ends where it began.
        /// </summary>
        protected override void OnPointerClick()
        {
            base.OnPointerClick();
            switch (state)
            {
                case State.ACTIVE:
                    ChangeTime();
                    ChangeState(State.NORMAL);
                    QuaroRio.Platform.Ad.Hide(QuaroRio.Platform.Ad.Type.RECTANGLE);
                    controller.popups.currency.present.Show(Popups.CurrencyPresent.Type.FIRST);
                    break;
                case State.NORMAL:
                    this.Sequence
                    (
                        this.MoveBy(0.1, 10, 0).SetEase(Ease.InSine),
                        this.MoveBy(0.1, -20, 0).SetEase(Ease.InSine),
                        this.MoveBy(0.1, 20, 0).SetEase(Ease.InSine),
                        this.MoveBy(0.1, -10, 0).SetEase(Ease.InSine)
                    );
                    break;
            }
        }

        /// <summary>
        /// NONE plays no sound.
        /// </summary>
        protected override void OnPointerClickAudio()
        {
            switch (state)
            {
                case State.ACTIVE:
                    base.OnPointerClickAudio();
                    break;
                case State.NORMAL:
                    Sound.Play(audio.normal);
                    break;
            }
        }

        /// <summary>
        /// Unlock moment as stored start plus wait; ChangeTime always writes both parts together.
        /// </summary>
        protected virtual int GetTime()
        {
            return Storage.GetInt("present.time.current") + Storage.GetInt("present.time.elapsed");
        }

        /// <summary>
        /// Waits run 5, 15, 30, 60, 15, 45 and 60 minutes, and index 6 goes back to 1, so the
        /// 5-minute wait is used only once and then 15, 30, 60, 15, 45, 60 repeats. A stored index
        /// outside 0 to 6 leaves the wait at 0 and the index unchanged.
        /// </summary>
        protected virtual void ChangeTime()
        {
            int index = Storage.GetInt("present.index");
            int time = 0;
            switch (index)
            {
                case 0:
                    ++index;
                    time = Times.Minutes(5);
                    break;
                case 1:
                    ++index;
                    time = Times.Minutes(15);
                    break;
                case 2:
                    ++index;
                    time = Times.Minutes(30);
                    break;
                case 3:
                    ++index;
                    time = Times.Minutes(60);
                    break;
                case 4:
                    ++index;
                    time = Times.Minutes(15);
                    break;
                case 5:
                    ++index;
                    time = Times.Minutes(45);
                    break;
                case 6:
                    index = 1;
                    time = Times.Minutes(60);
                    break;
            }
            // The start is stamped as now, so each wait counts from this call, not from when the
            // previous wait ended.
            Storage.SetInt("present.time.current", Times.Now());
            Storage.SetInt("present.time.elapsed", time);
            Storage.SetInt("present.index", index);
            Storage.Save();
        }

        protected virtual void ChangeState(State state)
        {
            if (this.state != state)
            {
                this.state = state;
                switch (this.state)
                {
                    case State.NORMAL:
                        OnNormal();
                        break;
                    case State.ACTIVE:
                        OnActive();
                        break;
                }
            }
        }

        /// <summary>
        /// Called every frame in NORMAL: once the seconds left drop below zero it switches to
        /// ACTIVE, otherwise it shows the minutes and seconds left through text1.
        /// </summary>
        protected virtual void UpdateNormal()
        {

            if (Times.SecondsLeft(GetTime()) < 0)
            {
                ChangeState(State.ACTIVE);
            }
            else
            {
                text1.SetData(new string[]
                {
                    Times.Decorate(Times.MinutesLeft(GetTime())),
                    Times.Decorate(Times.SecondsLeft(GetTime()))
                });
            }
        }

        protected virtual void UpdateActive()
        {

        }

        protected override void Update()
        {
            base.Update();
            switch (state)
            {
                case State.NORMAL:
                    UpdateNormal();
                    break;
                case State.ACTIVE:
                    UpdateActive();
                    break;
            }
        }
    }
}
