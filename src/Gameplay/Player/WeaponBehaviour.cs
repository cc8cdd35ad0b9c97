/*
 * Holds one weapon's ammo and reload state. TryToShoot spends rounds. StartReloading gives the
 * Animator the number of missing rounds, reload states add rounds back through IncrementAmmo, and
 * Update ends the reload once the animator reaches "end_reload". Every ammo change is written to
 * the gameplay UI state.
 */
using UnityEngine;
using GameUI.States;

namespace Gameplay.Player {
    public class WeaponBehaviour : MonoBehaviour {

        public string weaponName = "Shotgun";
        public uint ammoCapacity = 7;
        public AudioClip shootAudioClip;

        public uint currentAmmo { get; private set; }

        private Animator animator;
        private ParticleSystem shootParticles;
        private float lastShootTime;

        private bool reloading = false;

        private float lastTimeScale;

        void Awake() {
            animator = GetComponent<Animator> ();
            animator.speed = GlobalConfigurationBehaviour.get.weaponAnimatorSpeed;
            shootParticles = GetComponentInChildren <ParticleSystem>();
            currentAmmo = ammoCapacity;
        }

        public void PlayShootParticles() {
            shootParticles.Play();
        }

        public bool TryToShoot() {

            if(!reloading && currentAmmo > 0) {
                currentAmmo--;
                UpdateAmmoUI();
                return true;
            }

            return false;

        }

        public void FullInstantReload() {
            currentAmmo = ammoCapacity;
            reloading = false;
            UpdateAmmoUI();
        }

        public void StartReloading() {
            // For example, a capacity of 7 with 3 rounds left sets Reload to 4. EndReloading later
            // sets it to -1.
            animator.SetInteger("Reload", (int)(ammoCapacity - currentAmmo));
            reloading = true;
            StateMachine.get.GetCurrentStateAs<GameplayStateBehaviour>().ShowContextualPopup("Reload");
        }

        public bool IsReloading() {
            return reloading;
        }

        void Update() {
            if(reloading) {
                if (animator.GetCurrentAnimatorStateInfo (0).IsName ("end_reload")) {
                    EndReloading ();
                }
            }

            if(lastTimeScale != Time.timeScale) {
                lastTimeScale = Time.timeScale;
                // Dividing by the time scale keeps the animations at their real-time speed during
                // slow motion: a configured speed of 1 at time scale 0.5 becomes 2. lastTimeScale
                // starts at 0, so the first Update always sets the speed.
                animator.speed = GlobalConfigurationBehaviour.get.weaponAnimatorSpeed / Time.timeScale;
            }
        }

        public void IncrementAmmo() {
            currentAmmo += 1;
            UpdateAmmoUI();
        }

        private void EndReloading() {
            animator.SetInteger("Reload", -1);
            reloading = false;
        }

        private void UpdateAmmoUI() {
            StateMachine.get.GetCurrentStateAs<GameplayStateBehaviour>().SetAmmo(currentAmmo);            
        }

    }
}
