/*
 * Animator state behaviour that adds one round to the WeaponBehaviour above the animator each time
 * its state is entered. Each entry into a state carrying it therefore puts back a single round.
 */
using UnityEngine;
using Audio;

namespace Gameplay.Player {
    public class WeaponReloadAnimationStateBehaviour : StateMachineBehaviour {

        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            base.OnStateEnter(animator, stateInfo, layerIndex);

            var weaponBehaviour = animator.GetComponentInParent<WeaponBehaviour>();
            if(weaponBehaviour == null) {
                Debug.LogWarning("Where's the WeaponBehaviour in parents of WeaponReloadAnimationStateBehaviour?");
                return;
            }
            weaponBehaviour.IncrementAmmo();
        }
    }

}
