// The rules under the jobs that need the start's full scene: states, player, waves, spawners, clays, input, weapon.
using System;
using System.Linq;
using Common.Utils;
using Gameplay;
using Gameplay.Clays;
using Gameplay.Player;
using GameUI.States;
using UnityEngine;
using Xunit;

/// <summary>
/// Pins gameplay rules that need the full scene loaded by Launch: state changes, player positions
/// and hit points, wave looping, spawner choice, clay arming, touch and mouse input, and weapon
/// reloads. Play launches, marks the tutorial as seen, clicks Start and checks that the state
/// reaches Gameplay, while Count tallies how often a line appears in Log. Facts reach scene objects
/// through their static get accessors, set fields directly and advance time with Engine.Frame,
/// Engine.Run or the Do commands. T and Frame queue touches into Engine.touches before each frame
/// runs.
/// </summary>
public class RuleSceneTests : GameTest {
    // Launch, the tutorial already seen three times, and Start: gameplay at wave 1.
    static void Play() {
        Launch();
        PlayerPrefs.SetInt("sessionsPlayedBeforeTutorial", 3);
        Do("wait 0.5", "click Start", "wait 0.2");
        Assert.StartsWith("state: Gameplay", Do("look"));
    }

    int Count(string line) {
        string log = Log;
        int n = 0;
        // Each search restarts one character past the last match, so overlapping matches count
        // too.
        for (int i = log.IndexOf(line); i >= 0; i = log.IndexOf(line, i + 1)) n++;
        return n;
    }

    [Fact]
    public void StateChangesIgnoreUnknownNamesApplyInOrderAndCallBackAfterStart() {
        Launch();
        PlayerPrefs.SetInt("bestScore", 7);
        StateMachine machine = StateMachine.get;
        string seen = null;
        // An undefined name is logged and skipped; the two valid changes are applied in the order
        // asked during the next frame.
        machine.ChangeStateTo("Nowhere");
        machine.ChangeStateTo("Tutorial");
        // The callback reads the state after Pause has started, so the text already holds the best
        // score set above.
        machine.ChangeStateTo("Pause", () => seen = machine.currentState.stateName + " " +
            machine.GetCurrentStateAs<PauseStateBehaviour>().bestScoreText.text);
        Engine.Frame();
        Assert.Contains("State Nowhere isn't defined!", Log);
        Assert.Equal("Pause", machine.currentState.stateName);
        Assert.Equal("Pause 7", seen); // after Pause's StartState loaded the best score
        string log = Log;
        Assert.True(log.IndexOf("[analytics] screen Tutorial") < log.IndexOf("[analytics] screen Pause"));
        Assert.Equal(1, Count("[analytics] screen Tutorial"));
    }

    [Fact]
    public void PlayerMovesOnlyToNewValidPositionsAndDiesOnceAtZeroHp() {
        Play();
        PlayerBehaviour p = PlayerBehaviour.get;
        WeaponBehaviour gun = p.weaponController.currentWeaponBehaviour;
        // Positions 0 and 1 of the scene.
        Vector3 first = new Vector3(0, 1.6f, 0), second = new Vector3(4, 1.6f, 2);
        Assert.Equal(first, p.transform.position);
        // One shot leaves 6 of 7 rounds, which shows whether a move re-equipped the weapon.
        gun.TryToShoot();
        foreach (int pos in new[] { 0, 3, -1 }) p.InitializePosition(pos); // the same one, then out of range
        Assert.Equal(first, p.transform.position);
        Assert.Equal(6u, gun.currentAmmo); // no move, so no re-equip
        // A real move re-equips, which refills to 7.
        p.InitializePosition(1);
        Assert.Equal(second, p.transform.position);
        Assert.Equal(7u, gun.currentAmmo);
        p.InitializePosition(0);
        Assert.Equal(first, p.transform.position);
        // SetCurrentPosition resets out-of-range values such as 3 and -1 to 0 instead of ignoring
        // them, while 2 is kept.
        p.SetCurrentPosition(3);
        Assert.Equal(0, p.GetCurrentPosition());
        p.SetCurrentPosition(2);
        Assert.Equal(2, p.GetCurrentPosition());
        p.SetCurrentPosition(-1);
        Assert.Equal(0, p.GetCurrentPosition());

        // Four hits leave 1 HP, so the player starts with 5.
        for (int i = 0; i < 4; i++) p.GetHit();
        Assert.True(p.isAlive);
        Assert.Contains("HP: 1", Do("look"));
        // The first of these three hits kills; the extra hits on a dead player do not lead to a
        // second Game Over.
        for (int i = 0; i < 3; i++) p.GetHit();
        Assert.False(p.isAlive);
        Engine.Run(0.1f);
        Assert.Equal("Game Over", StateMachine.get.currentState.stateName);
        Assert.Equal(1, Count("[analytics] screen Game Over"));
    }

    [Fact]
    public void WavesAfterTheIntroLoopWithGrowingOffsets() {
        Play();
        WaveControllerBehaviour waves = WaveControllerBehaviour.get;
        // One intro wave and a loop of two (the scene's loop size); each source's time scale names it.
        waves.waveInfo = waves.waveInfo.Take(3).ToArray();
        waves.introWavesNumber = 1;
        for (int i = 0; i < 3; i++) waves.waveInfo[i].timeScale = i + 1;
        // Each completed loop adds 0.1 to the scale: the second source's 3 becomes 3.1 after one
        // loop.
        waves.timeScaleOffset = 0.1f;
        // wave indices 1..5: sources 1, 2, 1, 2, 1 after 0, 0, 1, 1, 2 loops
        foreach (float expected in new[] { 2, 3, 2.1f, 3.1f, 2.2f }) {
            // Forcing WAVE_END lets the NextWave button start the next wave.
            waves.state = WaveControllerBehaviour.WaveState.WAVE_END;
            Engine.Run(0.1f);
            Assert.Null(Do("click NextWave"));
            Engine.Run(0.1f);
            Assert.Equal(WaveControllerBehaviour.WaveState.WAVE_START, waves.state);
            Assert.Equal(expected, TimeScaleHelper.value, 4);
        }
        SpawnersControllerBehaviour s = SpawnersControllerBehaviour.get;
        // Until waits up to 10 s for the first series.
        Assert.True(Until(() => s.isSpawning, 10)); // the first series starts
        Assert.Equal(880, s.forceMin, 2); // 800 * (1 + 5% * 2 loops)
        Assert.Equal(0.5f, s.delayMin, 4); // 0.6 - 0.05 * 2 loops
        Assert.Equal(2, waves.seriesSize);
    }

    [Fact]
    public void SpawnerPoolFollowsTheSignOfTheThrowerType() {
        Launch();
        SpawnersControllerBehaviour s = SpawnersControllerBehaviour.get;
        // Fixed mass and zero delays let both clays of a two-clay series leave within 0.2 s.
        WaveControllerBehaviour.get.seriesSize = 2;
        s.massMin = s.massMax = 1;
        s.delayMin = s.delayMax = 0;
        int Flying(ClaysSpawnerBehaviour[] pool) => pool.Sum(p => p.GetComponentsInChildren<ClayBehaviour>().Length);
        // A throwerType of 0 uses the side spawners, and a negative value, even -0.01, uses the
        // ones behind.
        foreach (var c in new[] { (0f, true), (-0.01f, false) }) {
            // FullRestart clears the previous case's clays before the next start.
            s.FullRestart();
            s.throwerType = c.Item1;
            s.StartSpawning();
            Engine.Run(0.2f);
            Assert.Equal(c.Item2 ? 2 : 0, Flying(s.fromSidesSpawners));
            Assert.Equal(c.Item2 ? 0 : 2, Flying(s.fromBehindSpawners));
        }
    }

    [Fact]
    public void ClaysArmOverGroundAndAreJudgedWhenLeavingOrLanding() {
        Launch();
        // The ground spans x -10..10, so clays at x 50 and -50 are outside it.
        var ground = new GameObject("Ground").AddComponent<BoxCollider>();
        ground.center = new Vector3(0, -0.5f, 0);
        ground.size = new Vector3(20, 1, 20);
        GameObject prefab = SpawnersControllerBehaviour.get.fromSidesSpawners[0].nextClayPrefab;
        ClayBehaviour Clay(float x, float y) {
            GameObject go = UnityEngine.Object.Instantiate(prefab);
            go.transform.position = new Vector3(x, y, 0);
            var clay = go.GetComponent<ClayBehaviour>();
            // Initialize starts the clay in flight, not yet armed.
            clay.Initialize();
            return clay;
        }
        bool Shoot(ClayBehaviour clay) {
            var ray = new Ray(clay.transform.position - new Vector3(0, 0, 10), Vector3.forward);
            Assert.True(Physics.Raycast(ray, out RaycastHit hit, 100, LayerMask.GetMask("Animal")));
            return clay.GotShot(hit);
        }
        ClayBehaviour outside = Clay(50, 10), landing = Clay(0, 20), target = Clay(-50, 10);
        Engine.Run(0.25f);
        Assert.True(outside.enabled && outside.gameObject.activeSelf); // never over ground: not judged
        Assert.True(landing.enabled); // falling smoothly over ground
        Assert.False(Shoot(target)); // not armed yet

        landing.GetComponent<Rigidbody>().velocity = Vector3.zero; // a sudden stop
        // Moving the other two over the ground arms them within the next 0.05 s.
        outside.transform.position = new Vector3(5, 10, 0);
        target.transform.position = new Vector3(-5, 10, 0);
        Engine.Run(0.05f);
        Assert.False(landing.enabled || landing.hitBox.enabled);
        Assert.True(landing.gameObject.activeSelf); // landed clays stay in sight
        Assert.True(outside.enabled);
        Assert.True(Shoot(target));
        Assert.False(target.gameObject.activeSelf);

        outside.transform.position = new Vector3(50, 10, 0); // armed, then out of the area
        Engine.Run(0.05f);
        Assert.False(outside.enabled || outside.gameObject.activeSelf);
    }

    static Touch T(int id, TouchPhase phase, float x) {
        // The position uses x for both coordinates, so one number gives each touch's place.
        return new Touch { fingerId = id, phase = phase, position = new Vector2(x, x) };
    }

    static void Frame(params Touch[] touches) {
        // Touches are queued for exactly one frame.
        Engine.touches.AddRange(touches);
        Engine.Frame();
    }

    [Fact]
    public void ANewTouchTakesOverAndOnlyTheTrackedOneEndsTheHold() {
        Launch(); // the player reads the input every frame
        GameInput input = GameInput.get;
        Frame(T(0, TouchPhase.Began, 100));
        Assert.True(input.started && input.holding);
        Assert.Equal(new Vector2(100, 100), input.position);
        // A new touch takes over even while the first one still moves, and started reports that a
        // new hold began.
        Frame(T(1, TouchPhase.Began, 300), T(0, TouchPhase.Moved, 150));
        Assert.True(input.started);
        Assert.Equal(new Vector2(300, 300), input.position);
        // Ending the untracked touch 0 does not end the hold; started is only true on the frame a
        // hold begins.
        Frame(T(0, TouchPhase.Ended, 150), T(1, TouchPhase.Moved, 310));
        Assert.False(input.started);
        Assert.True(input.holding);
        Assert.Equal(new Vector2(310, 310), input.position);
        Frame(T(1, TouchPhase.Ended, 310));
        Assert.False(input.holding);
        Frame(T(2, TouchPhase.Began, 50));
        // Canceled ends a hold the same way Ended does.
        Frame(T(2, TouchPhase.Canceled, 50));
        Assert.False(input.holding);

        Engine.mousePosition = new Vector3(600, 600, 0);
        Engine.mouseHeld = true;
        // A held mouse with no touch starts a hold at the mouse position.
        Frame();
        Assert.True(input.started && input.holding);
        Frame(T(3, TouchPhase.Began, 200)); // the touch takes over from the held mouse
        Assert.Equal(new Vector2(200, 200), input.position);
        Engine.mouseHeld = false;
        // After the mouse is released the touch keeps the hold, and a stationary touch still
        // updates the position.
        Frame(T(3, TouchPhase.Stationary, 210));
        Assert.True(input.holding);
        Assert.Equal(new Vector2(210, 210), input.position);
    }

    [Fact]
    public void WeaponReloadAnswersAndUnknownWeaponNames() {
        Play();
        WeaponLoaderBehaviour loader = PlayerBehaviour.get.weaponController;
        WeaponBehaviour gun = loader.currentWeaponBehaviour;
        // Reload answers false with a full magazine, true when it starts a reload and true again
        // while that reload runs.
        Assert.False(loader.Reload()); // full
        Assert.False(gun.IsReloading());
        gun.TryToShoot();
        Assert.True(loader.Reload()); // starts
        Assert.True(gun.IsReloading());
        Assert.True(loader.Reload()); // still running
        // 1.5 s is enough for the reload to refill to 7, after which Reload is back to false.
        Engine.Run(1.5f);
        Assert.Equal(7u, gun.currentAmmo);
        Assert.False(loader.Reload());

        // An unknown name is not remembered: once a prefab has that name, it loads.
        // SetWeaponWithName goes on with the null that GetWeapon answers for an unknown name.
        Assert.Throws<NullReferenceException>(() => loader.SetWeaponWithName("Rifle"));
        Assert.Contains("Could not load weapon prefab with name: Rifle", Log);
        // Renaming the first prefab's weapon makes the same name resolve on the next call, which
        // loads a new weapon instance.
        loader.weaponPrefabs[0].GetComponent<WeaponBehaviour>().weaponName = "Rifle";
        loader.SetWeaponWithName("Rifle");
        Assert.Equal("Rifle", loader.currentWeaponBehaviour.weaponName);
        Assert.NotSame(gun, loader.currentWeaponBehaviour);
    }
}
