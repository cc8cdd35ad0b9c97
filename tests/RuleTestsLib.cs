// The rules under the jobs, on small objects: library helpers, sound, time, delays, ads and settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Audio;
using Common.BehaviourTrees;
using Common.Connection;
using Common.Model;
using Gameplay;
using GameUI;
using Heyzap;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

/// <summary>
/// Pins the rules of small game helpers one fact at a time: easing curves, MinMax ranges, range
/// mapping, texture flips and contrast, physics layer masks, behaviour-tree composites, registries,
/// session and wave data, sounds, time scaling, real-time delays, particles, animator pausing, ads
/// and settings. Each fact builds its own objects, drives frames with Engine.Frame or Engine.Run,
/// and reads results back from those objects, from Log or from the server log. Static state such as
/// SessionInfo, Clipboard, the cached physics layers and the settings file is shared between facts,
/// so each fact sets what it reads before reading it. Near compares floats within a tolerance,
/// Sounds builds a working sound manager for the audio facts, and StatsLogged counts statistics
/// lines.
/// </summary>
public class RuleLibTests : GameTest {
    /// <summary>
    /// Passes when actual lies within tolerance of expected on either side; the default 1e-4
    /// absorbs float rounding when float results are compared with double literals such as 0.8536.
    /// </summary>
    static void Near(double expected, double actual, double tolerance = 1e-4) {
        Assert.InRange(actual, expected - tolerance, expected + tolerance);
    }

    /// <summary>
    /// Returns a sound manager whose only mixer group is named Master and is also its
    /// masterMixerGroup, the name the sound facts put in their SoundConfig.
    /// </summary>
    static SoundsManagerBehaviour Sounds() {
        var go = new GameObject("Sounds");
        go.SetActive(false); // Awake once the groups are set, as a scene file would have them
        var s = go.AddComponent<SoundsManagerBehaviour>();
        s.mixer = new AudioMixer();
        s.mixerGroups = new[] { s.masterMixerGroup = new AudioMixerGroup { name = "Master" } };
        go.SetActive(true);
        return s;
    }

    [Fact]
    public void EasingCurvesMeetTheirDocumentedPoints() {
        // Fixing the third argument at 1 makes each result a plain fraction of the full span.
        Func<Easing.EasingType, float, float> e = (t, x) => Easing.ease(t, x, 1);
        // LINEAR divides the position by the third argument: 1 of 4 gives 0.25.
        Near(0.25, Easing.ease(Easing.EasingType.LINEAR, 1, 4));
        // CONST ignores the position and answers the third argument, 2; an undefined value such as
        // 99 falls back to the same answer.
        Near(2, Easing.ease(Easing.EasingType.CONST, 0.3f, 2));
        Near(2, Easing.ease((Easing.EasingType)99, 0.3f, 2));
        // EASE_IN is cubic: 0.5 cubed is 0.125, and EASE_OUT mirrors it, 1 - 0.125 = 0.875.
        Near(0.125, e(Easing.EasingType.EASE_IN, 0.5f));
        Near(0.875, e(Easing.EasingType.EASE_OUT, 0.5f));
        // EASE_IN_OUT runs the cubic in two halves: 4 * 0.25^3 = 0.0625 on the way up, exactly 0.5
        // at the middle, and 1 - 0.0625 = 0.9375 mirrored at 0.75.
        Near(0.0625, e(Easing.EasingType.EASE_IN_OUT, 0.25f));
        Near(0.5, e(Easing.EasingType.EASE_IN_OUT, 0.5f));
        Near(0.9375, e(Easing.EasingType.EASE_IN_OUT, 0.75f));
        // The three polynomial curves start exactly at 0 and end exactly at 1.
        foreach (var t in new[] { Easing.EasingType.EASE_IN, Easing.EasingType.EASE_OUT, Easing.EasingType.EASE_IN_OUT }) {
            Near(0, e(t, 0));
            Near(1, e(t, 1));
        }
        // The exponential curves do not touch both ends: EASE_IN_EXPO starts at 2^-10 = 1/1024 and
        // EASE_OUT_EXPO stops 1/1024 short of 1, so these use the tighter 1e-6 tolerance.
        Near(1 / 1024.0, e(Easing.EasingType.EASE_IN_EXPO, 0), 1e-6);
        Near(1, e(Easing.EasingType.EASE_IN_EXPO, 1));
        Near(0, e(Easing.EasingType.EASE_OUT_EXPO, 0));
        Near(1 - 1 / 1024.0, e(Easing.EasingType.EASE_OUT_EXPO, 1), 1e-6);
    }

    [Fact]
    public void MinMaxSegmentsNeighboursAndAbsoluteBounds() {
        // Segments split 0..100 evenly: two segments are 50 wide, four are 25 wide.
        var r = new MinMax { Min = 0, Max = 100 };
        Assert.Equal(1, r.segment(2, 60));
        // A value on a border belongs to the upper segment, and values below Min or above Max
        // clamp to the first or last segment.
        Assert.Equal(1, r.segment(2, 50));
        Assert.Equal(0, r.segment(2, 49.9f));
        Assert.Equal(0, r.segment(4, -10));
        Assert.Equal(3, r.segment(4, 100));
        Assert.Equal(3, r.segment(4, 150));
        // With ten-wide segments the distance is to the nearest border: 37 is 3 from 40, and 32 is
        // 2 from 30.
        Near(3, r.segmentBorderDistance(10, 37));
        Near(2, r.segmentBorderDistance(10, 32));
        // value: expected segment, expected neighbour (-1 for none)
        foreach (var c in new[] { (30f, 1, 0), (45f, 1, 2), (37.5f, 1, 2), (5f, 0, -1), (95f, 3, -1), (130f, 3, 2) }) {
            // The neighbour is the segment across the nearer border: 30 sits in 25..50 nearer 25,
            // so 0; 45 is nearer 50, so 2; the midpoint 37.5 goes up to 2. The outer edges give
            // none (5 and 95), while 130 clamps to segment 3 and still reports 2.
            r.segmentAndNeighbor(4, c.Item1, out int current, out int? neighbour);
            Assert.Equal(c.Item2, current);
            Assert.Equal(c.Item3 < 0 ? null : c.Item3, neighbour);
        }
        // absMin and absMax answer the bound with the smaller or larger magnitude and keep its
        // sign: for -5..3 that is 3 and -5, for -2..7 it is -2 and 7.
        var a = new MinMax { Min = -5, Max = 3 };
        Assert.Equal(3f, a.absMin);
        Assert.Equal(-5f, a.absMax);
        a = new MinMax { Min = -2, Max = 7 };
        Assert.Equal(-2f, a.absMin);
        Assert.Equal(7f, a.absMax);
    }

    [Fact]
    public void MinMaxOptionalEpsilonAndRounding() {
        var min = new MinMaxOptional { Min = 9.42f };
        // containsRequirement gives a small slack: 9.41995, 0.00005 under Min, passes while
        // 9.4198, 0.0002 under, fails; the same holds above Max with 5.00005 and 5.001.
        Assert.True(min.containsRequirement(9.41995f));
        Assert.False(min.containsRequirement(9.4198f));
        Assert.True(min.containsRequirement(10));
        var max = new MinMaxOptional { Max = 5 };
        Assert.True(max.containsRequirement(5.00005f));
        Assert.False(max.containsRequirement(5.001f));
        // An unset bound does not limit its side, and with neither set any value passes.
        Assert.True(max.containsRequirement(-100));
        Assert.True(new MinMaxOptional().containsRequirement(1e9f));
        // round converts to a MinMaxUIntOptional: 2.5 goes to 2 and 3.6 to 4, so a half is not
        // rounded up, and an unset Min stays null.
        MinMaxUIntOptional u = new MinMaxOptional { Min = 2.5f, Max = 3.6f }.round();
        Assert.Equal(2u, u.Min);
        Assert.Equal(4u, u.Max);
        u = new MinMaxOptional { Max = 1.4f }.round();
        Assert.Null(u.Min);
        Assert.Equal(1u, u.Max);
    }

    [Fact]
    public void UtilsRangeMappingClampsAndIndexConventions() {
        // MapRange is linear and unclamped: 5 of 0..10 is halfway, so 150 in 100..200, and 15
        // extrapolates to 250.
        Near(150, Utils.MapRange(5, 0, 10, 100, 200));
        Near(250, Utils.MapRange(15, 0, 10, 100, 200));
        Near(50, Utils.MapRange(15, 10, 20, 0, 100));
        Near(150, Utils.MapRange(5, new MinMax { Min = 0, Max = 10 }, 200, 100));
        // The Vector3 overload maps each component: 2.5 of 10 is a quarter, so a quarter of (4, 8,
        // 0).
        Assert.Equal(new Vector3(1, 2, 0), Utils.MapRange(2.5f, 0, 10, Vector3.zero, new Vector3(4, 8, 0)));
        // The Clamp variants keep the output inside the target range: 15 stops at 200, -5 at 100,
        // and 12 of 0..10 at 1.
        Near(200, Utils.MapRangeClamp(15, 0, 10, 100, 200));
        Near(100, Utils.MapRangeClamp(-5, 0, 10, 100, 200));
        Near(1, Utils.MapRangeClamp(12, new MinMax { Min = 0, Max = 10 }, 0, 1));
        Near(3, Utils.LerpClamp(2, 4, 0.5f));
        // 7 is 30% of the way from 10 down to 0.
        Near(7, Utils.LerpClampInversed(10, 0, 0.3f));

        // The values come back in the order the pairs were added here: index 0 gives 1, index 2
        // gives 3.
        var dict = new Dictionary<string, int> { { "a", 1 }, { "b", 2 }, { "c", 3 } };
        Assert.Equal(1, Utils.NthValue(dict, 0));
        Assert.Equal(3, Utils.NthValue(dict, 2));
        // QueuePeekSecond answers the element after the head, 6.
        Assert.Equal(6, Utils.QueuePeekSecond(new Queue<int>(new[] { 5, 6, 7 })));
        var list = new List<string> { "x", "y", "z" };
        var items = new HashSet<string>();
        var keys = new HashSet<string>();
        // Sixty draws from three items miss one with odds of about 3 * (2/3)^60, near 3e-11, so
        // seeing all three items and all three keys is a stable expectation.
        for (int i = 0; i < 60; i++) {
            string item = Utils.RandomItem(list, out int index);
            Assert.InRange(index, 1, 3); // one-based
            Assert.Equal(list[index - 1], item);
            items.Add(item);
            keys.Add(Utils.AnyKey(dict));
        }
        Assert.Equal(3, items.Count);
        Assert.True(keys.SetEquals(dict.Keys));
    }

    [Fact]
    public void TextureFlipsTheirOddSizeErrorsAndContrast() {
        // Each cell's red channel holds its index, so reading the reds back shows where every cell
        // moved.
        Color[] Cells(int n) => Enumerable.Range(0, n).Select(i => new Color(i, 0, 0, 1)).ToArray();
        float[] Reds(Color[] c) => c.Select(x => x.r).ToArray();
        Color[] c = Cells(8);
        // With width 4 and height 2 the two rows trade places; passing true also reverses each
        // row, which reverses the whole array.
        TextureUtils.flipVertical(ref c, 4, 2);
        Assert.Equal(new float[] { 4, 5, 6, 7, 0, 1, 2, 3 }, Reds(c));
        c = Cells(8);
        TextureUtils.flipVertical(ref c, 4, 2, true);
        Assert.Equal(new float[] { 7, 6, 5, 4, 3, 2, 1, 0 }, Reds(c));
        c = Cells(6);
        // Six cells read as 2 wide and 3 high have an odd height, and the call throws.
        Assert.ThrowsAny<Exception>(() => TextureUtils.flipVertical(ref c, 2, 3));
        var t = new Texture2D(4, 2);
        t.SetPixels(Cells(8));
        // flipHorizontal reverses each row of the texture; flipVertical(true) on that result then
        // reverses everything, giving 4..7 then 0..3.
        t.flipHorizontal();
        Assert.Equal(new float[] { 3, 2, 1, 0, 7, 6, 5, 4 }, Reds(t.GetPixels()));
        t.flipVertical(true);
        Assert.Equal(new float[] { 4, 5, 6, 7, 0, 1, 2, 3 }, Reds(t.GetPixels()));
        // An odd width of 3 throws as well.
        Assert.ThrowsAny<Exception>(() => new Texture2D(3, 2).flipHorizontal());

        // At full amount 0, 0.5 and 1 stay put, while 0.75 moves up by about 0.1036 to 0.8536 and
        // 0.25 moves down by as much.
        foreach (float f in new[] { 0, 0.5f, 1 }) Near(f, TextureUtils.contrast(f, 1));
        Near(0.8536, TextureUtils.contrast(0.75f, 1));
        // An amount of 2 gives the same value as 1.
        Near(0.8536, TextureUtils.contrast(0.75f, 2));
        Near(0.1464, TextureUtils.contrast(0.25f, 1));
        // A negative amount moves the value the same distance toward 0.5 instead, and 0.5 scales
        // the shift: 0.75 + 0.5 * 0.1036 = 0.8018.
        Near(0.6464, TextureUtils.contrast(0.75f, -1));
        Near(0.3536, TextureUtils.contrast(0.25f, -1));
        Near(0.8018, TextureUtils.contrast(0.75f, 0.5f));
        var px = new[] { new Color(0.75f, 0.25f, 0.5f, 0.3f) };
        // The array form changes r, g and b of each pixel in the 1 by 1 array and leaves alpha at
        // 0.3; the wider 0.005 tolerance allows for rounding in the stored channels.
        TextureUtils.contrast(ref px, 1, 1, 1);
        Near(0.8536, px[0].r, 0.005);
        Near(0.1464, px[0].g, 0.005);
        Near(0.5, px[0].b, 0.005);
        Near(0.3, px[0].a, 0.005);
        px = new[] { new Color(0.3f, 0.3f, 0.3f, 0.3f) };
        TextureUtils.contrast(ref px, 1, 1, 0);
        Assert.Equal(0.3f, px[0].r); // untouched, not even quantized
    }

    [Fact]
    public void PhysicsUtilsMasksAndTurnDirection() {
        // The layer indices are cached per process; look them up again from the names set here.
        typeof(PhysicsUtils).GetField("m_layersInitialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        // Makes a box collider on the named layer; the default 2 by 1 by 2 size gives thin slabs
        // to stack in a column.
        BoxCollider Box(string layer, float x, float y, float z, float sx = 2, float sy = 1, float sz = 2) {
            var go = new GameObject(layer);
            go.layer = LayerMask.NameToLayer(layer);
            var b = go.AddComponent<BoxCollider>();
            b.center = new Vector3(x, y, z);
            b.size = new Vector3(sx, sy, sz);
            return b;
        }
        // A 60 by 60 slab with its top face at y 0, under every later probe.
        BoxCollider ground = Box("Default", 0, -0.5f, 0, 60, 1, 60);
        string[] gravityIgnores = { "Ignore AI Visibility", "Animal", "Player On Top", "Player On Top Ammo", "Ignore Gravity And Projectiles" };
        // Five boxes on the gravity-ignored layers stack at y 2, 4, 6, 8 and 10 right under the
        // ray's start, so the gravity cast has to pass all of them to reach the ground.
        for (int i = 0; i < gravityIgnores.Length; i++) Box(gravityIgnores[i], 0, 2 + 2 * i, 0);
        Assert.True(PhysicsUtils.raycastGravity(new Vector3(0, 20, 0), out RaycastHit hit));
        Assert.Same(ground, hit.collider);

        // At x 5 the two boxes above the animal sit on layers the projectile cast passes through,
        // so its first hit is the animal at y 4.
        Box("Simple Ignore Projectiles", 5, 8, 0);
        Box("Ignore Gravity And Projectiles", 5, 6, 0);
        BoxCollider animal = Box("Animal", 5, 4, 0);
        var down = new Ray(new Vector3(5, 20, 0), Vector3.down);
        Assert.True(PhysicsUtils.raycastProjectile(down, out hit, 100));
        Assert.Same(animal, hit.collider);
        Assert.Equal(2, PhysicsUtils.raycastProjectileAll(down, 100).Length); // the animal and the ground

        // Sight along +z: the player-on-top box is seen through, the wall's face at z 2.5 is the obstacle (yaw 0).
        Box("Player On Top", 10, 1, 0, 2, 2, 1);
        // The wall is 1 deep at z 3, so its near face is at z 2.5, with the Player On Top box at z
        // 0 between it and the start.
        Box("Default", 10, 1, 3, 2, 2, 1);
        Vector3 from = new Vector3(10, 1, -5), to = new Vector3(10, 1, 5);
        // Each pair is a yaw and the expected right flag; 370 answers as 10 does, so yaw counts
        // modulo 360, and the hit point stays on the wall face whatever the yaw.
        foreach (var c in new[] { (10f, true), (0f, false), (180f, true), (190f, false), (350f, false), (370f, true) }) {
            Assert.True(PhysicsUtils.linecastAnimalSight(from, to, 30, c.Item1, out bool right, out Vector3 point));
            Assert.Equal(c.Item2, right);
            Near(2.5, point.z);
        }
        // A floor within the slope limit is no obstacle.
        Assert.False(PhysicsUtils.linecastAnimalSight(new Vector3(20, 5, 0), new Vector3(20, -5, 0), 30, 10, out bool r2, out Vector3 p2));
        // With no obstacle both outs are left false and zero.
        Assert.False(r2);
        Assert.Equal(Vector3.zero, p2);
    }

    [Fact]
    public void Vector2IntEqualityComparesBothCoordinates() {
        Vector2Int a = new Vector2Int(3, 4), same = new Vector2Int(3, 4);
        Assert.True(a == same && a.Equals(same) && !(a != same));
        // Changing either coordinate breaks equality, and comparing with a string answers false
        // instead of throwing.
        foreach (var other in new[] { new Vector2Int(3, 5), new Vector2Int(4, 4) }) {
            Assert.True(a != other);
            Assert.False(a.Equals(other));
        }
        Assert.False(a.Equals("(3, 4)"));
        Vector2Int e = new Vector2Int(13, 0), f = new Vector2Int(0, 7);
        // These two points share a hash code yet stay unequal, so a HashSet, which checks Equals
        // on a hash match, keeps both.
        Assert.Equal(e.GetHashCode(), f.GetHashCode());
        Assert.False(e == f || e.Equals(f));
        Assert.Equal(2, new HashSet<Vector2Int> { e, f }.Count);
    }

    [Fact]
    public void ClipboardKeepsItsTextOnEmptyWrites() {
        // Clipboard is static, so the fact sets its own first value before reading.
        Clipboard.Text = "first";
        Assert.Equal("first", Clipboard.Text);
        // Writes of an empty string or null are dropped and the earlier text stays.
        Clipboard.Text = "";
        Clipboard.Text = null;
        Assert.Equal("first", Clipboard.Text);
        Clipboard.Text = "second";
        Assert.Equal("second", Clipboard.Text);
    }

    /// <summary>
    /// A bare node used only as an identity in the children list.
    /// </summary>
    class Leaf : Node { }
    /// <summary>
    /// Exposes the composite's children list so the stored order can be read back.
    /// </summary>
    class Sequence : CompositeNode {
        public Sequence(params Node[] nodes) : base(nodes) { }
        public List<Node> Children => children;
    }

    [Fact]
    public void CompositeNodeKeepsTheOrderGiven() {
        Node a = new Leaf(), b = new Leaf(), c = new Leaf(), d = new Leaf();
        var s = new Sequence(a, b);
        s.Add(c, d);
        // A node already present and a null are appended as given, with no check for repeats or
        // nulls.
        s.Add(a, null);
        Assert.Equal(new[] { a, b, c, d, a, null }, s.Children);
    }

    [Fact]
    public void ImmortalRegistryFollowsTheBehavioursLifetime() {
        var go = new GameObject("keeper");
        // Adding ImmortalBehaviour registers its object; once Destroy takes effect on the next
        // frame, the object is no longer registered.
        go.AddComponent<ImmortalBehaviour>();
        Assert.True(ImmortalGameObjects.Get.check(go));
        UnityEngine.Object.Destroy(go);
        Engine.Frame();
        Assert.False(ImmortalGameObjects.Get.check(go));
        var twice = new GameObject("twice");
        // Registrations count: two adds need two removes before check answers false.
        ImmortalGameObjects.Get.add(twice);
        ImmortalGameObjects.Get.add(twice);
        ImmortalGameObjects.Get.remove(twice);
        Assert.True(ImmortalGameObjects.Get.check(twice));
        ImmortalGameObjects.Get.remove(twice);
        Assert.False(ImmortalGameObjects.Get.check(twice));
    }

    [Fact]
    public void SessionInfoClearsWaveStatsOrEverything() {
        // The SessionInfo fields are static, so both clears start from the same filled values.
        void Fill() {
            SessionInfo.wave = 3; SessionInfo.totalScore = 20; SessionInfo.shotsFired = 10;
            SessionInfo.claysOnWave = 8; SessionInfo.claysKilled = 6; SessionInfo.accuracy = 0.6f;
        }
        Fill();
        // ClearWaveStats zeroes shots, clays and accuracy but keeps wave and totalScore; Clear
        // zeroes all six.
        SessionInfo.ClearWaveStats();
        Assert.Equal((3u, 20u, 0u, 0u, 0u, 0f), (SessionInfo.wave, SessionInfo.totalScore, SessionInfo.shotsFired,
            SessionInfo.claysOnWave, SessionInfo.claysKilled, SessionInfo.accuracy));
        Fill();
        SessionInfo.Clear();
        Assert.Equal((0u, 0u, 0u, 0u, 0u, 0f), (SessionInfo.wave, SessionInfo.totalScore, SessionInfo.shotsFired,
            SessionInfo.claysOnWave, SessionInfo.claysKilled, SessionInfo.accuracy));
    }

    [Fact]
    public void WaveInfoCurveIdsMapToTheirFields() {
        var w = new WaveInfo();
        // Each curve is the constant i, so every slot gets a distinct instance.
        var curves = Enumerable.Range(0, 8).Select(i => AnimationCurve.Linear(0, i, 1, i)).ToArray();
        for (int i = 0; i < 8; i++) w.SetAnimationCurveByID(i, curves[i]);
        // Ids outside 0..7 are ignored on set and answer null on get.
        w.SetAnimationCurveByID(8, new AnimationCurve());
        w.SetAnimationCurveByID(-1, new AnimationCurve());
        // Ids 0 to 7 map in this order: seriesSize, throwerType, forceMin, forceMax, massMin,
        // massMax, delayMin, delayMax.
        Assert.Equal(curves, new[] { w.seriesSizeCurve, w.throwerTypeCurve, w.forceMinCurve, w.forceMaxCurve,
            w.massMinCurve, w.massMaxCurve, w.delayMinCurve, w.delayMaxCurve });
        // The getter hands back the very instance that was set.
        for (int i = 0; i < 8; i++) Assert.Same(curves[i], w.GetAnimationCurveByID(i));
        Assert.Null(w.GetAnimationCurveByID(8));
        Assert.Null(w.GetAnimationCurveByID(-1));
    }

    [Fact]
    public void SoundPitchSpreadsAroundOneAndFinishedSourcesAreReused() {
        SoundsManagerBehaviour s = Sounds();
        // 22050 samples at 44100 Hz make a 0.5 s clip.
        var config = new SoundConfig { clip = AudioClip.Create("c", 22050, 1, 44100, false), mixerGroupName = "Master", randomizePitch = 0.2f };
        // With no source finished yet, each play adds its own AudioSource, so 100 plays give 100
        // sources.
        for (int i = 0; i < 100; i++) s.PlaySound(config);
        float[] pitches = s.GetComponentsInChildren<AudioSource>().Select(a => a.pitch).ToArray();
        Assert.Equal(100, pitches.Length);
        // A randomizePitch of 0.2 spreads pitches over 0.9..1.1; the chance that none of 100 draws
        // lands within 0.02 of a given edge is 0.9^100, about 3e-5.
        Assert.InRange(pitches.Min(), 0.9f, 0.92f);
        Assert.InRange(pitches.Max(), 1.08f, 1.1f);
        Engine.Run(0.05f); // swept while still playing: none is free
        s.PlaySound(config);
        Assert.Equal(101, s.GetComponentsInChildren<AudioSource>().Length);
        // Even at the lowest pitch of 0.9 the clip lasts about 0.56 s, so one second is enough.
        Engine.Run(1); // all finished
        config.randomizePitch = 0;
        // All 101 finished sources are reused, so the count stays at 101 and each pitch is exactly
        // 1.
        for (int i = 0; i < 101; i++) s.PlaySound(config);
        AudioSource[] sources = s.GetComponentsInChildren<AudioSource>();
        Assert.Equal(101, sources.Length);
        Assert.All(sources, a => Assert.Equal(1f, a.pitch));
    }

    [Fact]
    public void EqualTimePrioritiesAreMadeDistinctAndRemovedByCurrentPriority() {
        Sounds();
        var tm = new GameObject("Time").AddComponent<TimeManagerBehaviour>();
        // Zero ease durations apply the full multiplier on the next frame, and the 10 s duration
        // keeps both alive through the fact.
        TimeManagerBehaviour.TimeScaleMultiplierInfo Info(float m) => new TimeManagerBehaviour.TimeScaleMultiplierInfo {
            multiplier = m, realTimeDuration = 10, realTimeEaseInDuration = 0, realTimeEaseOutDuration = 0, priority = 2 };
        var a = Info(0.5f);
        var b = Info(0.8f);
        tm.AddTimeScaleMultiplier(a);
        tm.AddTimeScaleMultiplier(b);
        // Both ask for priority 2; the second is nudged to 2.001 so the two stay distinct.
        Near(2, a.currentPriority);
        Near(2.001, b.currentPriority);
        Engine.Frame();
        // The active multipliers combine as a product: 0.5 * 0.8 = 0.4.
        Near(0.4, Time.timeScale);
        // Removing b by its current priority of 2.001 leaves only a's 0.5.
        tm.ForceRemoveTimeScaleMultiplier(b);
        Engine.Frame();
        Near(0.5, Time.timeScale);
    }

    [Fact]
    public void DelayedActionsRunOnceOnRealTime() {
        var d = new GameObject("Delays").AddComponent<RealtimeDelayDelegator>();
        // A time scale of 0.1 would stretch scaled delays tenfold, so firing near 0.5 real seconds
        // shows that real time is used.
        Time.timeScale = 0.1f;
        int a = 0, b = 0;
        d.Plan(0.5f, () => a++);
        d.Plan(0.5f, () => b++);
        // Frames run until a fires, capped at 60 frames.
        for (int n = 0; a == 0 && n < 60; n++) Engine.Frame();
        Assert.Equal(1, a);
        Assert.Equal(1, b); // due together, run in the same pass
        // Both actions fire within 0.04 s of their due time.
        Assert.InRange(Time.realtimeSinceStartup, 0.5f, 0.54f);
        // A further second with no new plans runs nothing again.
        Engine.Run(1);
        Assert.Equal((1, 1), (a, b));
        d.Plan(0, () => throw new InvalidOperationException("planned"));
        d.Plan(0, () => b++);
        Engine.Run(0.1f);
        Assert.Equal(2, b); // a throwing action is dropped, and the ones after it still run
    }

    [Fact]
    public void ParticlesOfAnUnknownNameAreNotSpawned() {
        var fx = new GameObject("explosion");
        fx.AddComponent<ParticleSystem>();
        // The empty result before any spawn shows the prefab itself is not counted among the
        // scene's particle systems.
        Engine.MakePrefab(fx);
        var spawner = new GameObject("Particles").AddComponent<ParticlesSpawnerBehaviour>();
        // Prefabs are picked by their GameObject name, here explosion.
        spawner.particlesPrefabs.Add(fx);
        Transform at = new GameObject("at").transform;
        spawner.SpawnParticles("smoke", at);
        Assert.Contains("There's no particles prefab named: smoke!", Log);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<ParticleSystem>());
        spawner.SpawnParticles("explosion", at);
        // A missing name after a good one still spawns nothing, leaving one system.
        spawner.SpawnParticles("smoke", at);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<ParticleSystem>());
    }

    [Fact]
    public void PauseResumesOnlyTheAnimatorsItPaused() {
        // Each animator gets a PausableAnimatorBehaviour on the same object.
        Animator Make(string name) {
            var go = new GameObject(name);
            var an = go.AddComponent<Animator>();
            go.AddComponent<PausableAnimatorBehaviour>();
            return an;
        }
        Animator a = Make("a"), b = Make("b");
        // b is off before the pause, so UnpauseAll leaves it off: only animators the pause itself
        // turned off come back.
        b.enabled = false;
        PausableAnimatorBehaviour.PauseAll();
        Assert.False(a.enabled);
        PausableAnimatorBehaviour.UnpauseAll();
        Assert.True(a.enabled);
        Assert.False(b.enabled);
        // Second round: a, disabled by hand, stays off, while b, enabled now, is paused and
        // resumed.
        a.enabled = false;
        b.enabled = true;
        PausableAnimatorBehaviour.PauseAll();
        PausableAnimatorBehaviour.UnpauseAll();
        Assert.True(b.enabled);
        Assert.False(a.enabled);
    }

    /// <summary>
    /// Counts server log lines for one statistic; the trailing space keeps names that only share a
    /// prefix apart, and serverLog is locked while it is read.
    /// </summary>
    static int StatsLogged(string name) {
        lock (serverLog) return serverLog.Count(l => l.StartsWith("stats shooting.clay " + name + " "));
    }

    [Fact]
    public void AdsNeedMoreSessionsThanTheMinimumAndABannerErrorIsRetriedOnce() {
        // Probability 1 removes chance, so only the session count decides.
        File.WriteAllText(settingsFile, "ad.pause.probability=1\nad.pause.minsessions=1\n");
        HeyzapHelper.Initialize(); // session 1
        var model = DuckHunterModel.get;
        Engine.Frame();
        // With minsessions 1 the first session shows nothing: the count has to exceed the minimum.
        HeyzapHelper.TryToShowAdOnState("pause");
        Assert.DoesNotContain("shown tag=", Log);
        HeyzapHelper.Initialize(); // session 2
        HeyzapHelper.TryToShowAdOnState("pause");
        // The shown tag joins ClayShooting with the state name.
        Assert.Contains("[ads] video shown tag=ClayShooting.pause", Log);

        int shown = StatsLogged("ad_shown");
        HeyzapHelper.ShowBannerAndTryAgainIfError(); // loads: counted by the listener
        Assert.Equal(shown + 1, StatsLogged("ad_shown"));
        // The banner is removed before the failing attempt.
        HeyzapHelper.RemoveBanner();
        // noFill makes banner requests fail for as long as it is set.
        HeyzapAds.noFill = true;
        HeyzapHelper.ShowBannerAndTryAgainIfError(); // error, one retry through ShowBanner, which drops the listener
        HeyzapAds.noFill = false;
        HZBannerAd.ShowWithOptions(new HZBannerShowOptions()); // a later load is no longer counted
        Assert.Equal(shown + 1, StatsLogged("ad_shown"));
    }

    [Fact]
    public void SettingsKeepDefaultsForBadLinesUnknownIdsAndFailedDownloads() {
        // The file mixes a good value, a padded one, a non-integer count, a non-number, a line
        // with no '=' and an unknown key.
        File.WriteAllText(settingsFile, "ad.pause.probability=0.25\nad.pause.minsessions = 3 \nad.game.over.minsessions=2.5\n" +
            "ad.game.over.probability=lots\nad.gameplay.probability\nunknown.key=4\n");
        var model = DuckHunterModel.get;
        Engine.Frame();
        // Spaces around the key, the '=' and the value are trimmed, so the padded line gives 3.
        Near(0.25, model.AdProbabilityForState("pause"));
        Assert.Equal(3, model.AdMinSessionsForState("pause"));
        // An unknown state answers zero for both and logs its id.
        Assert.Equal(0f, model.AdProbabilityForState("menu"));
        Assert.Equal(0, model.AdMinSessionsForState("menu"));
        Assert.Contains("No stateId: menu", Log);

        // The description sets the defaults: 0.5, 4 and 0.5.
        var description = new ModelDescription(1);
        description.AddDescription("ad.pause.probability", 0.5f);
        description.AddDescription("ad.game.over.minsessions", 4);
        description.AddDescription("ad.game.over.probability", 0.5f);
        var safe = new SafeModel(DuckHunterConnectionInfo.GAME_NAME, DuckHunterConnectionInfo.GetHomeURL(), description, SafeModel.Mode.GET_CONTENT);
        safe.StartDownloadFromServer(model);
        Engine.Frame();
        // The file's 0.25 replaces its default, while 2.5 and lots fail to parse, so those keys
        // keep 4 and 0.5.
        Near(0.25, safe.settings.GetFloat("ad.pause.probability"));
        Assert.Equal(4, safe.settings.GetInt("ad.game.over.minsessions")); // 2.5 is no int
        Near(0.5, safe.settings.GetFloat("ad.game.over.probability"));
        File.Delete(settingsFile); // the next download fails
        safe.StartDownloadFromServer(model);
        Engine.Frame();
        // After the failed download the earlier 0.25 stays and a warning is logged.
        Near(0.25, safe.settings.GetFloat("ad.pause.probability"));
        Assert.Contains("[warning] Settings download", Log);
    }
}
