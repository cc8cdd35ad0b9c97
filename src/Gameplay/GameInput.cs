/*
 * Reduces touch and mouse input to a single pointer, and Update must be called once per frame to
 * refresh it. started is true only in the update where a press began. holding stays true until
 * that same touch or mouse button is released or ClearCurrentHold is called, and position follows
 * that pointer. A newly begun touch or mouse press always takes over from the current one.
 */
using UnityEngine;

namespace Gameplay {
    public class GameInput : Singleton<GameInput> {
        /// <summary>
        /// Sentinel ids that mark no pointer and the mouse, kept apart from touch fingerIds.
        /// </summary>
        private const int UNUSED_FINGER_ID = -2;
        private const int MOUSE_FINGER_ID = -1;

        private Vector2 lastFingerPosition;
        private bool fingerStarted;
        private bool fingerHold;
        
        private int lastFingerId = UNUSED_FINGER_ID;

        public bool started => fingerStarted;
        public bool holding => fingerHold;
        public Vector2 position => lastFingerPosition;

        public void Update() {
            fingerStarted = false;
            
            // If several touches begin in one frame, the last one in the array becomes the tracked
            // pointer.
            foreach (var touch in Input.touches) {
                if (touch.phase == TouchPhase.Began) {
                    fingerStarted = true;
                    fingerHold = true;
                    lastFingerId = touch.fingerId;
                    lastFingerPosition = touch.position;
                } else if (touch.fingerId == lastFingerId) {
                    if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
                        ClearCurrentHold();
                    } else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary) {
                        lastFingerPosition = touch.position;
                    }
                }
            }

            // The mouse is checked after the touches, so a mouse press in the same frame takes
            // over.
            if (Input.GetMouseButtonDown(0)) {
                fingerStarted = true;
                fingerHold = true;
                lastFingerId = MOUSE_FINGER_ID;
                lastFingerPosition = Input.mousePosition;
            }
            if (Input.GetMouseButton(0)) {
                if (lastFingerId == MOUSE_FINGER_ID) {
                    lastFingerPosition = Input.mousePosition;
                }
            }
            if (Input.GetMouseButtonUp(0)) {
                if (lastFingerId == MOUSE_FINGER_ID) {
                    ClearCurrentHold();
                }
            }
        }

        public void ClearCurrentHold() {
            fingerHold = false;
            lastFingerId = UNUSED_FINGER_ID;
        }
    }
}
