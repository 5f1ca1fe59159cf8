/*
 * Scenery that moves under the environment's parent on Create and creates its element at x and z
 * 0, with a small random height from Math.Random and Math.Probably(20). Color updates are ignored.
 */
using UnityEngine;

namespace QuaroRio.Application.Entities {
    public class Decoration : Element {
        [Header("Decoration references")]
        public Node element;

        //--[ Methods ]-->>

        protected override void OnCreate() {
            base.OnCreate();
            this.SetParent(controller.environment.parent, false);
            // init
            Node obj = element.Create(true);
            // spawn element
            obj.SetPosition(0, Math.Random(-0.01f, (Math.Probably(20) ? Math.Random(0.05f, 0.07f) : 0.02f)), 0);
        }

        protected override void OnDestroy() {
            base.OnDestroy();
        }

        protected override void UpdateColor() {
        }
    }
}
