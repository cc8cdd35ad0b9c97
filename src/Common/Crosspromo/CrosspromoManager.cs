using Common.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace Common.Crosspromo {
    // The one cross-promotion icon, shown under whichever UI pivot asked last.
    public class CrosspromoManager : Manager {
        private GameObject icon;

        public void TryToShowIconAt(RectTransform pivot) {
            if (pivot == null) {
                return;
            }
            // Made again if the old one was destroyed with its scene.
            if (icon == null) {
                icon = new GameObject("CrosspromoIcon");
                icon.AddComponent<Image>();
            }
            icon.transform.SetParent(pivot, false);
        }

        public void DisposeRunningInstance() {
            if (icon != null) {
                Object.Destroy(icon);
            }
            icon = null;
        }
    }
}
