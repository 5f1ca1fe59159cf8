namespace QuaroRio.Application.Popups
{
    /// <summary>The pause popup.</summary>
    public class Pause : Window
    {
    }
}
