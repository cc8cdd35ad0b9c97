/*
 * Animates the weapon container: it fires the shoot and show triggers on its Animator and eases
 * the weapon's rotation toward an aimed point. RotateTowards sets a target, and FixedUpdate eases
 * from the rotation at the time of that call toward it over the configured duration.
 */
using UnityEngine;

namespace Gameplay.Player {
    public class WeaponAnimator : MonoBehaviour {

        private Animator containerAnimator;
        private Quaternion baseRotation;
        private Quaternion targetRotation;
        private Quaternion lastTargetRotation;
        private float rotationStartTime;
        private WeaponBehaviour currentWeaponBehaviour;

        void Awake() {
            containerAnimator = GetComponent<Animator> ();
            baseRotation = targetRotation = lastTargetRotation = transform.rotation;
        }

        public void SetWeaponBehaviour(WeaponBehaviour weapon) {
            currentWeaponBehaviour = weapon;
        }

        public void ShootEffect() {
            currentWeaponBehaviour.PlayShootParticles ();
            containerAnimator.SetTrigger ("Simple Shoot");
        }

        /// <summary>
        /// The target is only part of the way from the base rotation to facing hitPoint; with a
        /// factor of 0.5 it is the halfway rotation. LookAt is used only to compute the target,
        /// then the rotation is restored so the ease starts from where the weapon was.
        /// </summary>
        public void RotateTowards(Vector3 hitPoint) {
            lastTargetRotation = transform.rotation;
            transform.LookAt(hitPoint);
            targetRotation = Quaternion.Lerp(
               baseRotation,
               transform.rotation,
               GlobalConfigurationBehaviour.get.weaponRotationFactor
            );
            transform.rotation = lastTargetRotation;
            rotationStartTime = Time.time;
        }

        public void ChangeWeaponEffect() {
            containerAnimator.SetTrigger ("Show");
            // Setting all three rotations to the current one stops any easing and makes this the
            // new base.
            targetRotation = lastTargetRotation = baseRotation = transform.rotation;
        }

        public bool AnimatorIsTryingToShowWeapon() {
            return containerAnimator.GetAnimatorTransitionInfo (0).IsName ("showing");
        }

        void FixedUpdate() {
            if(transform.rotation != targetRotation) {
                float duration = GlobalConfigurationBehaviour.get.weaponRotationDuration;
                float progress = Easing.ease(
                    Easing.EasingType.EASE_OUT,
                    (Time.time - rotationStartTime) / duration,
                    1
                );
                transform.rotation = Quaternion.Lerp(lastTargetRotation, targetRotation, progress);
            }
        }
    }
}
