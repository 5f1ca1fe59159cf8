using System;

namespace QuaroRio.Application.Popups
{
    public class UnlockIndex : Window
    {
    }

    public class UnlockRandom : Window
    {
    }

    /// <summary>
    /// Unlocks the next plate skin and pauses the game while it shows; the action runs once it is
    /// tapped away.
    /// </summary>
    public class UnlockSkin : Window
    {
        Action action;

        public override void Show(Action action = null)
        {
            this.action = action;
            controller.counter.UnlockPlate(controller.environment.GetScheme().platformIndex.ToInt() + 1);
            controller.Pause();
            base.Show();
        }

        protected override void OnPointerClick()
        {
            base.OnPointerClick();
            if (!hiding) Hide(action);
        }
    }
}
