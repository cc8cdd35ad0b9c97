/*
 * Drives the in-game HUD. Ammo and HP icons are shown or hidden by alpha, points and wave counters
 * have bump animations, named popups hide after a timed coroutine, a pause button is wired up and
 * a point is tested against UI rects that block shooting. StartState unpauses time and asks the
 * crosspromo manager for an icon. Each UpdateState offsets chosen rects above any ad banner and
 * removes the banner. FinishState stops coroutines, pauses time and may show a retrying banner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Gameplay;
using Common.Managers;

namespace GameUI.States {

    public class GameplayStateBehaviour : StateBehaviour {
        public Sprite ammoOnSprite;
        public Image[] ammoUIGameObjects;

        public Sprite hpOnSprite;
        public Image[] hpUIGameObjects;

        public Text pointsText;
        public Animator pointsTextAnimator;

        public Button pauseButton;

        public Text waveText;
        public Animator waveTextAnimator;

        public List<ContextualPopupInfo> popupInfos = new List<ContextualPopupInfo>();

        public RectTransform[] transformsToMoveUpWhenBanner;
        public Canvas mainCanvas;
        /// <summary>
        /// Stored in canvas units: the banner's pixel height divided by the canvas scale factor.
        /// </summary>
        private float lastBannerHeight = 0f;
        public Image popupImage;
        public Animator popupAnimator;

        public RectTransform[] rectsBlockingShooting;
        public RectTransform crosspromoPivot;

        /// <summary>
        /// Visibility is the GameObject's own active flag, not whether its parents are active.
        /// </summary>
        public bool visible {
            set {
                gameObject.SetActive(value);
            }
            get {
                return gameObject.activeSelf;
            }
        }

        void Awake() {
            pauseButton.onClick.AddListener(OnClickPause); 
            // A speed of 0.25 plays both text animations at a quarter of their normal speed.
            pointsTextAnimator.speed = 0.25f;
            waveTextAnimator.speed = 0.25f;
        }

        public override void StartState() {
            TimeManagerBehaviour.get.pause = false;

            Manager.Get<Common.Crosspromo.CrosspromoManager>().TryToShowIconAt(crosspromoPivot);
        }

        public override void UpdateState() {
            // The banner's size is read before RemoveBanner is called in the same update.
            AdjustTransformsPositionAccordingToBannerHeight();
            HeyzapHelper.RemoveBanner();
        }

        private void AdjustTransformsPositionAccordingToBannerHeight() {
            bool changed = false;
            Rect rect;
            if(Heyzap.HZBannerAd.GetCurrentBannerDimensions(out rect)) {
                // The stored value is scaled but the comparison uses the raw height. For example,
                // a 100-pixel banner with scaleFactor 2 stores 50.
                if(lastBannerHeight != rect.height) {
                    lastBannerHeight = rect.height / mainCanvas.scaleFactor;
                    changed = true;
                }
            } else if(lastBannerHeight > 0) {
                lastBannerHeight = 0;
                changed = true;
            }

            if(changed) {
                foreach(var trans in transformsToMoveUpWhenBanner) {
                    // The whole anchoredPosition is replaced, so each rect's x is set to 0 and its
                    // y to the banner height.
                    trans.anchoredPosition = Vector2.up * lastBannerHeight;
                }
            }
        }

        public override void FinishState() {
            // Cancels a pending popup hide, so a popup can stay shown after leaving gameplay.
            StopAllCoroutines();
            TimeManagerBehaviour.get.pause = true;

            // The model decides whether a banner follows gameplay; the helper used here retries
            // once on error.
            if(DuckHunterModel.get.HasToShowGlobalBanner()) {
                HeyzapHelper.ShowBannerAndTryAgainIfError();
            }
        }

        public void SetAmmo(uint ammo) {
            for(int i=0; i < ammoUIGameObjects.Length; i++) {
                var image = ammoUIGameObjects[i].GetComponent<Image>();
                var color = image.color;
                // Icon i is visible only while i is below the count. For example, ammo 3 with 5
                // icons shows the first three; ammo 0 hides all.
                image.color = new Color(color.r, color.g, color.b, i >= ammo ? 0 : 1);
            }
        }

        public void SetHp(uint hp) {
            for(int i=0; i < hpUIGameObjects.Length; i++) {
                var image = hpUIGameObjects[i].GetComponent<Image>();
                var color = image.color;
                image.color = new Color(color.r, color.g, color.b, i >= hp ? 0 : 1);
            }
        }

        public void SetClayCount(uint clayCount) {
            pointsText.text = clayCount.ToString();
        }

        public void SetWaveCount(uint waveCount) {
            waveText.text = waveCount.ToString();
        }

        public bool CheckIfCanShootOver(Vector2 pointOnScreen) {
            foreach(var rect in rectsBlockingShooting) {
                // The point is converted into the rect's local space and tested against its rect.
                // Any one containing rect blocks the shot, and an empty array always allows it.
                var localPoint = rect.InverseTransformPoint(pointOnScreen);
                if(rect.rect.Contains(localPoint)) {
                    return false;
                }
            }
            return true;
        }

        public void BumpPointsText() {
            pointsTextAnimator.GetComponent<Animator>().SetTrigger("Bump");
        }

        public void BumpWavesText() {
            waveTextAnimator.GetComponent<Animator>().SetTrigger("Bump");
        }

        /// <summary>
        /// Only the first info with a matching name is shown; an unknown name does nothing.
        /// </summary>
        public void ShowContextualPopup(string popupName) {
            foreach(var info in popupInfos) {
                if(info.popupName == popupName) {
                    popupImage.sprite = info.sprite;
                    popupAnimator.SetTrigger("Show");

                    // Stopping every coroutine cancels the previous popup's hide, so the new popup
                    // gets its full duration.
                    StopAllCoroutines();
                    StartCoroutine(HidePopupCoroutine(info.duration));
                    break;
                }
            }
        }

        IEnumerator HidePopupCoroutine(float duration) {
            // WaitForSeconds counts scaled game time.
            yield return new WaitForSeconds(duration);
            popupAnimator.SetTrigger("Hide");
        }

        void OnClickPause() {
            if(active) {
                StateMachine.get.ChangeStateTo("Pause", null);
            }
        }

        public void SetAmmoVisible(bool value) {
            for(int i = 0; i < ammoUIGameObjects.Length; i++) {
                // Toggling enabled hides the icons regardless of the alpha set by SetAmmo.
                ammoUIGameObjects[i].enabled = value;
            }
        }

        /// <summary>
        /// Serializable so the popup list can be edited in the inspector.
        /// </summary>
        [System.Serializable]
        public class ContextualPopupInfo {
            public string popupName;
            public Sprite sprite;
            public float duration;
        }
    }
}
