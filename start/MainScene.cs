// The main scene, built in code as the editor's scene file would hold it: the real scripts of src/ with plain values
// and placeholder art (blank sprites, silent clips of a fixed length, no meshes).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Audio;
using Common;
using Gameplay;
using Gameplay.Audio;
using Gameplay.Clays;
using Gameplay.Player;
using GameUI;
using GameUI.States;
using Locations;
using Cond = UnityEngine.AnimatorCondition;
using Mode = UnityEngine.AnimatorConditionMode;

public static class MainScene {
    /// <summary>
    /// SetLayers names these from layer 8 upward, so "Animal" is 8 and "Simple Ignore Projectiles"
    /// is 16. The NameToLayer calls below depend on that having run first.
    /// </summary>
    public static readonly string[] layers = { "Animal", "FakeWall", "Hide In Game", "Ignore AI Visibility", "Player On Top",
        "Player On Top Ammo", "Ignore Gravity And Projectiles", "Weapon Upgrade", "Simple Ignore Projectiles" };
    /// <summary>
    /// Each name becomes a location object registered under "Locations/NAME/prefab", for example
    /// "Locations/Lake/prefab".
    /// </summary>
    public static readonly string[] locations = { "North_America", "Horn_of_Africa", "Harzu", "Lake", "Tatra" };

    public static void SetLayers() {
        for (int i = 0; i < layers.Length; i++) Engine.SetLayer(8 + i, layers[i]);
    }

    // startingState: "Loading Screen" for a launch, "Gameplay" when a location scene loads this one.
    public static void Build(bool developer, string startingState) {
        // The prefabs are made first because the spawners, the particle spawner and the weapon
        // loader below refer to them.
        GameObject clay = ClayPrefab(), shotgun = ShotgunPrefab(), explosion = Go("explosion");
        explosion.AddComponent<ParticleSystem>().duration = 1;
        Engine.MakePrefab(explosion);
        foreach (string name in locations) {
            GameObject location = Location(name);
            Engine.RegisterResource("Locations/" + name + "/prefab", location);
        }

        GameObject game = Go("Game");
        game.AddComponent<GlobalConfigurationBehaviour>();
        game.AddComponent<GlobalGameControllerBehaviour>();
        game.AddComponent<TimeManagerBehaviour>();
        game.AddComponent<RealtimeDelayDelegator>();
        // The developer flag passed into Build ends up on the scene's DeveloperModeBehaviour.
        game.AddComponent<DeveloperModeBehaviour>().isDeveloper = developer;
        game.AddComponent<LocationLoaderBehaviour>();
        game.AddComponent<ParticlesSpawnerBehaviour>().particlesPrefabs.Add(explosion);

        var sounds = Go("Sounds").AddComponent<SoundsManagerBehaviour>();
        sounds.mixer = new AudioMixer { name = "Mixer" };
        sounds.mixer.SetFloat("masterPitch", 1);
        // The group names match the mixerGroupName values used by the SoundConfigs in this file:
        // Weapons, Clays, Ducks and UI. Master at index 0 also serves as the master group.
        sounds.mixerGroups = new AudioMixerGroup[5];
        string[] groups = { "Master", "Weapons", "Clays", "Ducks", "UI" };
        for (int i = 0; i < groups.Length; i++) sounds.mixerGroups[i] = new AudioMixerGroup { name = groups[i] };
        sounds.masterMixerGroup = sounds.mixerGroups[0];

        // With the 40 x 8 x 20 box centred on this object, duck sounds can come from x -20..20, y
        // 2..10 and z 25..45 in world space.
        GameObject duckArea = Go("Ducks Area", null, 0, 6, 35);
        duckArea.layer = 2; // Ignore Raycast: heard, not hit
        var ducks = Go("Ducks").AddComponent<DucksSoundsEmitterBehaviour>();
        ducks.soundConfig = Sound("duck", "Ducks");
        ducks.randomPositionFromBox = Box(duckArea, Vector3.zero, new Vector3(40, 8, 20));

        var spawners = Go("Spawners").AddComponent<SpawnersControllerBehaviour>();
        // The side spawners sit 12 to either side and 28 ahead of the controller, and Right is
        // turned 180 degrees about y to face back across the field.
        spawners.fromSidesSpawners = new[] {
            Spawner(spawners, "Left", -12, 28, Quaternion.Euler(0, 0, 60), clay),
            Spawner(spawners, "Right", 12, 28, Quaternion.Euler(0, 180, 60), clay) };
        // The rear spawners sit just behind the controller at z -1, both yawed -90 degrees and
        // tilted 45.
        spawners.fromBehindSpawners = new[] {
            Spawner(spawners, "Rear Left", -3, -1, Quaternion.Euler(0, -90, 45), clay),
            Spawner(spawners, "Rear Right", 3, -1, Quaternion.Euler(0, -90, 45), clay) };

        var waves = Go("Waves").AddComponent<WaveControllerBehaviour>();
        // Wave(3, 3, 4, 0), for example, gives three series whose size curve runs from 3.5 at
        // series 0 to 4.5 at series 2. Only the third wave uses thrower -1.
        waves.waveInfo = new[] { Wave(2, 2, 2, 0), Wave(2, 2, 3, 0), Wave(3, 3, 3, -1), Wave(3, 3, 4, 0) };
        waves.introWavesNumber = 2;
        waves.forceOffset = 5;
        waves.delayOffset = -0.05f;

        Player(shotgun);
        Canvas(startingState);
    }

    /// <summary>
    /// SetParent with worldPositionStays false keeps the coordinates relative to the parent;
    /// without a parent they are world coordinates.
    /// </summary>
    static GameObject Go(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0) {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static BoxCollider Box(GameObject go, Vector3 center, Vector3 size) {
        var box = go.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        return box;
    }

    static AudioClip Clip(string name) {
        // 22050 mono samples at 44100 Hz make every clip half a second long.
        return AudioClip.Create(name, 22050, 1, 44100, false);
    }

    static SoundConfig Sound(string clip, string group) {
        // A null clip name gives a config with no clip; every config made here randomizes pitch by
        // 0.1.
        return new SoundConfig { clip = clip == null ? null : Clip(clip), mixerGroupName = group, randomizePitch = 0.1f };
    }

    static AnimationCurve Flat(float from, float to) {
        // Every call in this file passes equal ends, so each curve is constant over its 0..4 span.
        return AnimationCurve.Linear(0, from, 4, to);
    }

    // A side or rear spawner under the controller, which the location places at its third position.
    static ClaysSpawnerBehaviour Spawner(SpawnersControllerBehaviour parent, string name, float x, float z, Quaternion rotation,
                                         GameObject clay) {
        // Placed half a unit above the controller, in its local space.
        GameObject go = Go(name, parent.gameObject, x, 0.5f, z);
        go.transform.localRotation = rotation;
        var spawner = go.AddComponent<ClaysSpawnerBehaviour>();
        spawner.nextClayPrefab = clay;
        return spawner;
    }

    // Forces of ~850 on a mass of ~1 launch a clay at ~17 m/s, 52..68 degrees up: about 3 s over the field.
    static WaveInfo Wave(int series, float firstSize, float lastSize, float thrower) {
        // The size curve has one key per end of the series range. Wave(2, 2, 3, 0), for example,
        // gives 2.5 at series 0 and 3.5 at series 1.
        return new WaveInfo {
            seriesInWave = series, timeScale = 1, xRotationAngle = 0, maxYRotationAngle = 8, sideMaxYRotationAngle = 8,
            seriesSizeCurve = AnimationCurve.Linear(0, firstSize + 0.5f, series - 1, lastSize + 0.5f),
            throwerTypeCurve = Flat(thrower, thrower), forceMinCurve = Flat(800, 800), forceMaxCurve = Flat(900, 900),
            massMinCurve = Flat(0.95f, 0.95f), massMaxCurve = Flat(1.05f, 1.05f),
            delayMinCurve = Flat(0.6f, 0.6f), delayMaxCurve = Flat(1, 1)
        };
    }

    static GameObject ClayPrefab() {
        GameObject go = Go("Clay");
        go.AddComponent<Rigidbody>();
        go.AddComponent<Animator>();
        var clay = go.AddComponent<ClayBehaviour>();
        // The physical collider is a thin 0.3 x 0.1 x 0.3 slab, while the hit box on the child is
        // a 1.5 cube, five times wider.
        clay.physicalCollider = Box(go, Vector3.zero, new Vector3(0.3f, 0.1f, 0.3f));
        GameObject hit = Go("HitBox", go);
        // Returns the layer that SetLayers named "Animal", so SetLayers must have run before
        // Build.
        hit.layer = LayerMask.NameToLayer("Animal");
        clay.hitBox = Box(hit, Vector3.zero, new Vector3(1.5f, 1.5f, 1.5f));
        clay.dieSoundConfig = Sound("clay break", "Clays");
        Engine.MakePrefab(go);
        return go;
    }

    // Each entry into reload_k adds a shell; Reload (shells missing) says how many entries, -1 ends the reload.
    static GameObject ShotgunPrefab() {
        var c = new AnimatorController();
        // With Reload 3, the controller goes idle to reload_1 (3 > 0), then reload_2 (3 > 1), then
        // reload_3 (3 > 2). reload_3 leaves for end_reload because 3 < 4, and end_reload waits
        // there until Reload drops below 0.
        AnimatorState idle = c.AddState("idle"), end = c.AddState("end_reload", 0.3f), previous = idle;
        c.AddTransition(end, idle, false, new Cond(Mode.Less, "Reload", 0));
        // Seven reload states, one for each of the seven shell icons in the gameplay UI.
        for (int k = 1; k <= 7; k++) {
            AnimatorState reload = c.AddState("reload_" + k, 0.5f);
            reload.behaviours.Add(new WeaponReloadAnimationStateBehaviour());
            c.AddTransition(previous, reload, k > 1, new Cond(Mode.Greater, "Reload", k - 1));
            // Every reload state also has a way out to end_reload, taken once Reload is no larger
            // than that state's number.
            c.AddTransition(reload, end, true, new Cond(Mode.Less, "Reload", k + 1));
            previous = reload;
        }
        GameObject go = Go("Shotgun");
        var weapon = go.AddComponent<WeaponBehaviour>();
        weapon.shootAudioClip = Clip("shotgun shot");
        go.AddComponent<Animator>().runtimeAnimatorController = c;
        go.AddComponent<PausableAnimatorBehaviour>();
        // The muzzle flash sits 0.8 ahead of the shotgun's origin, with a 0.2 s particle duration.
        Go("Muzzle Flash", go, 0, 0, 0.8f).AddComponent<ParticleSystem>().duration = 0.2f;
        Engine.MakePrefab(go);
        return go;
    }

    static void Player(GameObject shotgun) {
        // Eye height 1.6 matches Position 1 of every location, and the camera sits at the player's
        // origin.
        GameObject go = Go("Player", null, 0, 1.6f, 0), cam = Go("Main Camera", go);
        // The MainCamera tag is what makes Camera.main return this camera, and SoundConfig and
        // Host.Look both use Camera.main.
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<AudioListener>();
        cam.AddComponent<Animator>();
        var mods = cam.AddComponent<CameraModifiersBehaviour>();
        // The slow sway has a small power, so a clay's screen point stays where `look` says it is.
        mods.tapRotateModifier = new LerpCameraModifier { alwaysEnabled = true, power = 0.15f, duration = 0.05f };
        mods.tapScreenShakeModifier = new ShakeCameraModifier { power = 0.3f, duration = 0.15f, shakeFactor = 0.03f };
        mods.holdScreenShakeModifier = new ShakeCameraModifier { power = 0.1f, duration = 0.1f, shakeFactor = 0.02f };
        mods.randomRotationModifier = new LerpCameraModifier { alwaysEnabled = true, power = 0.01f, duration = 3 };
        mods.deathConstRotateModifier = new ConstRotationCameraModifier { power = 0.5f, angle = 10 };
        mods.deathShakeModifier = new ShakeCameraModifier { power = 0.5f, duration = 1, shakeFactor = 0.2f };

        var shoot = new AnimatorController();
        AnimatorState idle = shoot.AddState("idle"), fire = shoot.AddState("shoot", 0.3f);
        // Unity calls an animation event's function by name on the animated GameObject, so this
        // reaches the Play method of the components on Weapon.
        fire.events.Add(new AnimationEvent { functionName = "Play" });
        // Mode.If fires when the Simple Shoot parameter is set; the shoot state then returns to
        // idle by the unconditioned transition.
        shoot.AddTransition(idle, fire, false, new Cond(Mode.If, "Simple Shoot"));
        shoot.AddTransition(fire, idle, true);
        // Held right of, below and ahead of the camera, and carried with it as the camera's child.
        GameObject weapon = Go("Weapon", cam, 0.3f, -0.3f, 0.5f);
        weapon.AddComponent<Animator>().runtimeAnimatorController = shoot;
        weapon.AddComponent<PlaySoundFromAnimationBehaviour>().soundConfig = Sound(null, "Weapons");
        weapon.AddComponent<WeaponAnimator>();
        var loader = weapon.AddComponent<WeaponLoaderBehaviour>();
        loader.weaponPrefabs.Add(shotgun);

        var player = go.AddComponent<PlayerBehaviour>();
        player.cameraModifiers = mods;
        player.weaponController = loader;
    }

    // A location: player positions (the third places the spawners), the ground under the field, and the
    // invisible wall behind it that the aim ray hits.
    public static GameObject Location(string name) {
        GameObject go = Go("Location " + name);
        var location = go.AddComponent<LocationBehaviour>();
        location.locationName = name;
        // Position 1 and Position 2 are player spots at eye height; the third, named Clays, sits
        // at the location's origin.
        location.playerPositionTransforms = new[] {
            Go("Position 1", go, 0, 1.6f, 0).transform, Go("Position 2", go, 4, 1.6f, 2).transform, Go("Clays", go).transform };
        // The ground box's top face is at y 0, spanning x -30..30 and z -5..65.
        Box(Go("Ground", go), new Vector3(0, -0.5f, 30), new Vector3(60, 1, 70));
        GameObject wall = Go("FakeWall", go);
        wall.layer = LayerMask.NameToLayer("FakeWall");
        // A 2000 x 2000 wall 150 ahead, wide enough that any forward aim ray from the player meets
        // it.
        Box(wall, new Vector3(0, 0, 150), new Vector3(2000, 2000, 1));
        return go;
    }

    // UI in screen pixels: (x, y) is the centre of a w x h rect, relative to the parent.
    static GameObject Ui(string name, GameObject parent, float x = 0, float y = 0, float w = 100, float h = 40) {
        GameObject go = Go(name, parent);
        var rect = go.AddComponent<RectTransform>();
        rect.anchoredPosition = new Vector2(x, y);
        rect.sizeDelta = new Vector2(w, h);
        return go;
    }

    static Text Label(string name, GameObject parent, float x, float y, string text = "") {
        // Labels are 300 wide and, by Ui's default, 40 high.
        var t = Ui(name, parent, x, y, 300).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Button Btn(string name, GameObject parent, float x, float y) {
        // The Image gives each button the sprite that Host.Look reports next to its name.
        GameObject go = Ui(name, parent, x, y, 200, 60);
        go.AddComponent<Image>();
        return go.AddComponent<Button>();
    }

    static Animator Window(GameObject state) {
        // Every window is 600 x 500 at (640, 360) inside its state.
        return Ui("Window", state, 640, 360, 600, 500).AddComponent<Animator>();
    }

    static Sprite Art(string name) {
        // A sprite carrying only a name; the names are what Look prints for buttons and the popup.
        return new Sprite { name = name };
    }

    /// <summary>
    /// The name given here is the one that startingStateName is set to and that Look reports, so
    /// startingState must be one of these names.
    /// </summary>
    static T State<T>(GameObject canvas, string name, List<StateBehaviour> states) where T : StateBehaviour {
        var state = Ui(name, canvas, 0, 0, 1280, 720).AddComponent<T>();
        state.stateName = name;
        states.Add(state);
        return state;
    }

    static void Canvas(string startingState) {
        GameObject canvas = Ui("Canvas", null, 0, 0, 1280, 720);
        var mainCanvas = canvas.AddComponent<Canvas>();
        var machine = canvas.AddComponent<StateMachine>();
        machine.googleAnalitycs = canvas.AddComponent<GoogleAnalyticsV3>();
        machine.startingStateName = startingState;
        var states = machine.states;

        var loading = State<LoadingScreenStateBehaviour>(canvas, "Loading Screen", states);
        // The loading screen's only UI is this debug text.
        loading.debugText = Label("AdsDebug", loading.gameObject, 640, 200);

        var title = State<TitleScreenStateBehaviour>(canvas, "Title Screen", states);
        GameObject t = title.gameObject;
        title.seeOtherGamesURLAndroid = "https://play.example.com/store/apps/developer?id=example";
        title.seeOtherGamesURLiOS = "https://apps.example.com/developer/example";
        title.titleRect = Ui("Title", t, 640, 560, 600, 120).GetComponent<RectTransform>();
        // The title rect moves between y 560 and y 600 depending on whether a best score is shown.
        title.titleRectWithoutBestY = 560;
        title.titleRectWithBestY = 600;
        // A row holding the best-score text; it can be switched off as a whole.
        title.goToDisableWhenNoBest = Ui("BestScoreRow", t, 640, 480, 400, 50);
        title.bestScoreText = Label("BestScore", title.goToDisableWhenNoBest, 0, 0);
        title.windowAnimatorToShowOnStart = Window(t);
        title.startButton = Btn("Start", t, 640, 360);
        title.leaderboardsButton = Btn("Leaderboards", t, 640, 280);
        title.seeOtherGamesButton = Btn("SeeOtherGames", t, 640, 200);
        title.debugAdsButton = Btn("DebugAds", t, 100, 660);
        title.crosspromoPivot = Ui("Crosspromo", t, 1180, 120).GetComponent<RectTransform>();
        // The title state has no field for this button; it stays in a local and is wired to the
        // sound controller at the end.
        Button sound = Btn("Sound", t, 1200, 660);

        var gameplay = State<GameplayStateBehaviour>(canvas, "Gameplay", states);
        GameObject g = gameplay.gameObject;
        gameplay.ammoOnSprite = Art("Shell");
        gameplay.hpOnSprite = Art("Heart");
        // Bottom is a full-width strip of zero height that holds the ammo row.
        GameObject bottom = Ui("Bottom", g, 0, 0, 1280, 0), ammo = Ui("Ammo", bottom, 1000, 60, 280, 40);
        GameObject hp = Ui("HP", g, 160, 660, 240, 40);
        gameplay.ammoUIGameObjects = new Image[7];
        // Shells sit at x -120, -80 ... 120 inside Ammo, each 30 wide, leaving 10 pixel gaps.
        for (int i = 0; i < 7; i++)
            (gameplay.ammoUIGameObjects[i] = Ui("Shell " + (i + 1), ammo, i * 40 - 120, 0, 30).AddComponent<Image>()).sprite = gameplay.ammoOnSprite;
        gameplay.hpUIGameObjects = new Image[5];
        // Hearts sit at x -96, -48 ... 96 inside HP, each 40 wide, leaving 8 pixel gaps.
        for (int i = 0; i < 5; i++)
            (gameplay.hpUIGameObjects[i] = Ui("Heart " + (i + 1), hp, i * 48 - 96, 0, 40).AddComponent<Image>()).sprite = gameplay.hpOnSprite;
        gameplay.pointsText = Label("Points", g, 640, 660, "0");
        gameplay.pointsTextAnimator = gameplay.pointsText.gameObject.AddComponent<Animator>();
        gameplay.waveText = Label("Wave", g, 640, 610, "1");
        gameplay.waveTextAnimator = gameplay.waveText.gameObject.AddComponent<Animator>();
        gameplay.pauseButton = Btn("Pause", g, 1220, 660);
        // Enlarged to 100 x 100, and the same rect is listed in rectsBlockingShooting on the next
        // line.
        gameplay.pauseButton.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
        gameplay.rectsBlockingShooting = new[] { gameplay.pauseButton.GetComponent<RectTransform>() };
        gameplay.transformsToMoveUpWhenBanner = new[] { bottom.GetComponent<RectTransform>() }; // moved whole: x too
        gameplay.mainCanvas = mainCanvas;
        gameplay.popupInfos.Add(
            new GameplayStateBehaviour.ContextualPopupInfo { popupName = "Reload", sprite = Art("Reload"), duration = 1.5f });
        gameplay.popupImage = Ui("Popup", g, 640, 360, 300, 100).AddComponent<Image>();
        var popup = new AnimatorController();
        AnimatorState hidden = popup.AddState("Hidden"), shown = popup.AddState("Shown");
        // A null source state makes both transitions reachable from any state, on the Show and
        // Hide conditions.
        popup.AddTransition(null, shown, false, new Cond(Mode.If, "Show"));
        popup.AddTransition(null, hidden, false, new Cond(Mode.If, "Hide"));
        (gameplay.popupAnimator = gameplay.popupImage.gameObject.AddComponent<Animator>()).runtimeAnimatorController = popup;
        gameplay.crosspromoPivot = Ui("Crosspromo", g, 1180, 560).GetComponent<RectTransform>();

        var tutorial = State<TutorialStateBehaviour>(canvas, "Tutorial", states);
        tutorial.windowAnimatorToShowOnStart = Window(tutorial.gameObject);
        // The hint and the OK button are children of the tutorial window, positioned relative to
        // it.
        Label("Hint", tutorial.windowAnimatorToShowOnStart.gameObject, 0, 100, "Tap a clay to shoot it");
        tutorial.okButton = Btn("OK", tutorial.windowAnimatorToShowOnStart.gameObject, 0, -150);

        var pause = State<PauseStateBehaviour>(canvas, "Pause", states);
        GameObject p = (pause.windowAnimatorToShowOnStart = Window(pause.gameObject)).gameObject;
        pause.goToDisableWhenNoBest = Ui("BestScoreRow", p, 0, 150, 400, 50);
        pause.bestScoreText = Label("BestScore", pause.goToDisableWhenNoBest, 0, 0);
        pause.returnToGameButton = Btn("Resume", p, 0, 0);
        // Resume and Menu stack at y 0 and -100 under the best-score row at 150.
        pause.returnToMenuButton = Btn("Menu", p, 0, -100);

        var change = State<WaveChangeStateBehaviour>(canvas, "Wave Change", states);
        GameObject w = (change.windowAnimatorToShowOnStart = Window(change.gameObject)).gameObject;
        // The four result texts stack downward in steps of 60, from y 180 to 0.
        change.waveClearedText = Label("WaveCleared", w, 0, 180);
        change.accuracyText = Label("Accuracy", w, 0, 120);
        change.waveScoreText = Label("Kills", w, 0, 60);
        change.totalScoreText = Label("TotalScore", w, 0, 0);
        change.startNextWaveButton = Btn("NextWave", w, 0, -100);
        change.backToMenuButton = Btn("Menu", w, 0, -180);

        var over = State<GameOverStateBehaviour>(canvas, "Game Over", states);
        over.windowAnimatorToShowOnStart = Window(over.gameObject);
        // Both fields point at the same window object.
        GameObject o = over.windowGameObject = over.windowAnimatorToShowOnStart.gameObject;
        over.newScoreText = Label("Score", o, 0, 150);
        over.bestScoreText = Label("BestScore", o, 0, 90);
        over.restartButton = Btn("Restart", o, 0, 0);
        over.quitToMenuButton = Btn("Menu", o, 0, -80);
        over.leaderboardsButton = Btn("Leaderboards", o, 0, -160);
        // The game-over splash plays through the UI mixer group.
        over.splashSoundConfig = Sound("game over", "UI");

        // Created after every state, so as a later sibling it draws over them; alpha 0 starts it
        // fully transparent.
        var black = Ui("Black", canvas, 640, 360, 1280, 720).AddComponent<Image>();
        black.color = new Color(0, 0, 0, 0);
        canvas.AddComponent<BlackBackgroundControllerBehaviour>().blackImage = black;
        var vignette = Ui("Vignette", canvas, 640, 360, 1280, 720).AddComponent<Image>();
        // The vignette starts at alpha 0.6, so unlike the black image it is visible from the
        // start.
        vignette.color = new Color(0, 0, 0, 0.6f);
        canvas.AddComponent<VignettingControllerBehaviour>().vignetteImages = new[] { vignette };
        var onOff = canvas.AddComponent<SoundOnOffControllerBehaviour>();
        // The Sound button from the title screen is the one this controller toggles, switching its
        // Image between the two sprites below.
        onOff.soundOnOffButton = sound;
        onOff.soundOnOffImage = sound.GetComponent<Image>();
        onOff.soundOnSprite = Art("Sound On");
        onOff.soundOffSprite = Art("Sound Off");
    }
}
