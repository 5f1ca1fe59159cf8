using System;

namespace QuaroRio.Application.Popups
{
    /// <summary>A notice that shows, stays 2 s and hides itself.</summary>
    public class Notification : Window
    {
        public override void Show(Action action = null)
        {
            base.Show(() =>
            {
                action?.Invoke();
                this.Sequence(this.Delay(2), this.Finish(() => Hide()));
            });
        }
    }
}
