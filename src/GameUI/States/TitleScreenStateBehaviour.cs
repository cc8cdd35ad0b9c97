/*
 * Title screen state. On start it shows the best score and positions the title to match. It opens
 * the window after one second and asks for an ad 0.6625 seconds after that, and it may show a
 * banner and a cross-promotion icon. Starting a game clears the session and switches to gameplay.
 * The switch carries a callback that restarts the player, loads the first location and, for the
 * first few starts, queues the tutorial. Other buttons open leaderboards, an external page and,
 * for developers, an ad test suite.
 */
using Common;
using Common.Crosspromo;
using Common.Managers;
using Gameplay;
using Gameplay.Player;
using Locations;
using UnityEngine;
using UnityEngine.UI;

namespace GameUI.States
{
    public class TitleScreenStateBehaviour : StateBehaviour
    {
        public string seeOtherGamesURLAndroid;
        public string seeOtherGamesURLiOS;
        public GameObject goToDisableWhenNoBest;
        public Text bestScoreText;
        public Button startButton;
        public Button leaderboardsButton;
        public Button seeOtherGamesButton;
        public Button debugAdsButton;
        public RectTransform titleRect;
        public float titleRectWithoutBestY;
        public float titleRectWithBestY;
        public Animator windowAnimatorToShowOnStart;
        public Animator button;
        public RectTransform crosspromoPivot;

        /// <summary>
        /// Number of game starts that show the tutorial, counted across runs in PlayerPrefs.
        /// </summary>
        public uint howManyTimesNeedsToShowTutorial = 3;


        void Awake()
        {
            startButton.onClick.AddListener(OnClickStart);
            leaderboardsButton.onClick.AddListener(OnClickLeaderboardsButton);
            seeOtherGamesButton.onClick.AddListener(OnClickSeeOther);
            debugAdsButton.onClick.AddListener(OnClickDebugAds);
            // Stays hidden until FixedUpdate sees developer mode while this state is active.
            debugAdsButton.gameObject.SetActive(false);
        }

        public override void StartState()
        {
            LoadScoreAndSetItsDependencies();

            MonoBehaviourSingleton<RealtimeDelayDelegator>.get.Plan(1f, ShowWindow);

            if (MonoBehaviourSingleton<DuckHunterModel>.get.HasToShowGlobalBanner())
            {
                HeyzapHelper.ShowBannerAndTryAgainIfError();
            }

            Manager.Get<CrosspromoManager>().TryToShowIconAt(crosspromoPivot);
        }

        void ShowWindow()
        {
            windowAnimatorToShowOnStart.SetTrigger("Show");
            // Chained from the delay planned in StartState, so the ad request comes about 1.66
            // seconds after the state starts.
            MonoBehaviourSingleton<RealtimeDelayDelegator>.get.Plan(0.6625f, ShowAd);
        }

        void ShowAd()
        {
            HeyzapHelper.TryToShowAdOnState("title.screen");
        }

        void LoadScoreAndSetItsDependencies()
        {
            int bestScore = PlayerPrefs.GetInt("bestScore", 0);
            if (bestScore != 0)
            {
                bestScoreText.text = bestScore.ToString();
                // Only the y coordinate changes: titleRectWithBestY when there is a best score,
                // titleRectWithoutBestY otherwise.
                titleRect.anchoredPosition = new Vector2(titleRect.anchoredPosition.x, titleRectWithBestY);
                goToDisableWhenNoBest.SetActive(true);
            }
            else
            {
                titleRect.anchoredPosition = new Vector2(titleRect.anchoredPosition.x, titleRectWithoutBestY);
                goToDisableWhenNoBest.SetActive(false);
            }
        }

        public override void UpdateState()
        {
        }

        public override void FinishState()
        {
        }

        void OnClickStart()
        {
            if (active)
            {
                SessionInfo.Clear();
                // The callback runs once Gameplay has started, so player, location and tutorial
                // setup happen on the new state. A tutorial change queued here is applied in the
                // same frame.
                MonoBehaviourSingleton<StateMachine>.get.ChangeStateTo("Gameplay", () =>
                {
                    MonoBehaviourSingleton<PlayerBehaviour>.get.GameRestart();
                    MonoBehaviourSingleton<LocationLoaderBehaviour>.get.LoadLocationAndInitialize(
                        MonoBehaviourSingleton<GlobalConfigurationBehaviour>.get.firstLocationName);
                    if (NeedsToShowTutorialScreen())
                    {
                        MonoBehaviourSingleton<StateMachine>.get.ChangeStateTo("Tutorial");
                    }
                });
                // The cross-promotion instance placed in StartState is disposed as the game
                // starts.
                Manager.Get<CrosspromoManager>().DisposeRunningInstance();
            }
        }

        bool NeedsToShowTutorialScreen()
        {
            int playedBefore = PlayerPrefs.GetInt("sessionsPlayedBeforeTutorial", 0);
            // With the default of 3, the stored counter reads 0, 1 and 2 on the first three
            // starts; each of those returns true and increments it. From the fourth start the
            // counter stays at 3 and the method returns false.
            if (playedBefore < howManyTimesNeedsToShowTutorial)
            {
                PlayerPrefs.SetInt("sessionsPlayedBeforeTutorial", playedBefore + 1);
                return true;
            }
            return false;
        }

        void OnClickLeaderboardsButton()
        {
            if (active)
            {
                RankingsHelper.ShowLeaderboard();
            }
        }

        void OnClickSeeOther()
        {
            if (active)
            {
                Application.OpenURL(seeOtherGamesURLAndroid);
                MonoBehaviourSingleton<DuckHunterStats>.get.SeeOtherGamesClicked();
            }
        }


        void OnClickDebugAds()
        {
            Heyzap.HeyzapAds.ShowMediationTestSuite();
        }

        void FixedUpdate()
        {
            // This only ever shows the button. Once shown, it stays visible, since nothing here
            // hides it again.
            if (active && MonoBehaviourSingleton<DeveloperModeBehaviour>.get.isDeveloper)
            {
                debugAdsButton.gameObject.SetActive(true);
            }
        }
    }
}
