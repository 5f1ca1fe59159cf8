/*
 * Plays a broken-arch particle burst whose fall speed does not follow the scene gravity. OnStart
 * records each particle system's original gravity modifier. OnBroken rescales those modifiers
 * against the current Physics.gravity, which Character sets, and then plays the root system.
 * Fail-tagged pieces also take the scheme's collision color as emission, and the object destroys
 * itself once its particles stop.
 */
using UnityEngine;

namespace QuaroRio.Application.Entities {
    public class ArchBroken : Entity {
        private ParticleSystem particleSystem;
        public Material material;
        private ParticleSystem.MinMaxCurve[] particleGravityValue;

        protected override void OnStart() {
            base.OnStart();
            particleSystem = GetComponent<ParticleSystem>();
            var particleSystems = GetComponentsInChildren<ParticleSystem>();
            // The array is one slot larger than the child array so that slot 0 can hold the root
            // system's own modifier.
            particleGravityValue = new ParticleSystem.MinMaxCurve[particleSystems.Length + 1];
            particleGravityValue[0] = particleSystem.main.gravityModifier;
            for (int i = 0; i < particleSystems.Length; i++) {
                particleGravityValue[i + 1] = particleSystems[i].main.gravityModifier;
            }
        }

        protected override void OnCreate() {
            base.OnCreate();

        }

        public void OnBroken() {
            if (particleSystem) {
                // This ratio cancels the scene gravity: with Physics.gravity.y at -140 it is 0.07,
                // so a modifier of 2 becomes 0.14 and particles still fall at 0.14 × 140 = 19.6,
                // twice 9.8.
                float value = -9.8f / Physics.gravity.y;
                var particleSystems = GetComponentsInChildren<ParticleSystem>();
                // The root system comes first in the child list; system i is stored at slot i + 1.
                for (int i = 1; i < particleSystems.Length; i++) {
                    var subParticle = particleSystems[i];
                    ParticleSystem.MainModule main = subParticle.main;
                    main.gravityModifier = new ParticleSystem.MinMaxCurve() {
                        constant = particleGravityValue[i + 1].constant * value,
                        constantMin = particleGravityValue[i + 1].constantMin * value,
                        constantMax = particleGravityValue[i + 1].constantMax * value,
                    };
                }
                var rootMain = particleSystem.main;
                // For the root only the constant is scaled; min and max stay at their defaults in
                // the new curve.
                rootMain.gravityModifier = new ParticleSystem.MinMaxCurve() {
                    constant = particleGravityValue[0].constant * value,
                };
                particleSystem.Play();

                if (CompareTag("Fail")) {
                    // update emission color
                    material.SetColor("_EmissionColor", controller.environment.GetScheme().collision);
                }
            }
        }

        public void SetTexture(Texture texture) {
            material.mainTexture = texture;

            if (CompareTag("Fail")) {
                // update emission color
                material.SetColor("_EmissionColor", controller.environment.GetScheme().collision);
            }
        }

        //--[ Collisions ]-->>

        protected void OnParticleSystemStopped() {
            Destroy(true);
        }
    }
}
