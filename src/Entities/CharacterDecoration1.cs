/*
 * A splash left on an arch after a landing. OnSplash tints both particle systems with the scheme's
 * effect color, rescales particleSystem2's cached gravity range against the current
 * Physics.gravity, and plays particleSystem. The object destroys itself when its particles stop.
 */
using UnityEngine;

namespace QuaroRio.Application.Entities {
    public class CharacterDecoration1 : Element {
        public ParticleSystem particleSystem;
        public ParticleSystem particleSystem2;
        private ParticleSystem.MinMaxCurve minMaxCurve;

        //--[ MonoBehaviour ]-->>

        protected override void OnStart() {
            base.OnStart();
            var main = particleSystem2.main;
            minMaxCurve = main.gravityModifier;
        }

        protected override void OnCreate() {
            base.OnCreate();
        }

        protected override void OnDestroy() {
            base.OnDestroy();
        }

        //--[ Methods ]-->>

        public void OnSplash() {
            if (particleSystem) {
                Color color = controller.environment.GetScheme().effect;
                var main = particleSystem.main;
                main.startColor = color;
                var main2 = particleSystem2.main;
                main2.startColor = color;
                float value = -9.8f / Physics.gravity.y;
                // With Physics.gravity.y at -140 the factor is 0.07, so a cached range of 1 to 3
                // becomes 0.07 to 0.21.
                main2.gravityModifier = new ParticleSystem.MinMaxCurve(minMaxCurve.constantMin * value, minMaxCurve.constantMax * value);
                particleSystem.Play();
            }
        }

        protected void OnParticleSystemStopped() {
            Destroy(true);
        }
    }
}
