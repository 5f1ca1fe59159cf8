namespace QuaroRio.Application.Popups
{
    /// <summary>The pause popup; a tap resumes the game.</summary>
    public class Pause : Window
    {
        protected override void OnPointerClick()
        {
            base.OnPointerClick();
            controller.Resume();
        }
    }
}
