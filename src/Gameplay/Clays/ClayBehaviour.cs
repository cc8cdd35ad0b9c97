/*
 * Drives one thrown clay from spawn until it is shot or lands. Initialize resets the object and
 * counts it on the wave. FixedUpdate makes the clay shootable once something lies below it. Once
 * shootable, the clay hits the player and stops if it leaves that area or settles on the ground.
 * Settling is detected from a rolling window of speed changes. GotShot checks the hit, plays
 * effects and despawns the clay.
 */
using System.Collections.Generic;
using Audio;
using Common.Utils;
using Gameplay.Player;
using UnityEngine;

namespace Gameplay.Clays
{
    public class ClayBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Maximum distance of the downward raycast that checks whether anything lies beneath the
        /// clay.
        /// </summary>
        const int HEIGHT_OVER_GROUND = 9999;

        public Collider hitBox;
        public Collider physicalCollider;
        public SoundConfig dieSoundConfig;
        bool canBeShot = false;
        Animator animator;
        Rigidbody body;

        const int queueSize = 10;
        float currentValue;
        float previousValue;
        float deriv;

        /// <summary>
        /// Holds the last queueSize values of speed change times deltaTime, newest last; deriv
        /// holds the newest value.
        /// </summary>
        Queue<float> diff;

        void Awake()
        {
            animator = GetComponent<Animator>();
            body = GetComponent<Rigidbody>();
        }

        /// <summary>
        ///     Called when spawned.
        /// </summary>
        public virtual void Initialize()
        {
            // A fresh window per spawn, so values from an earlier use of the object don't affect
            // landing detection.
            diff = new Queue<float>();
            enabled = true;
            canBeShot = false;
            body.useGravity = true;
            body.isKinematic = false;
            animator.enabled = true;
            animator.ResetTrigger("Die");
            animator.SetTrigger("Restart");

            hitBox.enabled = true;
            physicalCollider.enabled = true;
            // The hit box ignores collisions with every enabled spawner collider.
            foreach (Collider coll in MonoBehaviourSingleton<SpawnersControllerBehaviour>.get.colliders)
            {
                if (coll != null && coll.enabled)
                    Physics.IgnoreCollision(hitBox, coll);
            }

            // Counted once per spawn. The duck sound emitter reads this count to set its rate.
            SessionInfo.claysOnWave++;
        }

        protected void FixedUpdate()
        {
            if (enabled)
            {
                currentValue = body.velocity.magnitude;
                // For example, speed dropping from 12 to 2 over a 0.02 second step gives -10 ×
                // 0.02 = -0.2.
                deriv = (currentValue - previousValue)*Time.deltaTime;
                diff.Enqueue(deriv);
                if (diff.Count > queueSize)
                {
                    diff.Dequeue();
                }
                previousValue = currentValue;

                // A clay becomes shootable only after the raycast first finds something below it.
                if (!canBeShot && IsOverGround())
                {
                    canBeShot = true;
                }

                if (canBeShot)
                {
                    // Once the clay is shootable, leaving the area above ground or settling on the
                    // ground counts as a miss and hits the player.
                    if (!IsOverGround() || IsGrounded())
                    {
                        hitBox.enabled = false;
                        MonoBehaviourSingleton<PlayerBehaviour>.get.GetHit();
                        enabled = false;
                        canBeShot = false;
                        // A clay that settled on the ground stays where it lies. Only one with
                        // nothing beneath it is despawned.
                        if (!IsOverGround())
                        {
                            Despawn();
                        }
                    }
                }
            }
        }


        /// <summary>
        ///     Called by player whenever it attempts to shot
        /// </summary>
        /// <param name="hitInfo">If shot successful, the result of the raycast is passed here</param>
        /// <returns>True if shot successful, false otherwise</returns>
        public bool GotShot(RaycastHit hitInfo, float powerMultiplier = 1.0f)
        {
            // A shot on any collider other than this clay's hit box returns false with no effect.
            // So does a shot before the clay becomes shootable or after it was already hit.
            if (!canBeShot || !IsValidCollider(hitInfo.collider))
            {
                return false;
            }
            // Cleared first, so a second shot on the same clay is rejected.
            canBeShot = false;
           
            hitBox.enabled = false;

            Vector3 hitDirection = (hitInfo.point - Camera.main.transform.position).normalized;
            if (Vector3.Dot(hitDirection, Camera.main.transform.forward) <= 0)
            {
                hitDirection = Camera.main.transform.forward;
            }

            if (Vector3.Distance(transform.position, Camera.main.transform.position) >
                MonoBehaviourSingleton<GlobalConfigurationBehaviour>.get.clayParticlesMinDistanceFromPlayer)
            {
        
                // Explosion particles appear only for clays farther from the camera than the
                // configured minimum distance.
                MonoBehaviourSingleton<ParticlesSpawnerBehaviour>.get.SpawnParticles("explosion", transform);
            }

            // The sound plays when the random value exceeds the configured chance, so a chance of
            // 0.3 plays it about 70% of the time. Volume falls linearly with distance, up to
            // clayDieSoundLinearMaxDistance.
            if (Random.value > MonoBehaviourSingleton<GlobalConfigurationBehaviour>.get.clayDieSoundRandomChance)
            {
                dieSoundConfig.CalculateVolumeFromDistanceLinear(transform.position,
                    MonoBehaviourSingleton<GlobalConfigurationBehaviour>.get
                        .clayDieSoundLinearMaxDistance);
                dieSoundConfig.CalculatePanStereoFromPosition(transform.position);
                MonoBehaviourSingleton<SoundsManagerBehaviour>.get.PlaySound(dieSoundConfig);
            }

                Despawn();

            return true;
        }

        protected bool IsGrounded()
        {
            // Needs a full window. The clay counts as grounded when the newest change outweighs
            // the summed magnitudes of the other entries. For example, nine values of 0.01 against
            // a newest value of -0.2 gives 0.2 > 0.09.
            return diff.Count >= queueSize && Mathf.Abs(deriv) > Mathf.Abs(SumValues(diff));
        }

        protected float SumValues(Queue<float> queue)
        {
            float sum = 0.0f;
            foreach (float value in queue)
            {
                sum += Mathf.Abs(value);
            }
            // deriv is the newest entry, so subtracting it leaves the sum of the older entries.
            sum -= Mathf.Abs(deriv);
            return sum;
        }

        protected float SumLastValues(List<float> list, int count)
        {
            float sum = 0.0f;

            // Sums the count entries just before the last one. For a list of 5 with count 2, it
            // reads indices 2 and 3.
            for (int i = list.Count - count - 1; i < list.Count - 1; i++)
            {
                sum += Mathf.Abs(list[i]);
            }

            return sum;
        }

        protected bool IsOverGround()
        {
            return Physics.Raycast(transform.position, Vector3.down, HEIGHT_OVER_GROUND);
        }

        protected bool IsVisible(MeshRenderer renderer, Camera camera)
        {
            Plane[] planes = GeometryUtility.CalculateFrustumPlanes(camera);
            // True when the renderer's bounds intersect the camera's view frustum.
            return GeometryUtility.TestPlanesAABB(planes, renderer.bounds);
        }

        protected bool IsValidCollider(Collider c)
        {
            return hitBox == c;
        }

        protected void Despawn()
        {
            // Disabled first, so FixedUpdate and AllClaysDown treat the clay as finished.
            enabled = false;
            canBeShot = false;
            gameObject.Despawn();
        }
    }
}
