/*
 * Scenery element that moves under the environment's parent transform on each Create and ignores
 * color updates.
 */
using UnityEngine;

namespace QuaroRio.Application.Entities {
    public class Branch : Element {
        //--[ Methods ]-->>

        protected override void OnCreate() {
            base.OnCreate();
            this.SetParent(controller.environment.parent, false);
        }

        protected override void OnDestroy() {
            base.OnDestroy();
        }

        protected override void UpdateColor() {
        }
    }
}
