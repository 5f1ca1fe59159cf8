/*
 * The effect for a broken piece. OnStart caches the drop system's gravity range. OnBroken tints
 * splash and drop with the scheme's effect color, rescales that range against the current
 * Physics.gravity, then plays only drop. Color updates are ignored, and the object destroys itself
 * when its particles stop.
 */
using UnityEngine;

namespace QuaroRio.Application.Entities {
    public class CharacterDecoration3 : Element {
        [Header("CharacterDecoration3 references")]
        public ParticleSystem splash;
        public ParticleSystem drop;
        private ParticleSystem.MinMaxCurve minMaxCurve;
        //--[ MonoBehaviour ]-->>

        protected override void OnStart() {
            base.OnStart();
            var main = drop.main;
            minMaxCurve = main.gravityModifier;
        }

        protected override void OnCreate() {
            base.OnCreate();
        }

        protected override void OnDestroy() {
            base.OnDestroy();
        }

        protected override void UpdateColor() {
        }

        public void OnBroken() {
            var splashMain = splash.main;
            splashMain.startColor = controller.environment.GetScheme().effect;

            var dropMain = drop.main;
            dropMain.startColor = controller.environment.GetScheme().effect;

            float value = -9.8f / Physics.gravity.y;
            // Scaling always starts from the range cached in OnStart, so repeated calls do not
            // compound it.
            dropMain.gravityModifier = new ParticleSystem.MinMaxCurve(minMaxCurve.constantMin * value, minMaxCurve.constantMax * value);
            drop.Play();
        }

        protected void OnParticleSystemStopped() {
            Destroy(true);
        }
    }
}
