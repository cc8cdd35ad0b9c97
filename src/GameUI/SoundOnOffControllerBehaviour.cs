using Audio;
using UnityEngine;
using UnityEngine.UI;

namespace GameUI {
    /// <summary>
    /// Swaps the button sprite to match the global listener volume.
    /// </summary>
    public class SoundOnOffControllerBehaviour : MonoBehaviour {
        public Button soundOnOffButton;
        public Image soundOnOffImage;
        public Sprite soundOnSprite;
        public Sprite soundOffSprite;

        void Awake() {
            ChangeState(SoundsManagerBehaviour.get.soundEnabled);
            soundOnOffButton.onClick.AddListener(OnClick);
        }

        /// <summary>
        /// Refreshes on every enable because sound may have been toggled by another instance while
        /// this one was inactive.
        /// </summary>
        private void OnEnable() {
            ChangeState(SoundsManagerBehaviour.get.soundEnabled);
        }

        void OnClick() {
            SoundsManagerBehaviour.get.soundEnabled = !SoundsManagerBehaviour.get.soundEnabled;
            // Reads the property back after setting it, so the icon reflects the actual listener
            // state.
            ChangeState(SoundsManagerBehaviour.get.soundEnabled);
        }

        void ChangeState(bool enabled) {
            if(enabled) {
                soundOnOffImage.sprite = soundOnSprite;
            } else {
                soundOnOffImage.sprite = soundOffSprite;
            }
        }
    }
}
