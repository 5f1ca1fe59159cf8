/*
 * Build clears DOTween's tweens and calls Engine.Clear, then the constructor puts a Controller on
 * the root object and lets Fill give every empty component field a child object, recursing through
 * Add. Above makes a field whose exact type sits on the path to the root point at that owner. The
 * constructor then sets the values the game reads: skins, generator distances, per-level plate
 * counts and a kinematic ball body. Plates and effects are built under the inactive Prefabs object
 * and wrapped in Pools, one set for each of three skins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using QuaroRio;
using QuaroRio.Application;
using QuaroRio.Application.Entities;
using QuaroRio.Application.Misc.Buttons;
using UnityEngine;
using Controller = QuaroRio.Application.Controller;

namespace Example
{
    /// <summary>
    /// Builds the objects that the engine's scene would hold, with their references and scene
    /// values. Empty component fields of the game's classes get a child object of that type, as the
    /// scene has one for each; a field of an owner's own type points at that owner above.
    /// </summary>
    public class Scene
    {
        // Plate prefabs: eight 45° arches each, N normal, F fail, E finish, _ a gap.
        static readonly string[][] plates =
        {
            new[] { "NNNNNN__", "NNNNNNN_", "NNNNN___" },
            new[] { "NNNFNN__", "NNFNNN__" },
            new[] { "NNFFNN__", "NFNFNN__" },
            new[] { "NFFFN___", "FNFNF___", "NNFFF___", "FFNNF___", "NFNFF___", "FFFNN___" },
            new[] { "EEEEEEEE" },
        };

        public Controller controller;
        public Present present;
        public Social social;
        public readonly GameObject root = new GameObject("Controller");
        readonly GameObject prefabs = new GameObject("Prefabs");

        public static Scene Build()
        {
            // DOTween.Clear kills every tween, so none from an earlier scene keeps running against
            // the new objects.
            Engine.Clear();
            DG.Tweening.DOTween.Clear();
            return new Scene();
        }

        Scene()
        {
            // The Controller comes first, so Fill starts from the root, and any field below of
            // exactly its type resolves back to it through Above.
            controller = root.AddComponent<Controller>();
            prefabs.transform.SetParent(root.transform, false);
            // An inactive parent keeps every prefab built under it inactive in the hierarchy;
            // Plate and Effect build there.
            prefabs.SetActive(false);
            Fill(controller, root.transform);
            present = Add<Present>(root.transform, "Present");
            present.text1.format = "{0}:{1}";
            social = Add<Social>(root.transform, "Social");
            social.index = "social.reward";

            var environment = controller.environment;
            // Three entries, as many as the skin pools built below; the entries stay null.
            environment.skinSchemes = new QuaroRio.Application.Environment.SkinScheme[3];
            environment.background.gameObject.AddComponent<SpriteRenderer>();
            controller.cameras.main.gameObject.AddComponent<Camera>();
            controller.cameras.main.transform.SetParent(controller.cameras.parent.transform, false);
            controller.character.transform.position = new Vector3(0, 5, -7);
            // With no gravity and a kinematic body, the engine's physics never moves the ball.
            // Node.Pause saves this flag and Node.Resume restores it, so the ball stays kinematic
            // after a pause.
            var body = controller.character.gameObject.AddComponent<Rigidbody>();
            body.useGravity = false;
            body.isKinematic = true;
            controller.character.ball.collider.enabled = false;
            // main is a struct, yet setting loop on it changes the system itself, because Unity's
            // module accessors write through.
            var streak = controller.character.streakAnimation.gameObject.AddComponent<ParticleSystem>().main;
            streak.loop = true;

            controller.generator.distance = 20;
            var plate = controller.generator.components.plate;
            plate.distance = 6;
            plate.background = environment.background;
            var level = plate.settings.levelSetting;
            // Each list gets 50 entries, and every entry asks for 5 begin plates, 3 easy plates
            // and no mid or hard plates.
            level.beginCount.AddRange(Enumerable.Repeat(5, 50));
            level.easyCount.AddRange(Enumerable.Repeat(3, 50));
            level.midCount.AddRange(new int[50]);
            level.hardCount.AddRange(new int[50]);
            level.boostCount.AddRange(Enumerable.Repeat("", 50));

            var arch = new Pools { pools = new List<Pool>() };
            // One broken-arch effect for each of the eight arch places, shared by all skins; Plate
            // sets brokeIndex to the same place number i.
            for (var i = 0; i < 8; i++) arch.pools.Add(Prefab(Effect<ArchBroken>("ArchBroken" + i)));
            var skins = new Elements.SkinPool[3];
            for (var s = 0; s < skins.Length; s++)
            {
                // Plates are built inside the skin loop, so each skin has its own objects: 14 per
                // skin (3+2+2+6+1), 42 in all, grouped in the order of the plates array.
                var groups = plates.Select(g => new Pools { pools = g.Select(p => Prefab(Plate(p))).ToList() }).ToArray();
                skins[s] = new Elements.SkinPool
                {
                    plateBegin = groups[0], plateEasy = groups[1], plateMid = groups[2], plateHard = groups[3], plateFinish = groups[4],
                    archBrokenPool = arch,
                    characterDecoration1 = Prefab(Effect<CharacterDecoration1>("CharacterDecoration1")),
                    characterDecoration2 = Prefab(Effect<CharacterDecoration2>("CharacterDecoration2")),
                    characterDecoration3 = Prefab(Effect<CharacterDecoration3>("CharacterDecoration3")),
                };
            }
            controller.elements.skinPool = skins;
        }

        /// <summary>
        /// Fill reaches this method through GetMethod(nameof(Add)), which finds only public
        /// methods, so it has to stay public.
        /// </summary>
        public T Add<T>(Transform parent, string name) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            var component = go.AddComponent<T>();
            // Filling the new component here is what makes nested fields build a tree of children
            // under go.
            Fill(component, go.transform);
            // Windows stay hidden until the game shows them.
            if (typeof(T).Namespace.EndsWith("Screens") || typeof(T).Namespace.EndsWith("Popups")) go.SetActive(false);
            return component;
        }

        void Fill(object owner, Transform at)
        {
            // Only public instance fields are filled; private and static fields are left as they
            // are.
            foreach (var field in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                var type = field.FieldType;
                var value = field.GetValue(owner);
                if (typeof(Component).IsAssignableFrom(type))
                {
                    // The cast uses Unity's object test, so a destroyed reference counts as empty
                    // and gets refilled. Only a live component is kept.
                    if (value as Component) continue;
                    var above = Above(at, type);
                    // Above is tried first. When Add<Arch> runs under a plate, the arch's Plate
                    // field finds that plate instead of making a new child. This also stops
                    // endless recursion on a field of the owner's own type.
                    var component = above ? above : typeof(Scene).GetMethod(nameof(Add)).MakeGenericMethod(type).Invoke(this, new object[] { at, field.Name });
                    field.SetValue(owner, component);
                }
                else if (value != null && type.Namespace?.StartsWith("QuaroRio") == true && !type.IsEnum && !type.IsArray && !(value is Pool) && !(value is Pools))
                {
                    Fill(value, at);
                    // GetValue boxes a struct, and Fill writes into that box. Without setting the
                    // box back, the filled fields of a value type would be lost.
                    if (type.IsValueType) field.SetValue(owner, value);
                }
            }
        }

        static Component Above(Transform at, Type type)
        {
            // GetComponent can return a subclass, so the exact-type check rejects derived
            // components. Only an owner of exactly that type counts.
            for (; at != null; at = at.parent) if (at.GetComponent(type) && at.GetComponent(type).GetType() == type) return at.GetComponent(type);
            return null;
        }

        Pool Prefab(Node node) => new Pool { prefab = node };

        /// <summary>A plate with eight arches, each a child turned to its 45° place.</summary>
        Node Plate(string arches)
        {
            // Built under Prefabs, so the plate is inactive in the hierarchy.
            var plate = Add<Plate>(prefabs.transform, "Plate" + arches);
            // One 'E' is enough to tag the whole plate Finish.
            if (arches.Contains('E')) plate.gameObject.tag = "Finish";
            for (var i = 0; i < arches.Length; i++)
            {
                if (arches[i] == '_') continue;
                var arch = Add<Arch>(plate.transform, "Arch" + i);
                arch.gameObject.tag = arches[i] == 'N' ? "Normal" : arches[i] == 'F' ? "Fail" : "Finish";
                // Arch i spans i*45 to i*45+45 degrees in the plate's turn, as Host.Under tests.
                // For "NNNNNN__", places 6 and 7 are left out, so 270° to 360° has no arch.
                arch.transform.localEulerAngles = new Vector3(0, i * 45, 0);
                arch.plate = plate;
                arch.meshRenderer = arch.gameObject.AddComponent<MeshRenderer>();
                arch.meshCollider = arch.gameObject.AddComponent<MeshCollider>();
                // The same number as the arch's place, matching the index of the ArchBroken pool
                // built for it.
                arch.brokeIndex = i;
            }
            return plate;
        }

        /// <summary>
        /// An effect whose particle systems play for a moment and then stop; the system it plays
        /// sits on its own object, so that it hears the stop.
        /// </summary>
        T Effect<T>(string name) where T : Node
        {
            var effect = Add<T>(prefabs.transform, name);
            var played = effect.gameObject.AddComponent<ParticleSystem>();
            (typeof(T).GetField("particleSystem") ?? typeof(T).GetField("drop"))?.SetValue(effect, played);
            if (effect is ArchBroken broken) broken.material = new Material(Shader.Find("Standard"));
            return effect;
        }
    }
}
