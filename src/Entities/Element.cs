/*
 * The common base for game objects. It declares Unity's collision, trigger and visibility
 * callbacks as virtual methods with empty bodies, so subclasses such as Ball and Character
 * override only what they handle. It also adds plate- and character-specific variants and a color
 * hook.
 */
using UnityEngine;

namespace QuaroRio.Application.Entities {
    public class Element : Entity {
        //--[ MonoBehaviour ]-->>

        protected override void OnCreate() {
            base.OnCreate();
        }

        protected override void OnDestroy() {
            base.OnDestroy();
        }

        /// <summary>
        /// These overrides do not call base, so whatever Node or Entity does when visibility
        /// changes is skipped for every Element.
        /// </summary>
        protected override void OnBecameInvisible() {
        }

        protected override void OnBecameVisible() {

        }

        //--[ Collisions ]-->>

        protected virtual void OnCollisionEnter(Collision collision) {

        }

        protected virtual void OnCollisionExit(Collision collision) {

        }

        protected virtual void OnCollisionStay(Collision collision) {

        }

        protected virtual void OnTriggerEnter(Collider collider) {

        }

        protected virtual void OnTriggerExit(Collider collider) {

        }

        protected virtual void OnTriggerStay(Collider collider) {

        }

        /// <summary>
        /// These variants also receive the plate or character involved; they are empty here and
        /// left for subclasses to override.
        /// </summary>
        protected virtual void OnTriggerEnterWithPlate(Collider collider, Plate plate) {

        }

        protected virtual void OnTriggerExitWithPlate(Collider collider, Plate plate) {

        }

        protected virtual void OnCollisionStayWithPlate(Collision collision, Plate plate) {

        }

        protected virtual void OnCollisionEnterWithCharacter(Collision collision, Character character) {

        }

        protected virtual void OnCollisionEnterWithPlate(Collision collision, Plate plate) {

        }

        protected virtual void OnCollisionExitWithCharacter(Collision collision, Character character) {

        }

        protected virtual void OnCollisionExitWithPlate(Collision collision, Plate plate) {

        }

        //--[ Others ]-->>

        protected virtual void UpdateColor() {

        }
    }
}
