// One short test a job (../shared/JOBS.md), jobs 1-21: the start's scene, its commands and frames.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Audio;
using Gameplay;
using Gameplay.Clays;
using Gameplay.Player;
using GameUI.States;
using Heyzap;
using Locations;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each fact drives the game through the engine's simulated frames and the Host's text commands,
/// then checks state names, UI texts, SessionInfo counters, the console log and the server log.
/// </summary>
public class JobTests : GameTest {
    /// <summary>
    /// The current state's name, which most facts compare against, such as "Title Screen" or "Wave
    /// Change".
    /// </summary>
    static string State => StateMachine.get.currentState.stateName;
    /// <summary>
    /// The first registered state of type T, so a fact can read the fields of a screen that is not
    /// the current one.
    /// </summary>
    static T StateOf<T>() where T : StateBehaviour => StateMachine.get.states.OfType<T>().First();
    static GameplayStateBehaviour Play => StateOf<GameplayStateBehaviour>();
    static WeaponBehaviour Gun => PlayerBehaviour.get.weaponController.currentWeaponBehaviour;
    /// <summary>
    /// Counts icons that are both enabled and not fully transparent, so an icon turned off in
    /// either way counts as unlit; five lit HP icons is a full bar.
    /// </summary>
    static int Lit(Image[] icons) => icons.Count(i => i.enabled && i.color.a > 0);
    /// <summary>
    /// Takes the first location object in the scene; with no location loaded, FindObjectOfType
    /// gives null and reading the name throws.
    /// </summary>
    static string Location => UnityEngine.Object.FindObjectOfType<LocationBehaviour>().locationName;

    /// <summary>
    /// Launches, gives the loading screen a tenth of a second, then presses Start and OK on the
    /// tutorial, leaving the game in Gameplay.
    /// </summary>
    static void ToGameplay() {
        Launch();
        Do("wait 0.1", "click Start", "click OK");
    }

    // Waits for a clay in flight on screen and taps on it.
    static void ShootAClay() {
        // p is assigned inside the predicate, so once Until succeeds it holds the screen point of
        // the clay that passed the check; z above zero keeps the clay in front of the camera, and
        // the x and y bounds keep the tap in a central part of the screen.
        Vector3 p = Vector3.zero;
        Assert.True(Until(() => UnityEngine.Object.FindObjectsOfType<ClayBehaviour>().Any(c => c.enabled &&
            (p = Camera.main.WorldToScreenPoint(c.transform.position)).z > 0 && p.x > 200 && p.x < 1080 && p.y > 200 && p.y < 600)));
        // Invariant formatting writes the coordinates with a dot as decimal separator, so the
        // command text does not depend on the machine's culture.
        Do(FormattableString.Invariant($"tap {p.x} {p.y}"));
    }

    /// <summary>
    /// One temporary path for the whole class; GetTempFileName creates the file, and NewPrefs
    /// deletes it again.
    /// </summary>
    static readonly string prefsFile = Path.GetTempFileName();

    // A prefs file that the launches of one test share, empty at its start.
    static string NewPrefs() {
        // File.Delete does not throw when the file is already gone, so every fact, first or later,
        // starts with no prefs left from an earlier one.
        File.Delete(prefsFile);
        return prefsFile;
    }

    [Fact]
    public void Job01_LaunchWaitsForAnAdOrTheTimeoutThenTitle() {
        string prefs = NewPrefs();
        // A launch with a prefs file, so the session count of this launch carries over to the
        // second one.
        Host.Setup(false, null, prefs);
        Assert.Equal("Loading Screen", State);
        // With the ad network filling, a tenth of a second is enough for the loading screen to
        // give way.
        Do("wait 0.1");
        Assert.Equal("Title Screen", State);
        HeyzapAds.ResetForTests(); // a second launch, with the ad network out of fill
        HeyzapAds.noFill = true;
        Host.Setup(false, null, prefs);
        // The second launch on the same prefs file is session two.
        Assert.Equal(2, PlayerPrefs.GetInt("playerSessionNo"));
        // With no fill the loading screen is still up after 8.9 s and gone by 9.1 s, so the
        // timeout ends inside that window.
        Engine.Run(8.9f);
        Assert.Equal("Loading Screen", State);
        Engine.Run(0.2f);
        Assert.Equal("Title Screen", State);
    }

    [Fact]
    public void Job02_TitleScreenWithAndWithoutABestScore() {
        string prefs = NewPrefs();
        Host.Setup(false, null, prefs);
        Do("wait 0.1");
        var title = StateOf<TitleScreenStateBehaviour>();
        // With no best score saved, the best-score group is hidden and the title sits at 560.
        Assert.False(title.goToDisableWhenNoBest.activeSelf);
        Assert.Equal(560, title.titleRect.anchoredPosition.y);
        // Set before the second launch on the same prefs file, which then finds a best of 12.
        PlayerPrefs.SetInt("bestScore", 12);
        Host.Setup(false, null, prefs);
        Do("wait 0.1");
        title = StateOf<TitleScreenStateBehaviour>();
        Assert.True(title.goToDisableWhenNoBest.activeSelf);
        Assert.Equal("12", title.bestScoreText.text);
        // With a best score shown the title sits 40 higher, at 600.
        Assert.Equal(600, title.titleRect.anchoredPosition.y);
    }

    [Fact]
    public void Job03_StartGivesWaveOneWithFullHpAndAmmoAndTheTutorialThreeTimes() {
        Launch();
        Do("wait 0.1");
        // Four starts from the title: the first three pass through the tutorial, the fourth goes
        // straight to gameplay.
        for (int start = 1; start <= 4; start++) {
            // A stale score set before each start, so reading 0 afterwards shows that Start resets
            // it.
            SessionInfo.totalScore = 9;
            Do("click Start");
            Assert.Equal(start <= 3 ? "Tutorial" : "Gameplay", State);
            Do("click OK", "wait 0.1");
            Assert.Equal("Gameplay", State);
            Assert.Equal("Horn_of_Africa", Location);
            Assert.Equal(0u, SessionInfo.totalScore);
            Assert.Equal("1", Play.waveText.text);
            Assert.Equal(5, Lit(Play.hpUIGameObjects));
            Assert.Equal(7, Lit(Play.ammoUIGameObjects));
            // Pause then Menu returns to the title for the next start.
            Do("click Pause", "click Menu");
        }
    }

    [Fact]
    public void Job04_AWaveThrowsItsSeriesAndEndsInTheWaveChangeScreen() {
        ToGameplay();
        // With no taps, the wave plays through on its own until the wave change screen.
        Assert.True(Until(() => State == "Wave Change"));
        Assert.Equal(1u, SessionInfo.wave);
        Assert.Equal(4u, SessionInfo.claysOnWave); // two series of two
        // No clay is left under any from-behind spawner once the wave has ended.
        Assert.All(SpawnersControllerBehaviour.get.fromBehindSpawners, s => Assert.Equal(0, s.transform.childCount));
    }

    [Fact]
    public void Job05_ATapOnAFlyingClayScoresAndTheTapOverPauseDoesNotShoot() {
        ToGameplay();
        ShootAClay();
        Assert.Equal(1u, SessionInfo.totalScore);
        Assert.Equal("1", Play.pointsText.text);
        // The shot used one of the seven shells.
        Assert.Equal(6u, Gun.currentAmmo);
        // A tap over the pause button neither fires nor pauses: ammo, shots fired and the state
        // all stay as they were.
        Do("tap 1220 660");
        Assert.Equal(6u, Gun.currentAmmo);
        Assert.Equal(1u, SessionInfo.shotsFired);
        Assert.Equal("Gameplay", State);
        GameObject.Find("FakeWall").SetActive(false); // an aim ray that misses the wall still shoots
        ShootAClay();
        Assert.Equal(2u, SessionInfo.totalScore);
    }

    [Fact]
    public void Job06_MissedClaysCostHpAndFiveEndTheGame() {
        ToGameplay();
        Assert.True(Until(() => State == "Wave Change"));
        // Wave one missed all four clays, so one of the five HP icons is left lit; one more miss
        // in wave two ends the game.
        Do("click NextWave");
        Assert.Equal(1, Lit(Play.hpUIGameObjects));
        Assert.True(Until(() => State == "Game Over"));
        Assert.False(PlayerBehaviour.get.isAlive);
    }

    [Fact]
    public void Job07_TheShotgunReloadsBetweenSeries() {
        ToGameplay();
        // Two taps four seconds in each fire a shell, hit or miss, taking ammo from seven to five.
        Do("wait 4", "tap 640 400", "tap 640 400");
        Assert.Equal(5u, Gun.currentAmmo);
        Assert.True(Until(() => WaveControllerBehaviour.get.state == WaveControllerBehaviour.WaveState.RELOADING));
        // A tenth of a second into the reload the gun reports reloading and the popup shows the
        // reload sprite.
        Do("wait 0.1");
        Assert.True(Gun.IsReloading());
        Assert.Equal("Reload", Play.popupImage.sprite.name);
        Assert.True(Until(() => WaveControllerBehaviour.get.state != WaveControllerBehaviour.WaveState.RELOADING));
        // After the reload the magazine and its seven icons are full again.
        Assert.Equal(7u, Gun.currentAmmo);
        Assert.Equal(7, Lit(Play.ammoUIGameObjects));
    }

    [Fact]
    public void Job08_WaveChangeFiguresNextWaveAndMenu() {
        ToGameplay();
        // With a location change every wave, the second wave must open somewhere other than the
        // first location.
        GlobalConfigurationBehaviour.get.locationChangePerWaves = 1;
        ShootAClay();
        // A tap in the corner that hits nothing still counts as a shot: one hit in two shots gives
        // 50%, and one clay of the wave's four gives 1/4.
        Do("tap 100 100");
        Assert.True(Until(() => State == "Wave Change"));
        var change = StateOf<WaveChangeStateBehaviour>();
        Assert.Equal(new[] { "1", "50%", "1/4", "1" },
            new[] { change.waveClearedText.text, change.accuracyText.text, change.waveScoreText.text, change.totalScoreText.text });
        // Menu goes back to the title and clears the total score; a new start then plays wave one
        // again to reach wave two.
        Do("click Menu");
        Assert.Equal("Title Screen", State);
        Assert.Equal(0u, SessionInfo.totalScore);
        Do("click Start", "click OK");
        Assert.True(Until(() => State == "Wave Change"));
        Do("click NextWave", "wait 0.1");
        Assert.Equal("Gameplay", State);
        Assert.NotEqual("Horn_of_Africa", Location);
        Assert.Equal("2", Play.waveText.text);
    }

    [Fact]
    public void Job09_PauseStopsTimeAndResumeKeepsTheRun() {
        ToGameplay();
        // Four and a half seconds in, at least one clay is in flight; First throws if none is.
        Do("wait 4.5");
        ClayBehaviour clay = UnityEngine.Object.FindObjectsOfType<ClayBehaviour>().First(c => c.enabled);
        Do("click Pause");
        // Taken after the pause, so any movement over the next second would be movement while
        // paused.
        Vector3 at = clay.transform.position;
        Do("wait 1");
        Assert.Equal("Pause", State);
        Assert.True(Time.timeScale < 1e-6f);
        // The master pitch stays at 1 while paused.
        Assert.Equal(1, SoundsManagerBehaviour.get.masterPitch);
        Assert.False(Gun.GetComponent<Animator>().enabled);
        Assert.True(Vector3.Distance(at, clay.transform.position) < 0.01f);
        Do("click Resume", "wait 0.1");
        Assert.Equal("Gameplay", State);
        Assert.Equal(1, Time.timeScale);
        // After resume the same clay moves on again.
        Assert.True(Vector3.Distance(at, clay.transform.position) > 0.5f);
        Assert.True(Gun.GetComponent<Animator>().enabled);
        Assert.NotEqual(0u, SessionInfo.claysOnWave);
        // Leaving through the menu clears the wave's clay count.
        Do("click Pause", "click Menu");
        Assert.Equal("Title Screen", State);
        Assert.Equal(0u, SessionInfo.claysOnWave);
    }

    [Fact]
    public void Job10_GameOverSavesAHigherBestOnlySubmitsItAndLogsTheEvent() {
        ToGameplay();
        // One clay hit, then no more taps: the remaining misses use up the HP in wave two until
        // game over.
        ShootAClay();
        Assert.True(Until(() => State == "Wave Change"));
        Do("click NextWave");
        Assert.True(Until(() => State == "Game Over"));
        var over = StateOf<GameOverStateBehaviour>();
        Assert.Equal("1", over.newScoreText.text);
        Assert.Equal("1", over.bestScoreText.text);
        // A score of 1 beats having no best, so it is saved and shown as the best.
        Assert.Equal(1, PlayerPrefs.GetInt("bestScore"));
        Assert.Contains("[social] score 1 -> LEADERBOARD_ID_PLACEHOLDER", Log);
        Assert.Contains("[analytics] event Points/Animals/Killed 1", Log);
        Do("wait 1.1", "click Restart");
        Assert.Equal("Gameplay", State);
        // Five hits end the second run with 0 points.
        for (int i = 0; i < 5; i++) PlayerBehaviour.get.GetHit();
        Do("wait 0.1");
        Assert.Equal("Game Over", State);
        Assert.Equal("0", over.newScoreText.text);
        // The lower score leaves the saved best at 1, yet the score 0 is still submitted to the
        // leaderboard.
        Assert.Equal("1", over.bestScoreText.text);
        Assert.Equal(1, PlayerPrefs.GetInt("bestScore"));
        Assert.Contains("[social] score 0 -> LEADERBOARD_ID_PLACEHOLDER", Log);
    }

    [Fact]
    public void Job11_AdsFollowSettingsAndSessionsAndTheBannerHidesInGameplay() {
        // The server serves this settings file, so the edit changes what the game downloads: the
        // title screen's minimum sessions goes from 0 to 1.
        File.WriteAllText(settingsFile, File.ReadAllText(settingsFile)
            .Replace("ad.title.screen.minsessions=0", "ad.title.screen.minsessions=1"));
        string prefs = NewPrefs();
        Host.Setup(false, null, prefs);
        // On fresh prefs the first launch shows no title-screen ad within two seconds; the second
        // launch on the same prefs does.
        Do("wait 2");
        Assert.DoesNotContain("shown tag=ClayShooting.title.screen", Log);
        Host.Setup(false, null, prefs);
        Do("wait 2");
        Assert.Contains("video shown tag=ClayShooting.title.screen", Log);
        Rect banner;
        Do("click Start");
        Assert.Equal("Tutorial", State);
        // The banner is up during the tutorial and hidden once gameplay starts.
        Assert.True(HZBannerAd.GetCurrentBannerDimensions(out banner));
        Do("click OK");
        Assert.False(HZBannerAd.GetCurrentBannerDimensions(out banner));
    }

    [Fact]
    public void Job12_DownloadedSettingsReplaceTheDefaults() {
        // The downloaded settings hold only the pause probability.
        File.WriteAllText(settingsFile, "ad.pause.probability=0.25\n");
        Launch();
        // Before the first frame the download has not been applied, and pause reads 0.
        Assert.Equal(0, DuckHunterModel.get.AdProbabilityForState("pause"));
        Engine.Frame();
        Assert.Equal(0.25f, DuckHunterModel.get.AdProbabilityForState("pause"));
        // title.screen is absent from the downloaded file and reads 0.
        Assert.Equal(0, DuckHunterModel.get.AdProbabilityForState("title.screen"));
    }

    [Fact]
    public void Job13_StatsEventsReachTheServer() {
        Launch();
        Do("wait 2");
        // Each prefix ends with a space, so an event name matches only in full.
        Assert.True(ServerLogged("stats shooting.clay init "));
        Assert.True(ServerLogged("stats shooting.clay ad_shown "));
        Assert.False(ServerLogged("stats shooting.clay ad_clicked "));
        // Clicking the ad after Start is what first sends ad_clicked.
        Do("click Start", "click ad");
        Assert.True(ServerLogged("stats shooting.clay ad_clicked "));
    }

    [Fact]
    public void Job14_OneScreenViewPerStateChange() {
        Launch();
        Do("wait 0.1", "click Start", "click OK");
        // The text after each "[analytics] " tag, with trailing whitespace such as a carriage
        // return trimmed.
        string[] hits = Regex.Matches(Log, @"\[analytics\] (.*)").Select(m => m.Groups[1].Value.TrimEnd()).ToArray();
        // Gameplay is entered before the tutorial and again after it, and each entry logs one
        // screen view.
        Assert.Equal(new[] { "session start", "screen Loading Screen", "screen Title Screen", "screen Gameplay", "screen Tutorial",
            "screen Gameplay" }, hits);
    }

    [Fact]
    public void Job15_LeaderboardShownFromTheTitle() {
        Launch();
        Do("wait 0.1", "click Leaderboards");
        Assert.Contains("[social] leaderboards", Log);
    }

    [Fact]
    public void Job16_SeeOtherGamesOpensTheUrl() {
        Launch();
        Do("wait 0.1", "click SeeOtherGames");
        // The Android URL field is the one opened here.
        Assert.Contains("[url] " + StateOf<TitleScreenStateBehaviour>().seeOtherGamesURLAndroid, Log);
        Assert.True(ServerLogged("stats shooting.clay see_other_games_clicked "));
    }

    [Fact]
    public void Job17_SoundOffAndOnAndAnUnknownGroupGoesToMaster() {
        Launch();
        // One click on Sound sets the listener volume to 0 and the icon to its off sprite; a
        // second click sets both back.
        Do("wait 0.1", "click Sound");
        Image icon = GameObject.Find("Sound").GetComponent<Image>();
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal("Sound Off", icon.sprite.name);
        Do("click Sound");
        Assert.Equal(1, AudioListener.volume);
        Assert.Equal("Sound On", icon.sprite.name);
        SoundsManagerBehaviour sounds = SoundsManagerBehaviour.get;
        // A mono clip of 4410 samples at 44100 Hz, a tenth of a second, played through a mixer
        // group name that does not exist.
        sounds.PlaySound(new SoundConfig { clip = AudioClip.Create("beep", 4410, 1, 44100, false), mixerGroupName = "Nope" });
        AudioSource source = sounds.GetComponentsInChildren<AudioSource>().Single(s => s.clip.name == "beep");
        // The unknown group falls back to the master mixer group.
        Assert.Same(sounds.masterMixerGroup, source.outputAudioMixerGroup);
    }

    [Fact]
    public void Job18_ATimeScaleMultiplierEasesInHoldsEasesOutAndEnds() {
        ToGameplay();
        // A multiplier of 0.5 with every other field at its default.
        TimeManagerBehaviour.get.AddTimeScaleMultiplier(new TimeManagerBehaviour.TimeScaleMultiplierInfo { multiplier = 0.5f });
        Engine.Run(0.1f);
        // A tenth of a second in, the scale is between 0.7 and 0.8, still easing toward 0.5.
        Assert.InRange(Time.timeScale, 0.7f, 0.8f);
        Engine.Run(0.4f);
        // Half a second in, it holds at 0.5, and the master pitch is 0.65.
        Assert.Equal(0.5f, Time.timeScale, 3);
        Assert.Equal(0.65f, SoundsManagerBehaviour.get.masterPitch, 3);
        Engine.Run(0.4f);
        // At 0.9 s it is easing back out, and by 1.1 s the multiplier has ended, with time scale
        // and pitch both at 1.
        Assert.InRange(Time.timeScale, 0.7f, 0.8f);
        Engine.Run(0.2f);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(1, SoundsManagerBehaviour.get.masterPitch);
        var next = new TimeManagerBehaviour.TimeScaleMultiplierInfo();
        TimeManagerBehaviour.get.AddTimeScaleMultiplier(next);
        Assert.Equal(0, next.currentPriority); // the ended one is gone, so no priority is taken
    }

    [Fact]
    public void Job19_CameraModifiersTurnTheCameraTowardATap() {
        ToGameplay();
        Transform cam = Camera.main.transform;
        // The camera starts looking straight ahead, with forward x near zero.
        Assert.InRange(cam.forward.x, -0.01f, 0.01f);
        // A tap right of center turns the camera right; it takes two taps on the left to turn it
        // past center to the left.
        Do("tap 1100 360");
        Assert.True(cam.forward.x > 0.05f);
        Do("tap 100 360", "tap 100 360");
        Assert.True(cam.forward.x < -0.05f);
    }

    [Fact]
    public void Job20_AnExplosionFollowsForItsCycleAndIsDestroyed() {
        Launch();
        var target = new GameObject("target");
        ParticlesSpawnerBehaviour.get.SpawnParticles("explosion", target.transform);
        // Exactly one particle system exists: the spawned explosion.
        ParticleSystem explosion = UnityEngine.Object.FindObjectsOfType<ParticleSystem>().Single();
        // The target moves after the spawn, and within a tenth of a second the explosion is at its
        // new position.
        target.transform.position = new Vector3(1, 2, 3);
        Do("wait 0.1");
        Assert.Equal(new Vector3(1, 2, 3), explosion.transform.position);
        Do("wait 1");
        // After a further second the explosion object is destroyed, which the engine's == null
        // reports.
        Assert.True(explosion == null);
    }

    [Fact]
    public void Job21_LocationsLoadByNameAndRandomlyAndALocationSceneStartsPlay() {
        ToGameplay();
        // Loading by name gives the Lake location after a tenth of a second.
        LocationLoaderBehaviour.get.LoadLocationAndInitialize("Lake");
        Do("wait 0.1");
        Assert.Equal("Lake", Location);
        string last = "Lake";
        for (int i = 0; i < 10; i++) {
            LocationLoaderBehaviour.get.LoadRandomLocationAndInitialize();
            Do("wait 0.1");
            // last is read as the expected value before the assignment updates it, so each random
            // load must differ from the one before.
            Assert.NotEqual(last, last = Location);
        }
        // A launch that names a location starts in gameplay there with a full gun.
        Launch(location: "Tatra");
        Do("wait 0.1");
        Assert.Equal("Gameplay", State);
        Assert.Equal("Tatra", Location);
        Assert.Equal(7u, Gun.currentAmmo);
    }
}
