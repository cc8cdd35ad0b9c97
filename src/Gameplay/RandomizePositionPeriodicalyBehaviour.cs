/*
 * Moves the object to a random point inside a box collider at random intervals between delayFrom
 * and delayTo seconds. The first move happens in Awake.
 */
using UnityEngine;

namespace Gameplay {
    public class RandomizePositionPeriodicalyBehaviour : MonoBehaviour {

        public BoxCollider randomPositionBox;
        public float delayFrom = 1f;
        public float delayTo = 5f;

        private float nextTeleportTime;

        void Awake() {
            Teleport();
        }

        void FixedUpdate() {
            if(Time.time > nextTeleportTime) {
                Teleport();
            }
        }

        private void Teleport() {
            nextTeleportTime = Time.time + Random.Range(delayFrom, delayTo);
            if(randomPositionBox != null) {
                transform.position = RandomPositionFromBoxCollider(randomPositionBox);
            }
        }

        Vector3 RandomPositionFromBoxCollider(BoxCollider box) {
            // Offsets are picked in the box's local space around its center; for example, size (4,
            // 2, 4) gives x in [-2, 2]. TransformPoint then applies the box transform's position,
            // rotation and scale.
            Vector3 randomPosition = box.center + new Vector3(
                Random.Range(-box.size.x/2, box.size.x/2),
                Random.Range(-box.size.y/2, box.size.y/2),
                Random.Range(-box.size.z/2, box.size.z/2)
            );
            return box.transform.TransformPoint(randomPosition);
            
        }
    }
}
