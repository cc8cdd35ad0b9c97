/*
 * Dims the screen through a singleton overlay image by changing only its alpha: 0.5 for Show, 0.75
 * for ShowDarker and 0 for Hide.
 */
using UnityEngine.UI;

namespace GameUI {
    public class BlackBackgroundControllerBehaviour : MonoBehaviourSingleton<BlackBackgroundControllerBehaviour> {
        public Image blackImage;

        public void Show() {
            SetOpacity(0.5f);
        }

        public void ShowDarker() {
            SetOpacity(0.75f);
        }

        public void Hide() {
            SetOpacity(0);
        }

        private void SetOpacity(float value) {
            // Color is a struct, so a new color that keeps the existing RGB is assigned back.
            blackImage.color = new UnityEngine.Color(blackImage.color.r, blackImage.color.g, blackImage.color.b, value);
        }
    }
}
