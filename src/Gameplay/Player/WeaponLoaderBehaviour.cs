/*
 * Equips weapons by name. Each weapon is created from weaponPrefabs on first use and kept as a
 * child for later. A weapon change hides the old and new weapon, refills the new one and starts
 * the Show animation. FixedUpdate then activates the new weapon and sets its shoot sound once the
 * "showing" transition is no longer active. Reload and FullAmmo report on the current weapon.
 */
using System.Collections.Generic;
using UnityEngine;
using Audio;

namespace Gameplay.Player {
    [RequireComponent (typeof (WeaponAnimator))]
    public class WeaponLoaderBehaviour : MonoBehaviour {

        public List<GameObject> weaponPrefabs = new List<GameObject>();
        public WeaponBehaviour currentWeaponBehaviour { get; private set; }
        public WeaponAnimator weaponAnimator { get; private set; }

        private PlaySoundFromAnimationBehaviour audioBehaviour;
        private Dictionary<string, WeaponBehaviour> instantiatedWeapons = new Dictionary<string, WeaponBehaviour>();
        private bool waitForCurrentWeaponToBeShownAfterAnimationHasStarted;

        void Awake() {
            weaponAnimator = GetComponent<WeaponAnimator>();
            audioBehaviour = GetComponent<PlaySoundFromAnimationBehaviour>();
        }

        public void SetWeaponWithName(string weaponName) {
            // The new weapon stays inactive here even when it is already cached; FixedUpdate turns
            // it on.
            if(currentWeaponBehaviour != null) currentWeaponBehaviour.gameObject.SetActive(false);

            currentWeaponBehaviour = GetWeapon(weaponName);
            currentWeaponBehaviour.gameObject.SetActive(false);
            currentWeaponBehaviour.FullInstantReload();

            waitForCurrentWeaponToBeShownAfterAnimationHasStarted = true;
            weaponAnimator.SetWeaponBehaviour(currentWeaponBehaviour);
            weaponAnimator.ChangeWeaponEffect();
        }

        /// <summary>
        /// Returns true when a reload is already running or has just started, and false only when
        /// ammo is already full.
        /// </summary>
        public bool Reload() {
            if(currentWeaponBehaviour.IsReloading()) {
                return true;
            }

            if(currentWeaponBehaviour.currentAmmo < currentWeaponBehaviour.ammoCapacity) {
                currentWeaponBehaviour.StartReloading();
                return true;
            }

            return false;
        }

        public bool FullAmmo() {
            return currentWeaponBehaviour.currentAmmo == currentWeaponBehaviour.ammoCapacity;
        }

        void FixedUpdate() {
            // Clearing the flag keeps this from running again until the next SetWeaponWithName
            // call.
            if(waitForCurrentWeaponToBeShownAfterAnimationHasStarted && !weaponAnimator.AnimatorIsTryingToShowWeapon()) {
                currentWeaponBehaviour.gameObject.SetActive(true);
                audioBehaviour.soundConfig.clip = currentWeaponBehaviour.shootAudioClip;
                waitForCurrentWeaponToBeShownAfterAnimationHasStarted = false;
            }
        }

        private WeaponBehaviour GetWeapon(string name) {
            WeaponBehaviour result;
            // Instances are cached by name, so asking for the same weapon again reuses it instead
            // of instantiating another.
            if(!instantiatedWeapons.TryGetValue(name, out result)) {
                // Hasn't been instantiated, search prefab with that name and instantiate
                GameObject weaponToBeInstantiated = null;
                // The loop does not stop at a match, so when names are duplicated the last
                // matching prefab is used.
                foreach(var i in weaponPrefabs) {
                    if(i.GetComponent<WeaponBehaviour>().weaponName == name)
                        weaponToBeInstantiated = i;
                }

                if(weaponToBeInstantiated == null) {
                    Debug.LogWarning("Could not load weapon prefab with name: " + name);
                    return null;
                }
                result = InstantiateWeapon(weaponToBeInstantiated);
                instantiatedWeapons.Add(name, result);
            }
            return result;
        }

        private WeaponBehaviour InstantiateWeapon(GameObject origin) {
            GameObject instance = Instantiate(origin);
            // Passing false keeps the prefab's local position, rotation and scale relative to this
            // object.
            instance.transform.SetParent(transform, false);
            if(instance.GetComponent<WeaponBehaviour>() == null) {
                Debug.LogError("There's no weapon behaviour on choosen weapon!");
            }
            return instance.GetComponent<WeaponBehaviour>();
        }
    }
}
