using System;
using System.Globalization;
using System.Linq;
using QuaroRio.Application.Entities;
using UnityEngine;
using UnityEngine.EventSystems;
using Controller = QuaroRio.Application.Controller;

namespace Example
{
    /// <summary>
    /// Does the engine's part: runs the frames, stands in for the physics (the ball touches the
    /// arch under it when it reaches a plate) and for the touchscreen, and answers the commands.
    /// </summary>
    public class Host
    {
        public const float Step = 1f / 60;
        // How far above a plate's centre the ball touches it.
        const float Contact = 1;
        public readonly Scene scene = Scene.Build();
        Controller controller => scene.controller;
        float lastY;
        // The arch the ball last landed on, while the ball is on it.
        Arch resting;

        public Host()
        {
            scene.present.Create(true);
            scene.social.Create(true);
        }

        public string Run(string line)
        {
            var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return Status();
            var argument = words.Length > 1 ? words[1].Trim() : "";
            var number = float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out var value);
            switch (words[0])
            {
                case "wait" when number: for (var i = 0; i < Mathf.Round(value / Step); i++) Frame(); break;
                case "drag" when number: Drag(value); break;
                case "tap": if (!Tap(argument)) return "nothing to tap named " + argument; break;
                case "state":
                    if (!Enum.TryParse(argument, true, out Controller.State state)) return "no state named " + argument;
                    controller.ChangeState(state);
                    break;
                case "pause": controller.Pause(); break;
                case "resume": controller.Resume(); break;
                case "offline": Application.internetReachability = NetworkReachability.NotReachable; break;
                case "online": Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; break;
                case "wait":
                case "drag": return words[0] + " takes a number";
                default: return "unknown command " + words[0];
            }
            return Status();
        }

        public string Status()
        {
            var counter = controller.counter;
            var missions = controller.controllers.mission;
            return string.Format(CultureInfo.InvariantCulture, "state={0} screen={1} level={2} score={3} progress={4:0.00} currency={5} mission={6}",
                controller.state, controller.GetScreenName(), counter.values.level, counter.score, controller.GetLevelProgress(),
                counter.values.currency, missions.GetCurrentMission() == null ? "-" : missions.GetCurrentMissionDescription());
        }

        public void Frame()
        {
            Engine.Frame(Step);
            Touch();
        }

        /// <summary>A horizontal drag: press, move by at most 60 pixels a frame, release.</summary>
        void Drag(float pixels)
        {
            var moved = 0f;
            Input.SetMouse(true, Vector3.zero);
            Frame();
            while (moved != pixels)
            {
                moved += Mathf.Clamp(pixels - moved, -60, 60);
                Input.SetMouse(true, new Vector3(moved, 0, 0));
                Frame();
            }
            Input.SetMouse(false, new Vector3(moved, 0, 0));
            Frame();
        }

        bool Tap(string name)
        {
            IPointerClickHandler button = scene.root.GetComponentsInChildren<QuaroRio.Entities.Button>().FirstOrDefault(b => b.name == name);
            button?.OnPointerClick(new PointerEventData(null));
            return button != null;
        }

        /// <summary>
        /// The ball falling past the top of a plate touches the arch under it, if any: the one whose
        /// 45° span holds the ball's angle about the tower, in the plate's own turn. The arch is
        /// solid: the ball stops falling and stays on its top while it is over that arch.
        /// </summary>
        void Touch()
        {
            var ball = controller.character.transform;
            var before = lastY;
            lastY = ball.position.y;
            if (resting && Under(resting.plate) == resting && lastY <= Top(resting.plate))
            {
                Stop(resting.plate);
                return;
            }
            resting = null;
            foreach (Transform child in controller.environment.parent.transform)
            {
                var plate = child.GetComponent<Plate>();
                if (!plate || !plate.isActiveAndEnabled || before <= Top(plate) || lastY > Top(plate)) continue;
                resting = Under(plate);
                if (resting == null) continue;
                Stop(plate);
                ball.gameObject.SendMessage("OnCollisionEnter", new Collision(resting.gameObject));
                return;
            }
        }

        float Top(Plate plate) => plate.transform.position.y + Contact;

        Arch Under(Plate plate)
        {
            var local = Quaternion.Inverse(plate.transform.rotation) * (controller.character.transform.position - plate.transform.position);
            var angle = Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg;
            return plate.archList.FirstOrDefault(a => a.isActiveAndEnabled && a.meshCollider.enabled
                && Mathf.Repeat(angle - a.transform.localEulerAngles.y, 360) < 45);
        }

        /// <summary>Holds the ball on the plate's top: no lower, and not falling.</summary>
        void Stop(Plate plate)
        {
            var ball = controller.character.transform;
            var body = ball.GetComponent<Rigidbody>();
            ball.position = new Vector3(ball.position.x, Top(plate), ball.position.z);
            body.velocity = new Vector3(body.velocity.x, Mathf.Max(body.velocity.y, 0), body.velocity.z);
            lastY = Top(plate);
        }
    }
}
