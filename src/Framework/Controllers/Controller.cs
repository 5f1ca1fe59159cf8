namespace QuaroRio.Controllers
{
    /// <summary>
    /// The scene's root node: pause and resume of the whole game, the store's answers and the
    /// values that analytics events carry.
    /// </summary>
    public class Controller : Node
    {
        /// <summary>The controller of the running scene (set in Awake).</summary>
        public static Controller instance;

        protected virtual void Awake()
        {
            instance = this;
        }

        /// <summary>Owned products are restored once the controller starts.</summary>
        protected override void OnStart()
        {
            base.OnStart();
            Platform.Purchases.Restore(this);
        }

        /// <summary>Pauses (OnPause) unless already paused.</summary>
        public override void Pause()
        {
            if (IsPause()) return;
            base.Pause();
            OnPause();
        }

        /// <summary>Resumes (OnResume) only when paused.</summary>
        public override void Resume()
        {
            if (!IsPause()) return;
            base.Resume();
            OnResume();
        }

        public bool IsPause()
        {
            return pause.state;
        }

        protected virtual void OnPause() { }

        protected virtual void OnResume() { }

        public virtual void OnPurchaseRestore(string id) { }

        public virtual void OnPurchaseReady(string id) { }

        public virtual UnityEngine.Camera GetCamera() { return null; }

        public virtual int GetSessionCount() { return 0; }

        public virtual int GetPlayTime() { return 0; }

        public virtual float GetLevelProgress() { return 0; }

        public virtual int GetBeginCurrency() { return 0; }

        public virtual int GetCurrency() { return 0; }

        public virtual string GetScreenName() { return string.Empty; }
    }
}
