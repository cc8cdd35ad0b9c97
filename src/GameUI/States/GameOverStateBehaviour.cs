/*
 * Runs the game-over state. StartState records the score, dims the screen, shakes the camera,
 * plays a splash sound and schedules the result window after splashDuration through
 * RealtimeDelayDelegator. The window then darkens the background, animates in and schedules an ad
 * attempt. FinishState hides the window, stops the death rotation and clears the dim. The buttons
 * act only while the state is active, and restart and quit first clear SessionInfo.
 */
using UnityEngine;
using UnityEngine.UI;
using Audio;
using Gameplay.Player;
using Locations;
using Gameplay;

namespace GameUI.States {

    public class GameOverStateBehaviour : StateBehaviour {
        public GameObject windowGameObject;
        public Text newScoreText;
        public Text bestScoreText;

        public Button restartButton;
        public Button quitToMenuButton;
        public Button leaderboardsButton;

        public Animator windowAnimatorToShowOnStart;
        public float splashDuration = 1;
        public SoundConfig splashSoundConfig;

        void Awake() {
            restartButton.onClick.AddListener(OnClickRestart);
            quitToMenuButton.onClick.AddListener(OnClickQuitToMenu);
            leaderboardsButton.onClick.AddListener(OnClickLeaderboards);
        }

        public override void StartState() {
            ApplyScore();

            BlackBackgroundControllerBehaviour.get.Show();
            PlayerBehaviour.get.cameraModifiers.DeathShake();

            // The window stays hidden during the splash and is revealed by ShowWindow.
            windowGameObject.SetActive(false);
            RealtimeDelayDelegator.get.Plan(splashDuration, ShowWindow);
            SoundsManagerBehaviour.get.PlaySound(splashSoundConfig);
        }

        private void ShowWindow() {
            // The delayed call can fire after the state was left; the active check then skips the
            // window and the ad.
            if(active) {
                BlackBackgroundControllerBehaviour.get.ShowDarker();
                windowGameObject.SetActive(true);
                windowAnimatorToShowOnStart.SetTrigger("Show");

                // (1/1.2) * 0.7 gives about 0.58 seconds before the ad attempt.
                RealtimeDelayDelegator.get.Plan((1/1.2f) * 0.7f, TryToShowAd);
            }
        }

        private void TryToShowAd() {
            HeyzapHelper.TryToShowAdOnState("game.over");
        }

        private void ApplyScore() {
            uint newScore = SessionInfo.totalScore;
            int bestScore = PlayerPrefs.GetInt("bestScore", 0);
            // The best score is written only when beaten. For example, best 40 and new 55 stores
            // and shows 55 for both; a new score of 30 leaves 40.
            if(newScore > bestScore) {
                bestScore = (int)newScore;
                PlayerPrefs.SetInt("bestScore", bestScore);
            }

            newScoreText.text = newScore.ToString();
            bestScoreText.text = bestScore.ToString();

            StateMachine.get.googleAnalitycs.LogEvent(new EventHitBuilder()
                .SetEventCategory("Points")
                .SetEventAction("Animals")
                .SetEventLabel("Killed")
                .SetEventValue(newScore)
            );

            // Every final score is submitted, not just a new best.
            RankingsHelper.SaveScore((int)newScore);
        }

        public override void UpdateState() {

        }

        public override void FinishState() {
            windowGameObject.SetActive(false);
            PlayerBehaviour.get.cameraModifiers.StopDeathRotation();
            BlackBackgroundControllerBehaviour.get.Hide();
        }

        void OnClickRestart() {
            if(active) {
                // The session data is cleared before the state change, so the new run starts from
                // empty totals.
                SessionInfo.Clear();
                // The callback loads a random location and restarts the player as part of entering
                // Gameplay.
                StateMachine.get.ChangeStateTo("Gameplay", () => {
                    LocationLoaderBehaviour.get.LoadRandomLocationAndInitialize();
                    PlayerBehaviour.get.GameRestart();
                });
            }
        }

        void OnClickQuitToMenu() {
            if(active) {
                SessionInfo.Clear();
                StateMachine.get.ChangeStateTo("Title Screen", null);
            }
        }

        void OnClickLeaderboards() {
            if(active) {
                RankingsHelper.ShowLeaderboard();
            }
        }
    }
}
