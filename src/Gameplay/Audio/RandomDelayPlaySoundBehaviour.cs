/*
 * Plays a sound repeatedly after a random delay. Awake picks the first delay. Once that delay has
 * passed, FixedUpdate can move the emitter to a random point in a box, plays the set clip or a
 * random one, and picks the next delay. Subclasses can change delayFrom and delayTo and then call
 * RecalculateCurrentDelay.
 */
using Audio;
using UnityEngine;

namespace Gameplay.Audio
{
    public class RandomDelayPlaySoundBehaviour : PlaySoundFromAnimationBehaviour
    {
        public float delayFrom = 1.0f;
        public float delayTo = 5.0f;
        public bool randomClip = false;
        public BoxCollider randomPositionFromBox;
        float currentDelay;
        float lastPlaytime;

        void Awake()
        {
            PlanNextPlaytime();
        }

        protected virtual void FixedUpdate()
        {
            if (Time.time > lastPlaytime + currentDelay)
            {
                TeleportIfNeeded();
                PlaySetOrRandomClip();
                PlanNextPlaytime();
            }
        }

        void PlanNextPlaytime()
        {
            lastPlaytime = Time.time;
            RecalculateCurrentDelay();
        }

        protected void RecalculateCurrentDelay()
        {
            // The float overload of Random.Range returns a value between both bounds, so equal
            // bounds give a fixed delay.
            currentDelay = Random.Range(delayFrom, delayTo);
        }

        void TeleportIfNeeded()
        {
            if (randomPositionFromBox != null)
            {
                transform.position = RandomPositionFromBoxCollider(randomPositionFromBox);
                // The pan is recomputed because the emitter has just moved.
                soundConfig.CalculatePanStereoFromPosition(transform.position);
            }
        }

        /// <summary>
        /// Picks a point within the box's size around its center, in the collider's local space,
        /// and converts it to world space. The box transform's position, rotation and scale
        /// therefore apply.
        /// </summary>
        Vector3 RandomPositionFromBoxCollider(BoxCollider box)
        {
            Vector3 point = box.center + new Vector3(
                Random.Range(-box.size.x/2f, box.size.x/2f),
                Random.Range(-box.size.y/2f, box.size.y/2f),
                Random.Range(-box.size.z/2f, box.size.z/2f));

            return box.transform.TransformPoint(point);
        }

        void PlaySetOrRandomClip()
        {
            if (randomClip)
            {
                PlayWithRandomClip();
            }
            else
            {
                Play();
            }
        }
    }
}
