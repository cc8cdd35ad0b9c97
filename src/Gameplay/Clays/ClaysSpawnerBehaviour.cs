/*
 * Spawns clays as children of this spawner and launches them with random spread, mass and force,
 * using settings read from SpawnersControllerBehaviour. Because clays stay parented here,
 * RestartAndDespawnClays despawns every child and AllClaysDown checks whether any child clay is
 * still enabled.
 */
using Common.Utils;
using UnityEngine;

namespace Gameplay.Clays
{
    public class ClaysSpawnerBehaviour : MonoBehaviour
    {
        public GameObject nextClayPrefab;

        public void RestartAndDespawnClays()
        {
            foreach (Transform child in transform)
            {
                child.gameObject.Despawn();
            }
        }

        public bool AllClaysDown()
        {
            foreach (Transform child in transform)
            {
                // A clay disables itself when it is shot, missed or despawned. This therefore
                // returns true once every clay has finished, and also when the spawner has no
                // children.
                if (child.gameObject.activeSelf && child.GetComponent<ClayBehaviour>() != null &&
                    child.GetComponent<ClayBehaviour>().enabled)
                    return false;
            }

            return true;
        }

        public void SpawnNext()
        {
            // The prefab's own rotation is applied on top of the spawner's rotation.
            GameObject spawned = nextClayPrefab.Spawn(transform.position, transform.rotation*nextClayPrefab.transform.rotation);

            ClayBehaviour behaviour = spawned.GetComponent<ClayBehaviour>();
            // Initialize runs before the throw; it resets the clay's state and counts it on the
            // wave.
            behaviour.Initialize();

            ThrowClay(spawned);
        }

        void ThrowClay(GameObject spawned)
        {
            // Passing true keeps the world position the clay was spawned at.
            spawned.transform.SetParent(transform, true);
            Rigidbody rb = spawned.GetComponent<Rigidbody>();

            // Both velocities are cleared before the force is added, so any motion the object
            // carried is discarded.
            rb.velocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;

            // A throwerType of zero or more selects the side spread angle; a negative one selects
            // the normal spread.
            float maxYRotation = MonoBehaviourSingleton<SpawnersControllerBehaviour>.get.throwerType >= 0.0f
                ? MonoBehaviourSingleton<SpawnersControllerBehaviour>.get.sidesMaxYRotationAngle
                : MonoBehaviourSingleton<SpawnersControllerBehaviour>.get.maxYRotationAngle;

            // A random magnitude up to the spread angle, given a random sign. With 30 degrees, the
            // angle falls between -30 and 30.
            float horizontalRot = Mathf.Lerp(0.0f, maxYRotation, Random.value)*(Random.value > 0.5f ? 1 : -1);
            float ascRot = -MonoBehaviourSingleton<SpawnersControllerBehaviour>.get.xRotationAngle;
            Vector3 localForward = spawned.transform.TransformDirection(Vector3.forward);
            Vector3 localUp = spawned.transform.TransformDirection(Vector3.up);
            // The clay is turned by the same two angles about its own forward and up axes. The
            // launch direction is the spawner's right axis rotated by them.
            Quaternion rotation = Quaternion.AngleAxis(horizontalRot, localForward)*Quaternion.AngleAxis(ascRot, localUp);
            spawned.transform.RotateAround(spawned.transform.position, localForward, horizontalRot);
            spawned.transform.RotateAround(spawned.transform.position, localUp, ascRot);

            Vector3 direction = rotation*transform.right;
            rb.mass = Mathf.Lerp(MonoBehaviourSingleton<SpawnersControllerBehaviour>.get.massMin,
                MonoBehaviourSingleton<SpawnersControllerBehaviour>.get.massMax, Random.value);
            // The force is a random value between forceMin and forceMax, divided by
            // TimeScaleHelper.value; a value of 0.5 doubles it.
            rb.AddForce(direction.normalized*Mathf
                            .Lerp(MonoBehaviourSingleton<SpawnersControllerBehaviour>.get.forceMin,
                                MonoBehaviourSingleton<SpawnersControllerBehaviour>.get.forceMax, Random.value)/
                        TimeScaleHelper.value);
        }
    }
}
