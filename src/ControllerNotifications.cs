/*
 * Shows one notification at a time by hiding the visible one (tracked in current) before the next
 * is shown.
 */
using System;
using QuaroRio.Application.Entities;
using QuaroRio.Application.Popups;
using UnityEngine;
namespace QuaroRio.Application {
    public class ControllerNotifications : Entity
    {
        public enum Type { NONE = 0, SCORE = 1, SKIN = 2, MISSION = 3 }

        [Header("Notifications Controller references")]
        public Notification score;
        public Notification skin;
        public Notification mission;
        public Notification endless;
        protected Notification current;

        /// <summary>
        /// SCORE, SKIN and MISSION each select their notification. For NONE, current keeps what it
        /// held, and that notification is shown again.
        /// </summary>
        public virtual void Show(ControllerNotifications.Type type)
        {
            Hide(() =>
            {
                switch (type)
                {
                    case Type.SCORE:

                        current = score;

                        break;

                    case Type.SKIN:

                        current = skin;

                        break;

                    case Type.MISSION:

                        current = mission;

                        break;
                }

                current.Show();
            });
        }

        /// <summary>
        /// Runs action at once when nothing is shown. Otherwise it runs only after the visible
        /// notification finishes hiding, so the next Show waits for the hide.
        /// </summary>
        public virtual void Hide(Action action)
        {
            if (null != current && current.states.create)
            {
                current.Hide(() =>
                {
                    action();
                });
            }

            else action();
        }
    }
}
