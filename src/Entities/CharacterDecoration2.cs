/*
 * A burst spawned below the ball. OnSplash gives its particles one start color from the scheme, by
 * setting both gradient ends to it, and plays them; the object destroys itself when they stop.
 */
using UnityEngine;

namespace QuaroRio.Application.Entities {
    public class CharacterDecoration2 : Element {
        public ParticleSystem particleSystem;
        //--[ MonoBehaviour ]-->>

        protected override void OnStart() {
            base.OnStart();
        }

        protected override void OnCreate() {
            base.OnCreate();
        }

        protected override void OnDestroy() {
            base.OnDestroy();
        }

        //--[ Methods ]-->>

        public void OnSplash() {
            Color color = controller.environment.GetScheme().effect;
            var main = particleSystem.main;
            main.startColor = new ParticleSystem.MinMaxGradient() {
                colorMin = color,
                colorMax = color,
            };
            particleSystem.Play();
        }

        protected void OnParticleSystemStopped() {

            Destroy(true);
        }
    }
}
