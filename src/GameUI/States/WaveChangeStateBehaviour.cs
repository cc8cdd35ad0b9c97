/*
 * Between-wave summary state. It dims the background, animates the window and fills in the wave
 * number, accuracy, clays killed out of clays on the wave and total score from SessionInfo. One
 * button resets the wave stats and resumes gameplay, loading a new random location at set wave
 * intervals. The other clears the whole session and returns to the title screen.
 */
using Common;
using Gameplay;
using Gameplay.Clays;
using Locations;
using UnityEngine;
using UnityEngine.UI;

namespace GameUI.States
{
    public class WaveChangeStateBehaviour : StateBehaviour
    {
        public Button startNextWaveButton;
        public Button backToMenuButton;
        public Text waveClearedText;
        public Text accuracyText;
        public Text waveScoreText;
        public Text totalScoreText;
        public Animator windowAnimatorToShowOnStart;

        void Awake()
        {
            startNextWaveButton.onClick.AddListener(OnClickStartNextWaveButton);
            backToMenuButton.onClick.AddListener(OnClickBackToMenuButton);
        }

        void OnClickStartNextWaveButton()
        {
            if (active)
            {
                // Resets only the wave stats, unlike the back-to-menu path, which clears the whole
                // session.
                SessionInfo.ClearWaveStats();
                MonoBehaviourSingleton<StateMachine>.get.ChangeStateTo("Gameplay", () =>
                {
                    // Changes location when the wave is a positive multiple of
                    // locationChangePerWaves. With a value of 5, waves 5, 10 and 15 load a new
                    // location, while wave 0 passes the modulo test but fails the lower bound.
                    if (SessionInfo.wave%
                        MonoBehaviourSingleton<GlobalConfigurationBehaviour>.get.locationChangePerWaves == 0
                        && SessionInfo.wave >=
                        MonoBehaviourSingleton<GlobalConfigurationBehaviour>.get.locationChangePerWaves)
                    {
                        MonoBehaviourSingleton<LocationLoaderBehaviour>.get.LoadRandomLocationAndInitialize();
                        // Runs after the new location has been loaded.
                        MonoBehaviourSingleton<WaveControllerBehaviour>.get.InitializePosition();
                    }
                });
            }
        }

        void OnClickBackToMenuButton()
        {
            if (active)
            {
                SessionInfo.Clear();
                MonoBehaviourSingleton<StateMachine>.get.ChangeStateTo("Title Screen");
            }
        }

        public override void StartState()
        {
            MonoBehaviourSingleton<BlackBackgroundControllerBehaviour>.get.Show();
            windowAnimatorToShowOnStart.SetTrigger("Show");
            ApplyStats();
        }

        /// <summary>
        /// Accuracy is rounded to the nearest whole percent. For example, 7 kills from 9 shots
        /// gives 77.8 plus 0.5, which truncates to 78%. With no shots fired it shows "---" rather
        /// than dividing by zero.
        /// </summary>
        void ApplyStats()
        {
            //compute values
            string accuracyNumber = SessionInfo.shotsFired != 0
                ? ((int) (100.0f*SessionInfo.claysKilled/SessionInfo.shotsFired + 0.5f)) + "%"
                : "---";

            waveClearedText.text = SessionInfo.wave.ToString();
            accuracyText.text = accuracyNumber;
            waveScoreText.text = SessionInfo.claysKilled + "/" + SessionInfo.claysOnWave;
            totalScoreText.text = SessionInfo.totalScore.ToString();
        }


        public override void UpdateState()
        {
        }

        public override void FinishState()
        {
            MonoBehaviourSingleton<BlackBackgroundControllerBehaviour>.get.Hide();
        }
    }
}
