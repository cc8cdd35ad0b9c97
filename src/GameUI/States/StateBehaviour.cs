/*
 * Base for every UI state. The state machine activates the object and calls StartState, calls
 * UpdateState once per frame while the state is current, and calls FinishState before deactivating
 * it.
 */
using UnityEngine;

namespace GameUI.States
{
    public abstract class StateBehaviour : MonoBehaviour
    {
        public string stateName;

        /// <summary>
        /// Maps directly onto the game object's own active flag, so the activity of parent objects
        /// is not considered.
        /// </summary>
        public bool active
        {
            get { return gameObject.activeSelf; }
            set { gameObject.SetActive(value); }
        }

        public abstract void StartState();
        public abstract void UpdateState();
        public abstract void FinishState();
    }
}
