using QuaroRio.Application.Entities;
using QuaroRio.Entities;

namespace QuaroRio.Application.Screens
{
    /// <summary>The in-game screen: the main menu until the first pass, the level progress and the skin element.</summary>
    public class Game : Popups.Window
    {
        /// <summary>Names the current skin.</summary>
        public class SkinElement : Entity
        {
            public Text text;

            public void OnUpdateData()
            {
                text.SetData(new string[] { controller.environment.GetSkinName() });
            }

            public void Show()
            {
                Create(true);
            }

            public void Hide()
            {
                Destroy(true);
            }
        }

        public Node mainMenu;
        public Node levelProcess;
        public Text levelCurrent;
        public Text levelNext;
        public SkinElement skinElement;

        /// <summary>No fade-in: calls back as soon as it is shown, so the ball is put back before the tower is built around it.</summary>
        public override void Show(System.Action action = null)
        {
            StopTweens();
            hiding = false;
            SetFade(1);
            Create(true);
            action?.Invoke();
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            if (controller.p != Controller.State.REVIVE) mainMenu.Create(true);
        }

        public void OnPause(bool popup)
        {
            Pause();
        }

        public void OnResume()
        {
            Resume();
            controller.popups.pause.Hide();
        }

        public void OnLose()
        {
            HideLevelProcesss();
            skinElement.Hide();
        }

        public void HideMainMenu()
        {
            if (mainMenu.states.create) mainMenu.Destroy(true);
        }

        public void ShowLevelProcess()
        {
            levelProcess.Create(true);
        }

        public void HideLevelProcesss()
        {
            levelProcess.Destroy(true);
        }

        /// <summary>Shows the current and the next level on the progress bar.</summary>
        public void OnStageFinish()
        {
            var level = controller.counter.values.level;
            levelCurrent.SetData(new string[] { (level + 1).ToString() });
            levelNext.SetData(new string[] { (level + 2).ToString() });
        }
    }
}
