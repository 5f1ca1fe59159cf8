/*
 * Checks the pooled effects of a skin: splashes, broken-arch pieces, bursts and drops take the
 * scheme's colours, scale their particle gravity to the physics gravity, turn off after about a
 * second and return to the same pool for reuse. Other tests build PlateDecoration, Branch,
 * Decoration and WheelParticle nodes by hand and check where Create parents them, what it resets
 * and which sprites get picked. Prefab settings are changed before the first wait, so the copies
 * made from those prefabs carry the values the tests check.
 */
using System.Collections.Generic;
using System.Linq;
using QuaroRio;
using QuaroRio.Application.Entities;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class EffectTests
    {
        [Fact]
        public void SplashTakesTheEffectColourScalesItsDripAndGoesBackToItsPool()
        {
            // A gravity of -70 gives the round drip scale 9.8 / 70 = 0.14.
            var host = Play.Start("physic_gravity", -70);
            var pool = host.scene.controller.elements.skinPool[0].characterDecoration1;
            var prefab = ((CharacterDecoration1)pool.prefab).particleSystem2.main;
            // With the prefab's drip range set to 1..2, the scaled copy should read 0.14..0.28.
            prefab.gravityModifier = new ParticleSystem.MinMaxCurve(1, 2);
            host.Run("wait 2");
            Assert.True(Play.Until(host, () => pool.instances?.Count > 0));
            var splash = (CharacterDecoration1)pool.instances[0];
            var drip = splash.particleSystem2.main;
            var effect = host.scene.controller.environment.GetScheme().effect;
            Assert.Equal(new[] { effect, effect }, new[] { splash.particleSystem, splash.particleSystem2 }.Select(p => p.main.startColor.color));
            // -9.8 / -70 = 0.14 of the prefab's drip gravity, each time the splash is used.
            Assert.Equal((0.14f, 0.28f), (drip.gravityModifier.constantMin, drip.gravityModifier.constantMax));
            // The splash turns off within 1.1 s, and the next landing takes it out again.
            Assert.True(Play.Until(host, () => !splash.states.create, 1.1f));
            Assert.True(Play.Until(host, () => splash.states.create));
            Assert.Single(pool.instances);
            // There is still one copy, and its max stays 0.28 rather than being scaled a second
            // time to 0.28 × 0.14 = 0.0392.
            Assert.Equal(0.28f, drip.gravityModifier.constantMax, 5);
        }

        [Fact]
        public void RingBreakPiecesScaleTheirFallTakeTheDangerColourAndGoBackToTheirPools()
        {
            var host = Play.Start("level_map", "0|6|0|0");
            var pools = host.scene.controller.elements.skinPool[0].archBrokenPool.pools;
            foreach (var pool in pools)
            {
                // Each pool's prefab ends up with three systems: its own plus two added Piece
                // children, with gravity 2, 5 and 7.
                foreach (var (system, gravity) in new[] { (pool.prefab.GetComponent<ParticleSystem>(), 2), (host.scene.Add<ParticleSystem>(pool.prefab.transform, "Piece"), 5), (host.scene.Add<ParticleSystem>(pool.prefab.transform, "Piece"), 7) })
                {
                    var main = system.main;
                    main.gravityModifier = new ParticleSystem.MinMaxCurve { constant = gravity };
                }
                // The prefabs are tagged Fail before the break; their pieces are then expected in
                // the scheme's collision colour.
                pool.prefab.gameObject.tag = "Fail";
            }
            host.Run("wait 2");
            var plate = Play.Below(host);
            Play.Pass(host, 1);
            // Only pools that made a copy are read, and each one's first copy is a piece of this
            // break.
            var pieces = pools.Where(p => p.instances != null).Select(p => (ArchBroken)p.instances[0]).ToList();
            // Each piece stands at the turn its arch stood at in the world.
            Assert.All(pieces, piece => Assert.Contains(plate.archList, a => Mathf.Repeat(a.transform.rotation.eulerAngles.y - piece.transform.rotation.eulerAngles.y + 0.5f, 360) < 1));
            var collision = host.scene.controller.environment.GetScheme().collision;
            // Each system's fall is its own gravity times 9.8 / 140.
            Assert.All(pieces, piece => Assert.Equal((true, collision), (piece.states.create, piece.material.GetColor("_EmissionColor"))));
            // At 9.8 / 140 = 0.07 per unit, the three systems fall at 2 → 0.14, 5 → 0.35 and 7 →
            // 0.49.
            Assert.All(pieces, piece => Assert.Equal(new[] { 0.14f, 0.35f, 0.49f },
                piece.GetComponentsInChildren<ParticleSystem>().Select(p => (float)System.Math.Round(p.main.gravityModifier.constant, 5))));
            Assert.True(Play.Until(host, () => pieces.All(p => !p.states.create), 1.1f));
            // With all back, the next break takes the first ones again.
            Assert.True(Play.Until(host, () => pools.All(p => p.instances == null || p.instances.All(n => !n.states.create))));
            Play.Pass(host, 1);
            // The next pass uses at least one of the earlier pieces again.
            Assert.Contains(pieces, p => p.states.create);
        }

        [Fact]
        public void BurstAndDropsGoBackToTheirPoolsAndAreUsedAgain()
        {
            var host = Play.Game();
            for (var i = 0; i < 6; i++)
            {
                // Six drags of 45 pixels, each followed by a second of play, keep the ball landing
                // and making bursts and drops.
                host.Run("drag 45");
                host.Run("wait 1");
            }
            var skin = host.scene.controller.elements.skinPool[host.scene.controller.environment.GetSkinIndex()];
            foreach (var pool in new[] { skin.characterDecoration2, skin.characterDecoration3 })
                Assert.True(Play.Until(host, () => pool.instances.Any(n => !n.states.create), 1.1f));
            // Two more landings, each with a burst, take copies already made.
            var made = skin.characterDecoration2.instances.Count;
            host.Run("wait 2");
            // Two more seconds of landings make no new burst copies.
            Assert.Equal(made, skin.characterDecoration2.instances.Count);
        }

        [Fact]
        public void BranchAndDecorationGoUnderTheTowerAndDecorationRaisesItsElement()
        {
            var host = Play.Game();
            var tower = host.scene.controller.environment.parent.transform;
            var branch = host.scene.Add<Branch>(host.scene.root.transform, "Branch");
            var decoration = host.scene.Add<Decoration>(host.scene.root.transform, "Decoration");
            decoration.element = host.scene.Add<Node>(decoration.transform, "Flower");
            // A branch made under the scene root moves under the tower when created.
            branch.Create(true);
            Assert.Same(tower, branch.transform.parent);
            // Each Create sets the element's lift again; across twenty calls x and z stay 0 and y
            // stays within -0.01..0.07.
            for (var i = 0; i < 20; i++)
            {
                decoration.Create(true);
                var position = decoration.element.transform.localPosition;
                Assert.Equal((tower, true, 0f, 0f), (decoration.transform.parent, decoration.element.states.create, position.x, position.z));
                Assert.InRange(position.y, -0.01f, 0.07f);
            }
        }

        [Fact]
        public void PlateDecorationBringsBackAndReparentsItsArches()
        {
            var host = Play.Game();
            var plate = host.scene.Add<PlateDecoration>(host.scene.root.transform, "PlateDecoration");
            var normal = host.scene.Add<Arch>(plate.transform, "Arch0");
            var danger = host.scene.Add<Arch>(plate.transform, "Arch1");
            danger.gameObject.tag = "Fail";
            plate.Create(true);
            // The normal arch is disabled, destroyed and unparented, and the danger arch is moved.
            // Destroying and creating the plate again must bring both back in order, enabled and
            // under the plate, with the danger arch at -0.4.
            normal.DisableColliders();
            normal.Destroy(true);
            normal.SetParent(null, false);
            danger.SetPositionY(-1);
            plate.Destroy(true);
            plate.Create(true);
            Assert.Equal(new[] { normal, danger }, plate.archList);
            Assert.All(plate.archList, a => Assert.True(a.states.create && a.meshCollider.enabled && a.transform.parent == plate.transform));
            Assert.Equal(-0.4f, danger.GetPositionY(), 5);
        }

        [Fact]
        public void WheelParticlePicksEachOfItsSprites()
        {
            var particle = Play.Game().scene.Add<WheelParticle>(null, "WheelParticle");
            var renderer = particle.gameObject.AddComponent<SpriteRenderer>();
            particle.sprites = new List<Sprite> { new Sprite(), new Sprite() };
            particle.Create(true);
            // Thirty picks from two sprites; the picked set must equal the list, so both sprites
            // are used and nothing else.
            var picked = Enumerable.Range(0, 30).Select(_ => { particle.SetSprite(); return renderer.sprite; });
            Assert.Equal(particle.sprites.ToHashSet(), picked.ToHashSet());
        }
    }
}
