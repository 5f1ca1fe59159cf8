using System;
using System.IO;
using System.Linq;
using Example;
using Newtonsoft.Json.Linq;
using QuaroRio.Application.Entities;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the host's scene with its own storage and remote config, and plays it as a player
    /// would: turning the tower so that an arch of a kind, or a gap, is under the ball.
    /// </summary>
    public static class Play
    {
        static readonly string defaults = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "remote-config.json"));

        /// <summary>A new scene on fresh storage; config pairs override the served values.</summary>
        public static Host Start(params object[] config)
        {
            var folder = Directory.CreateTempSubdirectory("game-test").FullName;
            UnityEngine.Application.persistentDataPath = folder;
            UnityEngine.Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            var values = JObject.Parse(defaults);
            for (var i = 0; i < config.Length; i += 2) values[(string)config[i]] = JToken.FromObject(config[i + 1]);
            File.WriteAllText(Path.Combine(folder, "config.json"), values.ToString());
            Services.RemoteConfig.Path = Path.Combine(folder, "config.json");
            Services.AppStore.Clear();
            // The same turns of the plates every run.
            UnityEngine.Random.InitState(7);
            return new Host();
        }

        /// <summary>The host after start-up, in GAME.</summary>
        public static Host Game(params object[] config)
        {
            var host = Start(config);
            host.Run("wait 2");
            return host;
        }

        /// <summary>The whole plates below the ball, top down.</summary>
        public static Plate[] Below(Host host, int count)
        {
            var ball = host.scene.controller.character.transform.position.y;
            return host.scene.controller.environment.parent.transform.Cast<Transform>()
                .Select(t => t.GetComponent<Plate>())
                .Where(p => p && p.isActiveAndEnabled && !p.isBreakOut && p.transform.position.y < ball)
                .OrderByDescending(p => p.transform.position.y).Take(count).ToArray();
        }

        public static Plate Below(Host host) => Below(host, 1).FirstOrDefault();

        /// <summary>
        /// Drags the tower the least so that, on each of the next plates in turn, the ball is over
        /// the middle part of an arch with that tag (of a gap where the tag is null); false when no
        /// turn does.
        /// </summary>
        public static bool Align(Host host, params string[] tags)
        {
            tags ??= new string[1];
            var plates = Below(host, tags.Length);
            var ball = host.scene.controller.character.transform.position;
            var turns = Enumerable.Range(-180, 360).Where(turn => plates.Length == tags.Length && plates.Select((plate, i) =>
            {
                var local = Quaternion.Inverse(plate.transform.rotation) * (ball - plate.transform.position);
                var angle = Mathf.Repeat(Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg - turn, 360);
                var segment = (int)(angle / 45);
                var arch = plate.archList.FirstOrDefault(a => (int)Mathf.Round(a.transform.localEulerAngles.y) == segment * 45);
                return Mathf.Abs(angle - segment * 45 - 22.5f) < 12 && (tags[i] == null ? arch == null : arch != null && arch.CompareTag(tags[i]));
            }).All(fits => fits)).OrderBy(turn => System.Math.Abs(turn)).ToArray();
            // Control turns the tower half a degree for each pixel dragged.
            if (turns.Length > 0) host.Run("drag " + turns[0] * 2);
            return turns.Length > 0;
        }

        /// <summary>Drops the ball through a gap of each of the next plates.</summary>
        public static void Pass(Host host, int plates)
        {
            var ball = host.scene.controller.character.transform;
            Plate plate = null;
            for (var i = 0; i < plates; i++)
            {
                plate = Below(host);
                Assert.True(Align(host, null));
                Assert.True(Until(host, () => ball.position.y < plate.transform.position.y));
            }
            // A plate left 2 above the ball breaks and scores.
            Assert.True(Until(host, () => plate.isBreakOut));
        }

        /// <summary>
        /// Waits for the ball to bounce (or the run to stop), then, while it rises, turns an arch
        /// tagged so under it.
        /// </summary>
        public static void Land(Host host, string tag)
        {
            var controller = host.scene.controller;
            Assert.True(Until(host, () => controller.character.GetComponent<Rigidbody>().velocity.y > 0
                || controller.state != QuaroRio.Application.Controller.State.GAME));
            // A frame up from the bounce, the ball is above the plate it bounced on.
            host.Frame();
            if (controller.state == QuaroRio.Application.Controller.State.GAME) Assert.True(Align(host, tag));
        }

        /// <summary>Runs frames until the condition holds, at most the seconds given.</summary>
        public static bool Until(Host host, Func<bool> condition, float seconds = 5)
        {
            for (var i = 0; i < seconds / Host.Step; i++)
            {
                if (condition()) return true;
                host.Frame();
            }
            return condition();
        }
    }
}
