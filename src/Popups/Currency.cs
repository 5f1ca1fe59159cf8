namespace QuaroRio.Application.Popups
{
    public class CurrencyMission : Window
    {
    }

    /// <summary>The present's gift: a tap collects the amount and closes it.</summary>
    public class CurrencyPresent : Window
    {
        public enum Type { FIRST }

        public int amount = 100;

        public virtual void Show(Type type)
        {
            Show();
        }

        protected override void OnPointerClick()
        {
            base.OnPointerClick();
            if (hiding) return;
            controller.counter.OnCurrency(amount);
            Hide();
        }
    }

    /// <summary>A reward: the amount is added to the currency as it shows; a tap closes it.</summary>
    public class CurrencyPromotion : Window
    {
        public virtual void Show(int amount)
        {
            controller.counter.OnCurrency(amount);
            Show();
        }

        protected override void OnPointerClick()
        {
            base.OnPointerClick();
            Hide();
        }
    }
}
