/*
 * Shows a badge over a social button until the player taps it, then grants a 50 promotion reward
 * once. Whether it was claimed is a Storage flag keyed by the index field.
 */
using DG.Tweening;
using QuaroRio.Entities;

namespace QuaroRio.Application.Misc.Buttons
{
    public class Social : Button
    {
        [UnityEngine.Header("Entity references")]
        public Controller controller;

        [UnityEngine.Header("Social references")]
        public Node background;

        /// <summary>
        /// Storage key of this button's claimed flag, so each social button needs its own key.
        /// </summary>
        [UnityEngine.Header("SocialButton settings")]
        public string index;

        /// <summary>
        /// Unclaimed only: the badge starts invisible at (0, 35), waits 1 s, then drops 100 to (0,
        /// -65) while fading in, both with an elastic ease.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            if (!Storage.GetBool(index))
            {
                background.Create(true);
                background.SetPosition(0d, 35d);
                background.SetFade(0);
                background.Spawn
                (
                    background.Sequence
                    (
                        background.Delay(1),
                        background.Fade(0.6, 1).SetEase(Ease.OutElastic, 0f, 0.6f)
                    ),
                    background.Sequence
                    (
                        background.Delay(1),
                        background.MoveBy(0.6, 0, -100).SetEase(Ease.OutElastic, 0f, 0.6f)
                    )
                );
            }
        }

        /// <summary>
        /// The badge is created separately in OnCreate, so it is removed here together with the
        /// button.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            background.Destroy(true);
        }

        protected override void OnPointerClick()
        {
            base.OnPointerClick();
            // Only reacts while the badge exists. A tap during the badge's exit queues the reward
            // again, but only the first to run finds the flag unsaved, so 50 is granted once.
            if (background.states.create)
            {
                background.Spawn
                (
                    background.Sequence
                    (
                        background.Fade(0.6, 0).SetEase(Ease.InElastic, 0f, 0.6f)
                    ),
                    background.Sequence
                    (
                        background.MoveBy(0.6, 0, 100).SetEase(Ease.InElastic, 0f, 0.6f),
                        background.Finish(() =>
                        {
                            background.Destroy(true);
                        })
                    )
                );
                // The reward fires after 0.5 s, inside the badge's 0.6 s exit, and the flag is
                // saved before the popup is shown.
                this.Sequence
                (
                    this.Delay(0.5),
                    this.Finish(() =>
                    {
                        if (Storage.GetBool(index)) return;
                        Storage.SetBool(index, true);
                        controller.popups.currency.promotion.Show(50);
                    })
                );
            }
        }
    }
}
