using QuaroRio.Entities;

namespace QuaroRio.Application.Screens
{
    /// <summary>The end of a run; a tap starts again.</summary>
    public class Finish : Popups.Window
    {
        protected override Controller.State Own => Controller.State.FINISH;

        protected override void OnPointerClick()
        {
            base.OnPointerClick();
            if (!hiding) Hide(() => controller.environment.OnRestart());
        }
    }

    /// <summary>The offer to go on; a tap continues the run (GAME from REVIVE puts in a new plate).</summary>
    public class Revive : Popups.Window
    {
        protected override Controller.State Own => Controller.State.REVIVE;

        protected override void OnPointerClick()
        {
            base.OnPointerClick();
            if (controller.state == Controller.State.REVIVE) controller.ChangeState(Controller.State.GAME);
        }
    }

    public class Rent : Popups.Window
    {
    }

    public class Wheel : Popups.Window
    {
        protected override Controller.State Own => Controller.State.WHEEL;
    }

    public class Capture : Popups.Window
    {
        protected override Controller.State Own => Controller.State.CAPTURE;
    }

    /// <summary>The settings; its no-ads button goes once ads are off.</summary>
    public class More : Popups.Window
    {
        public Node noAds;

        protected override Controller.State Own => Controller.State.MORE;

        protected override void OnCreate()
        {
            base.OnCreate();
            UpdateButtons();
        }

        public void UpdateButtons()
        {
            if (Platform.Ad.IsDisabled()) noAds.Destroy(true);
            else noAds.Create(true);
        }
    }

    /// <summary>The daily reward screen, naming a promoted application.</summary>
    public class Promotion : Popups.Window
    {
        public Text application;

        protected override Controller.State Own => Controller.State.PROMOTION;

        protected override void OnCreate()
        {
            base.OnCreate();
            application.SetData(new string[] { controller.controllers.applications.GetApplication().name });
        }
    }
}
