/*
 * The player's ball body: hitting a Fail-tagged object ends the run through character.OnFail, but
 * only during GAME and only before the character is marked game over.
 */
using UnityEngine;

namespace QuaroRio.Application.Entities {
    public class Ball : Element {
        public Character character;
        public Collider collider;

        //--[ Collisions ]-->>

        protected override void OnCollisionEnter(Collision collision) {
            switch (collision.gameObject.tag) {
                case "Fail":
                    if (controller.state == Application.Controller.State.GAME && !character.gameOver) {
                        character.OnFail(collision);
                    }
                    break;
            }
        }

        public void SetEndCollider(bool enabled) {
            collider.enabled = enabled;
        }
    }
}
