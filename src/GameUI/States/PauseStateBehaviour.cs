/*
 * Pause menu state. On start it shows the stored best score, dims the background, plays the window
 * animation and asks for a "pause" ad. One button resumes gameplay. The other clears the session
 * and returns to the title screen. Both buttons act only while this state's object is active.
 */
using Common;
using Gameplay;
using UnityEngine;
using UnityEngine.UI;

namespace GameUI.States
{
    public class PauseStateBehaviour : StateBehaviour
    {
        public Button returnToGameButton;
        public Button returnToMenuButton;
        public Text bestScoreText;
        public GameObject goToDisableWhenNoBest;
        public Animator windowAnimatorToShowOnStart;

        void Awake()
        {
            returnToGameButton.onClick.AddListener(OnClickReturnToGameButton);
            returnToMenuButton.onClick.AddListener(OnClickReturnToMenuButton);
        }

        void OnClickReturnToGameButton()
        {
            // Clicks are ignored unless this state's game object is active.
            if (active)
            {
                // The empty callback adds no setup, so gameplay resumes with the session left as
                // it was.
                MonoBehaviourSingleton<StateMachine>.get.ChangeStateTo("Gameplay", () => { });
            }
        }

        void OnClickReturnToMenuButton()
        {
            if (active)
            {
                // Cleared before leaving so the next game starts from a fresh session.
                SessionInfo.Clear();
                MonoBehaviourSingleton<StateMachine>.get.ChangeStateTo("Title Screen");
            }
        }

        public override void StartState()
        {
            LoadScoreAndSetItsDependencies();
            MonoBehaviourSingleton<BlackBackgroundControllerBehaviour>.get.Show();
            windowAnimatorToShowOnStart.SetTrigger("Show");
            HeyzapHelper.TryToShowAdOnState("pause");
        }

        void LoadScoreAndSetItsDependencies()
        {
            int bestScore = PlayerPrefs.GetInt("bestScore", 0);
            // A stored best of 0, which is also the default when nothing is saved, counts as no
            // best score and hides its display.
            if (bestScore != 0)
            {
                bestScoreText.text = bestScore.ToString();
                goToDisableWhenNoBest.SetActive(true);
            }
            else
            {
                goToDisableWhenNoBest.SetActive(false);
            }
        }

        public override void UpdateState()
        {
        }

        public override void FinishState()
        {
            // Pairs with the Show call in StartState.
            MonoBehaviourSingleton<BlackBackgroundControllerBehaviour>.get.Hide();
        }
    }
}
