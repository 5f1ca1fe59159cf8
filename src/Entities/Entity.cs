/*
 * Gives every entity its Controller reference, and defines PlatePosition, a serializable record of
 * a plate's position, type, timing, score and spacing.
 */
using UnityEngine;

namespace QuaroRio.Application.Entities {
    public class Entity : Node {
        [Header("Entity references")]
        public Controller controller;
    }

    [System.Serializable]
    public class PlatePosition {
        public Vector3 position;
        public PlateType type;
        public float time;
        public int index;
        public float duration;
        public int score;
        public float distance;
        public float speed;
    }
}
