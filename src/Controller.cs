/*
 * Runs the game's top-level state machine and ties the scene objects together. ChangeState records
 * the previous state, stores the new one and calls the matching On* hook, which forwards to
 * environment. Each frame, Update calls UpdateStates, which forwards to the environment Update*
 * method for the current state. OnStart waits half a second, loads songs, store data and challenge
 * levels, then switches to GAME once the current song's load ends. The getters expose counter
 * values and a screen name built from the state and open popups.
 */
using QuaroRio.Application.Entities;
using QuaroRio.Misc;
using QuaroRio.Platform;
using UnityEngine;

namespace QuaroRio.Application
{
    public class Controller : QuaroRio.Controllers.Controller
    {
        /// <summary>
        /// Groups the screen components so they show as one nested block in the Unity Inspector;
        /// System.Serializable is what lets Unity display and save nested class fields.
        /// </summary>
        [System.Serializable]
        public class Screens
        {
            public Application.Screens.Game game;
            public Application.Screens.Finish finish;
            public Application.Screens.Revive revive;
            public Application.Screens.Rent rent;
            public Application.Screens.More more;
            public Application.Screens.Wheel wheel;
            public Application.Screens.Capture capture;
            public Application.Screens.Promotion promotion;
            public Application.Screens.Store store;
        }

        /// <summary>
        /// Popup components, with currency and unlock popups grouped one level deeper in the same
        /// Inspector-serializable way.
        /// </summary>
        [System.Serializable]
        public class Popups
        {
            public Application.Popups.Process process;
            public Application.Popups.Pause pause;
            public Popups.Currency currency;
            public Popups.Unlock unlock;

            [System.Serializable]
            public class Currency
            {
                public Application.Popups.CurrencyMission mission;
                public Application.Popups.CurrencyPresent present;
                public Application.Popups.CurrencyPromotion promotion;
            }

            [System.Serializable]
            public class Unlock
            {
                public Application.Popups.UnlockIndex index;
                public Application.Popups.UnlockRandom random;
                public Application.Popups.UnlockSkin skin;
            }
        }

        /// <summary>
        /// Camera nodes; GetCamera reads the Camera component from main.
        /// </summary>
        [System.Serializable]
        public class Cameras
        {
            public Node parent;
            public Node main;
            public Node share;
            public Node ui;
        }

        /// <summary>
        /// Sub-controllers reached by other components through controller.controllers, for example
        /// songs and store in OnStart.
        /// </summary>
        [System.Serializable]
        public class Controllers
        {
            public ControllerStore store;
            public ControllerMissions mission;
            public ControllerApplications applications;
            public ControllerNotifications notifications;
            public ControllerSongs songs;
            public ControllerChallenge challenge;
        }

        /// <summary>
        /// NONE is also ChangeState's default argument, where it means "go back to the previous
        /// state". PAUSE has no branch in ChangeState or UpdateStates, and LOSE has a branch only
        /// in ChangeState.
        /// </summary>
        public enum State
        {
            NONE = 0,
            LOSE = 1,
            GAME = 2,
            FINISH = 3,
            REVIVE = 4,
            STORE = 5,
            SONG = 6,
            RENT = 7,
            MORE = 8,
            WHEEL = 9,
            CAPTURE = 10,
            PROMOTION = 11,
            PAUSE = 12
        }

        [Header("Controller references")]
        public Controller.Cameras cameras;
        public Controller.Controllers controllers;
        public Application.Entities.Character character;
        public Application.Control control;
        public Application.Counter counter;
        public Application.Generator generator;
        public Application.Environment environment;
        public Application.Elements elements;
        public Controller.Screens screens;
        public Controller.Popups popups;

        /// <summary>
        /// Current state; GetScreenName and ControllerMissions read it to decide what is active.
        /// </summary>
        [HideInInspector]
        public Controller.State state;
        /// <summary>
        /// Previous state, set by ChangeState just before state changes and restored by
        /// ChangeState() with no argument.
        /// </summary>
        [HideInInspector]
        public Controller.State p;

        protected override void OnStart()
        {
            base.OnStart();
            // Delay(0.5) followed by Finish runs the callback after half a second.
            this.Sequence(
                this.Delay(0.5),
                this.Finish(() =>
                {
                    // LoadListSong must run before DownloadSong, because DownloadSong picks the
                    // current entry out of the levels list this call fills.
                    controllers.songs.LoadListSong();
                    controllers.store.LoadData();
                    controllers.challenge.buildLevelData();
                    screens.store.OnContent();
                    Platform.Ad.Fetch(Platform.Ad.Type.INTERSTITIAL);
                    // The first switch to GAME happens only after the current song's load has
                    // ended; when its download fails, gameplay starts without an audio clip.
                    controllers.songs.DownloadSong(() =>
                    {
                        environment.ReloadIndex();
                        ChangeState(Controller.State.GAME);
                        // A missing or false tutorial flag sends the tutorial-begin event and
                        // marks the counter as being in the tutorial.
                        if (!Storage.GetBool("tutorial"))
                        {
                            Platform.Tracker.Events.Send(Platform.FireEvent.TUTORIAL_BEGIN, string.Empty);
                            counter.tutorialStart = true;
                        }
                    });
                })
            );
        }

        /// <summary>
        /// The hooks below forward to the environment method of the same name. ChangeState calls
        /// them after assigning state, so environment already sees the new state and p holds the
        /// old one. The parameter is passed in but not used by these base versions.
        /// </summary>
        protected virtual void OnLose(int parameter)
        {
            environment.OnLose();
        }

        protected virtual void OnMenu(int parameter)
        {
            environment.OnMenu();
        }

        protected virtual void OnPrepare(int parameter)
        {
            environment.OnPrepare();
        }

        protected virtual void OnGame(int parameter)
        {
            environment.OnGame();
        }

        protected virtual void OnFinish(int parameter)
        {
            environment.OnFinish();
        }

        protected virtual void OnRevive(int parameter)
        {
            environment.OnRevive();

        }

        protected virtual void OnStore(int parameter)
        {
            environment.OnStore();
        }

        protected virtual void OnSong(int parameter)
        {
            environment.OnSong();
        }

        protected virtual void OnRent(int parameter)
        {
            environment.OnRent();
        }

        protected virtual void OnMore(int parameter)
        {
            environment.OnMore();
        }

        protected virtual void OnWheel(int parameter)
        {
            environment.OnWheel();
        }

        protected virtual void OnCapture(int parameter)
        {
            environment.OnCapture();
        }

        protected virtual void OnPromotion(int parameter)
        {
            environment.OnPromotion();
        }

        /// <summary>
        /// OnPause and OnResume override base-class hooks and are separate from the PAUSE enum
        /// value; OnPause passes true to environment.
        /// </summary>
        protected override void OnPause()
        {
            environment.OnPause(true);
        }

        protected override void OnResume()
        {
            environment.OnResume();
        }

        /// <summary>
        /// Only the "noads" product id is handled: ads are disabled and the settings screen
        /// refreshes its buttons. Any other id matches no case and does nothing.
        /// </summary>
        public override void OnPurchaseRestore(string parameter)
        {
            switch (parameter)
            {
                case "noads":

                    Ad.Disable();
                    screens.more.UpdateButtons();

                    break;
            }
        }

        public override void OnPurchaseReady(string parameter)
        {

        }

        public virtual void Reset()
        {
            elements.Clear();
        }

        /// <summary>
        /// With no argument, state becomes p, so ChangeState() steps back one level. For example,
        /// GAME then STORE leaves p = GAME, and ChangeState() returns to GAME with p = STORE.
        /// Asking for the current state returns before anything changes, so no hook fires twice and
        /// p is kept.
        /// </summary>
        public virtual void ChangeState(Controller.State state = Controller.State.NONE, int parameter = 0)
        {
            if (state == Controller.State.NONE) state = p;
            if (this.state == state) return;

            // p must be taken from state before state is overwritten, or the previous state would
            // be lost.
            p = this.state;
            this.state = state;

            // PAUSE and NONE have no case here, so they are recorded in state and p but run no
            // hook.
            switch (this.state)
            {
                case Controller.State.LOSE:

                    OnLose(parameter);

                    break;

                case Controller.State.GAME:

                    OnGame(parameter);

                    break;

                case Controller.State.FINISH:

                    OnFinish(parameter);

                    break;

                case Controller.State.REVIVE:

                    OnRevive(parameter);

                    break;

                case Controller.State.STORE:

                    OnStore(parameter);

                    break;

                case Controller.State.SONG:

                    OnSong(parameter);

                    break;

                case Controller.State.RENT:

                    OnRent(parameter);

                    break;

                case Controller.State.MORE:

                    OnMore(parameter);

                    break;

                case Controller.State.WHEEL:

                    OnWheel(parameter);

                    break;

                case Controller.State.CAPTURE:

                    OnCapture(parameter);

                    break;

                case Controller.State.PROMOTION:

                    OnPromotion(parameter);

                    break;
            }
        }

        /// <summary>
        /// Looks the component up on every call; if cameras.main has no Camera, GetComponent
        /// returns null.
        /// </summary>
        public override UnityEngine.Camera GetCamera()
        {
            return cameras.main.GetComponent<UnityEngine.Camera>();
        }

        protected virtual void UpdateMenu()
        {
            environment.UpdateMenu();
        }

        protected virtual void UpdatePrepare()
        {
            environment.UpdatePrepare();
        }

        protected virtual void UpdateGame()
        {
            environment.UpdateGame();
        }

        protected virtual void UpdateFinish()
        {
            environment.UpdateFinish();
        }

        protected virtual void UpdateRevive()
        {
            environment.UpdateRevive();
        }

        protected virtual void UpdateStore()
        {
            environment.UpdateStore();
        }

        protected virtual void UpdateSong()
        {
            environment.UpdateSong();
        }

        protected virtual void UpdateRent()
        {
            environment.UpdateRent();
        }

        protected virtual void UpdateMore()
        {
            environment.UpdateMore();
        }

        protected virtual void UpdateWheel()
        {
            environment.UpdateWheel();
        }

        protected virtual void UpdateCapture()
        {
            environment.UpdateCapture();
        }

        protected virtual void UpdatePromotion()
        {
            environment.UpdatePromotion();
        }

        /// <summary>
        /// NONE, LOSE and PAUSE have no branch, so no per-frame update runs in those states,
        /// including while state is still NONE before OnStart switches to GAME.
        /// </summary>
        protected virtual void UpdateStates()
        {
            switch (state)
            {
                case Controller.State.GAME:

                    UpdateGame();

                    break;

                case Controller.State.FINISH:

                    UpdateFinish();

                    break;

                case Controller.State.REVIVE:

                    UpdateRevive();

                    break;

                case Controller.State.STORE:

                    UpdateStore();

                    break;

                case Controller.State.SONG:

                    UpdateSong();

                    break;

                case Controller.State.RENT:

                    UpdateRent();

                    break;

                case Controller.State.MORE:

                    UpdateMore();

                    break;

                case Controller.State.WHEEL:

                    UpdateWheel();

                    break;

                case Controller.State.CAPTURE:

                    UpdateCapture();

                    break;

                case Controller.State.PROMOTION:

                    UpdatePromotion();

                    break;
            }
        }

        protected override void Update()
        {
            UpdateStates();
        }

        /// <summary>
        /// Session count, play time, currencies and level progress all come from counter; the
        /// session count is counter.values.games.
        /// </summary>
        public override int GetSessionCount()
        {
            return counter.values.games;
        }

        public override int GetPlayTime()
        {
            return counter.values.playTime;
        }

        public override float GetLevelProgress()
        {
            return counter.GetLevelProgress();
        }

        public override int GetBeginCurrency()
        {
            return counter.values.beginCurrency;
        }

        public override int GetCurrency()
        {
            return counter.values.currency;
        }

        /// <summary>
        /// An open gift popup (the currency present popup) takes precedence over every state. STORE
        /// maps tabs 0, 1 and 2 to the ball, platform and song shop names and any other tab to
        /// "shop". States without a case fall back to the lowercased enum name, so REVIVE gives
        /// "revive" and PAUSE gives "pause".
        /// </summary>
        public override string GetScreenName()
        {
            if (popups.currency.present.states.create) return "gift";

            switch (state)
            {
                case Controller.State.NONE:

                    return "loading";

                case Controller.State.STORE:

                    switch (screens.store.tabIndex)
                    {
                        case 0: return "shop_ball";

                        case 1: return "shop_platform";

                        case 2: return "shop_song";
                    }

                    return "shop";

                case Controller.State.MORE:

                    return "settings";

                case Controller.State.PROMOTION:

                    return "daily_reward";

                case Controller.State.FINISH:

                    return "retry";

                case Controller.State.WHEEL:

                    return "spin";

                case Controller.State.GAME:

                    return "action_phase";
            }

            return this.state.ToString().ToLower();
        }
    }
}
