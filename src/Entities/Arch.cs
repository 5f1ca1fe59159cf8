/*
 * An arch is a tagged segment of a plate that the ball lands on. Its tag decides how Character
 * reacts, and its plate field tells Character which plate was hit. OnCreate and Reset turn
 * colliders back on and clear the splashes that Character.SpawnPaint attached. UpdateTexture loads
 * one resource path into both the main and emission textures, and a Fail arch gets a fixed image
 * and the scheme's collision emission color.
 */
using System.Collections.Generic;

using UnityEngine;

namespace QuaroRio.Application.Entities {
    public class Arch : Node {
        public Plate plate;
        public MeshCollider meshCollider;
        public MeshRenderer meshRenderer;
        public int brokeIndex;
        /// <summary>
        /// Character.SpawnPaint fills this with each splash it parents here; DestroyDecoration
        /// empties it.
        /// </summary>
        [HideInInspector] public List<CharacterDecoration1> listCD = new List<CharacterDecoration1>();

        //--[ Methods ]-->>

        protected override void OnStart() {
            base.OnStart();
            if (GetComponent<MeshCollider>()) {
                meshCollider = GetComponent<MeshCollider>();
            }
            if (this.GetComponents().meshRenderer != null) {
                meshRenderer = this.GetComponents().meshRenderer;
                this.GetComponents().meshRenderer.receiveShadows = true;
                this.GetComponents().meshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            }
            if (meshRenderer) {
                meshRenderer.receiveShadows = true;
                meshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            }
        }

        protected override void OnCreate() {
            base.OnCreate();
            EnableColliders();
            DestroyDecoration();
        }

        private void UpdateColor(Color color) {
        }

        protected override void OnDestroy() {
            base.OnDestroy();
        }
        //--[ Others ]-->>

        public void DestroyDecoration() {
            // delete decoration
            foreach (var item in listCD) {
                item.StopTweens(false);
                item.SetParent(null, false);
                item.Destroy(true);
            }
            // clear decoration in list
            listCD.Clear();
        }

        public void Reset() {
            EnableColliders();
            if (CompareTag("Fail")) {
                // Any negative height is moved to -0.4, so arches at -1 and at -0.2 both end at
                // -0.4, while one at 0 or above stays where it is.
                if (this.GetPositionY() < 0) {
                    this.SetPositionY(-0.4f);
                }
            }
            DestroyDecoration();
            UpdateTexture();
        }

        public virtual void EnableColliders() {
            // collider enabled
            if (meshCollider) {
                meshCollider.enabled = true;
            }
        }

        public virtual void DisableColliders() {
            // collider disabled
            if (meshCollider) {
                meshCollider.enabled = false;
            }
        }

        /// <summary>
        /// This needs plate, its controller and environment to be set; for example, skin 2 with
        /// plate index 3 gives Platform/2/3.
        /// </summary>
        public virtual void UpdateTexture() {
            // create path
            string path = "Platform/" + plate.controller.environment.index.skin + "/" + plate.controller.environment.GetCurrentPlateIndex();
            // arch fail
            if (CompareTag("Fail")) {
                path = "Platform/" + plate.controller.environment.index.skin + "/100";
                // update emission color
                if (meshRenderer) {
                    meshRenderer.material.SetColor("_EmissionColor", plate.controller.environment.GetScheme().collision);
                }
            }
            // update texture
            if (meshRenderer) {
                meshRenderer.SetTexture(path);
                // The same path also feeds the _EmissionMap slot, so the main and emission
                // textures always match.
                meshRenderer.SetTexture("_EmissionMap", path);
            }
        }
    }
}
