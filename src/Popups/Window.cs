using System;
using QuaroRio.Entities;

namespace QuaroRio.Application.Popups
{
    /// <summary>
    /// A screen or popup: Show creates it and fades it in, Hide fades it out and destroys it; each
    /// calls back when done. Windows tied to a controller state hide once the state is left.
    /// </summary>
    public class Window : Button
    {
        public Controller controller;

        protected bool hiding;

        /// <summary>The controller state this window belongs to; NONE for none.</summary>
        protected virtual Controller.State Own => Controller.State.NONE;

        public virtual void Show(Action action = null)
        {
            StopTweens();
            hiding = false;
            if (!states.create) SetFade(0);
            Create(true);
            this.Sequence(this.Fade(0.2), this.Finish(() => action?.Invoke()));
        }

        public virtual void Hide(Action action = null)
        {
            if (!states.create)
            {
                action?.Invoke();
                return;
            }
            StopTweens();
            hiding = true;
            this.Sequence(this.Fade(0.2, 0), this.Finish(() =>
            {
                hiding = false;
                Destroy(true);
                action?.Invoke();
            }));
        }

        protected override void Update()
        {
            base.Update();
            if (Own != Controller.State.NONE && states.create && !hiding && controller.state != Own) Hide();
        }
    }
}
