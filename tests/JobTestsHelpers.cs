// One short test a job (../shared/JOBS.md), jobs 22-24: small objects of their own, or the scene where it is natural.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Common.BehaviourTrees;
using Gameplay;
using GameUI;
using Locations;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Facts that build the objects they need by hand, with the engine's frames and the Host's commands
/// used only where a scene is needed.
/// </summary>
public class JobHelperTests : GameTest {
    /// <summary>
    /// A static part under parent with a three-vertex mesh and one material; SetParent with false
    /// keeps the local values, and the position set after it places the part at (x, 0, z) in world
    /// space.
    /// </summary>
    static GameObject Part(Component parent, string name, Material material, float x, float z) {
        var go = new GameObject(name) { isStatic = true };
        go.transform.SetParent(parent.transform, false);
        go.transform.position = new Vector3(x, 0, z);
        go.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new Vector3[3] };
        go.AddComponent<MeshRenderer>().sharedMaterial = material;
        return go;
    }

    [Fact]
    public void Job22_TheOptimizerCombinesMeshesPerMaterialAndZone() {
        var location = new GameObject("Location").AddComponent<LocationBehaviour>();
        Material a = new Material(null), b = new Material(null);
        // a1, a2 and a3 share material a and lie near (-4, -5); a3 also has a collider.
        GameObject a1 = Part(location, "a1", a, -5, -5), a2 = Part(location, "a2", a, -4, -6), a3 = Part(location, "a3", a, -3, -3);
        a3.AddComponent<BoxCollider>();
        // far shares material a but sits in the opposite corner; other sits with a1 but has
        // material b.
        GameObject far = Part(location, "far", a, 5, 5), other = Part(location, "other", b, -5, -5);
        GameObject hidden = Part(location, "hidden", a, 5, -5);
        // hidden uses material a and is in the layer for objects hidden in game.
        hidden.layer = LayerMask.NameToLayer("Hide In Game");
        var lamp = new GameObject("lamp").AddComponent<Light>();
        lamp.transform.SetParent(location.transform, false);
        lamp.flare = new Flare();
        // The optimizer's area spans -10 to 10 on both axes around the origin.
        var range = new MinMax { Min = -10, Max = 10 };
        new LocationOptimizer(location, Vector3.zero, range, range, false, null);
        // One frame for the optimizer to do its work and for the destroyed objects to go.
        Engine.Frame();
        MeshFilter combined = location.GetComponentsInChildren<MeshFilter>().Single(f => f.name == "Combined Objects");
        // The nine vertices are the meshes of a1, a2 and a3, three each; hidden is not among them.
        Assert.Equal(9, combined.sharedMesh.vertexCount);
        Assert.Same(a, combined.GetComponent<MeshRenderer>().sharedMaterial);
        // a1, a2 and hidden are destroyed, while a3 keeps its object, which holds the collider,
        // and only loses its mesh filter.
        Assert.True(a1 == null && a2 == null && hidden == null);
        Assert.Null(a3.GetComponent<MeshFilter>());
        // far and other, each the only part of its material in its zone, keep their renderers.
        Assert.NotNull(far.GetComponent<MeshRenderer>());
        Assert.NotNull(other.GetComponent<MeshRenderer>());
        // The light's flare is removed.
        Assert.Null(lamp.flare);
    }

    /// <summary>
    /// Exposes the protected selective material for the checks.
    /// </summary>
    class Blur : BlurEffectSelective {
        public Material selective => selectiveMaterial;
    }

    [Fact]
    public void Job23_ScreenHelpers() {
        Launch();
        Do("wait 0.1", "click Start");
        Image black = BlackBackgroundControllerBehaviour.get.blackImage;
        // The black background is half transparent behind the tutorial and cleared once the
        // tutorial is closed.
        Assert.Equal(0.5f, black.color.a);
        Do("click OK");
        Assert.Equal(0, black.color.a);
        VignettingControllerBehaviour vignette = VignettingControllerBehaviour.get;
        vignette.SetColor(new Color(1, 0, 0, 1));
        // The given alpha of 1 shows as 0.6 on the first vignette image.
        Assert.Equal(new Color(1, 0, 0, 0.6f), vignette.vignetteImages[0].color);

        var blur = Camera.main.gameObject.AddComponent<Blur>();
        blur.blurShader = blur.selectiveShader = Shader.Find("blur");
        blur.SelectiveBlurTex = new Texture2D(4, 4);
        // After one frame, the selective material holds the blur texture and an original texture
        // as wide as the screen.
        Engine.Frame();
        Assert.Same(blur.SelectiveBlurTex, blur.selective.GetTexture("_SelectiveBlurTex"));
        Assert.Equal(Screen.width, blur.selective.GetTexture("_OriginalTex").width);

        var box = new GameObject("box").AddComponent<BoxCollider>();
        box.transform.position = new Vector3(10, 0, 0);
        box.size = new Vector3(2, 4, 6);
        // A box at (10, 0, 0) with size (2, 4, 6) spans 9 to 11, -2 to 2 and -3 to 3.
        var path = box.gameObject.AddComponent<AnimationCurvePathBehaviour>();
        path.boxToMap = box;
        path.xCurve = AnimationCurve.Linear(0, 0.5f, 1, 1);
        path.yCurve = AnimationCurve.Linear(0, 0.5f, 1, 1);
        // At time 0 the curves give 0.5, 0.5 and 0.25; read as fractions across the box from its
        // minimum corner, these give (10, 0, -3 + 0.25 × 6 = -1.5), the point the follower takes.
        path.zCurve = AnimationCurve.Linear(0, 0.25f, 1, 1);
        var follower = new GameObject("follower").AddComponent<AnimationCurvePathFollowerBehaviour>();
        follower.path = path;
        var moving = new GameObject("mover");
        // Inactive while set up, so the box and delays are in place before it is enabled.
        moving.SetActive(false);
        var mover = moving.AddComponent<RandomizePositionPeriodicalyBehaviour>();
        mover.randomPositionBox = box;
        mover.delayFrom = mover.delayTo = 0.5f;
        moving.SetActive(true);
        // Read right after activation and later checked to lie inside the box, so the mover has
        // placed itself by the time it is activated.
        Vector3 first = mover.transform.position;
        Engine.Frame();
        Assert.Equal(new Vector3(10, 0, -1.5f), follower.transform.position);
        // With a delay of 0.5 s, 0.6 s is enough for at least one new position.
        Do("wait 0.6");
        Assert.NotEqual(first, mover.transform.position);
        Assert.All(new[] { first, mover.transform.position }, p => Assert.True(Mathf.Abs(p.x - 10) <= 1 && Mathf.Abs(p.y) <= 2 && Mathf.Abs(p.z) <= 3));

        var terrain = new GameObject("terrain");
        terrain.transform.localScale = new Vector3(2, 2, 2);
        // A mesh in the XY plane from (-50, -10) to (50, 10), at scale 2.
        terrain.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { new Vector3(-50, -10, 0), new Vector3(50, 10, 0) } };
        Material material = terrain.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("terrain"));
        material.SetTextureScale("_Splat0", new Vector2(3, 3));
        terrain.AddComponent<MeshTerrain>();
        Engine.Frame();
        // The offset is the mesh's local minimum x and y, and the scale is one over its local
        // size: 1/100 = 0.01 and 1/20 = 0.05.
        Assert.Equal(new Vector4(-50, -10, 0.01f, 0.05f), material.GetVector("_ControlOffsetScale"));
        // The first splat's tiling of 3 times the object scale of 2 gives 6; the second pair, 2,
        // matches a tiling of 1 at the same scale.
        Assert.Equal(new Vector4(6, 6, 2, 2), material.GetVector("_Splat01Scale"));

        var layer = new GameObject("layer").AddComponent<RectTransform>();
        var gyro = layer.gameObject.AddComponent<GyroLayersAnimator>();
        gyro.layers = new[] { new GyroLayersAnimator.LayerInfo { transform = layer, moveMultiplier = 10 } };
        Engine.gyroGravity = new Vector3(0, -1, 0);
        Engine.Run(0.1f);
        Assert.True(gyro == null); // the gyro layers are off: the animator takes itself away at Start
        Vector2 left = layer.anchoredPosition; // where its one fixed step, if any, put it
        // Turning gravity on its side after the animator is gone leaves the layer where it was.
        Engine.gyroGravity = new Vector3(1, 0, 0);
        Engine.Run(0.1f);
        Assert.Equal(left, layer.anchoredPosition);
    }

    [Fact]
    public void Job24_MinMaxAndKin() {
        var range = new MinMax { Min = 0, Max = 10 };
        // Values outside the range widen it to -2..12: the length is 14, and the average and the
        // midpoint lerp are both 5.
        range.Include(-2);
        range.Include(12);
        Assert.Equal(new[] { -2f, 12f, 14f, 5f, 5f }, new[] { range.Min, range.Max, range.Length(), range.Average, range.Lerp(0.5f) });
        MinMax? optional = null;
        // From null, the first include makes a range of just 3, and the second widens it to 7.
        MinMax.IncludeOptional(ref optional, 3);
        MinMax.IncludeOptional(ref optional, 7);
        Assert.Equal(new[] { 3f, 7f }, new[] { optional.Value.Min, optional.Value.Max });
        var whole = new MinMaxUInt { Min = 2, Max = 4 };
        // Twenty draws, each of which must fall within 2..4.
        Assert.All(Enumerable.Range(0, 20), _ => Assert.True(whole.contains(whole.Random())));
        var atLeastTwo = new MinMaxUIntOptional { Min = 2 };
        // With only a minimum set, 2 meets it and 1 does not.
        Assert.True(atLeastTwo.containsRequirement(2) && !atLeastTwo.containsRequirement(1));
    }

    [Fact]
    public void Job24_Utils() {
        // Height is ignored: the x and z offsets 3 and 4 give 5.
        Assert.Equal(5, Utils.Distance2D(new Vector3(0, 5, 0), new Vector3(3, -1, 4)));
        Assert.Equal(new Vector3(2, -6, 0), Utils.multiplyComponentWise(new Vector3(1, 2, 3), new Vector3(2, -3, 0)));
        // A random point at radius 3, checked to four decimals.
        Assert.Equal(3, Utils.RandomOnCircle(3).magnitude, 4);
        Assert.Equal(5u, Utils.Max(3, 5));
        // The label, then the items in brackets, then a trailing space.
        Assert.Equal("xs: [1, 2] ", Utils.listToString("xs", new List<int> { 1, 2 }));
    }

    [Fact]
    public void Job24_TextureUtils() {
        var texture = new Texture2D(2, 2);
        texture.fillColor(new Color(1, 0, 0, 1));
        Assert.All(texture.GetPixels(), c => Assert.Equal(new Color(1, 0, 0, 1), c));
        Assert.True(TextureFormat.RGBA32.isTrueColor() && !TextureFormat.DXT5.isTrueColor());
        Assert.True(TextureFormat.DXT5.isCompressed() && !TextureFormat.RGB24.isCompressed());
    }

    [Fact]
    public void Job24_PhysicsUtils() {
        var clay = new GameObject("clay");
        new GameObject("hitbox").transform.SetParent(clay.transform, false);
        // The three layer setters, each paired with the layer it must give the parent and its
        // child.
        foreach (var (set, layer) in new (System.Action<string, GameObject>, string)[] { (PhysicsUtils.recursivelySetLayerAnimal, "Animal"),
                (PhysicsUtils.recursivelySetLayerPlayerOnTop, "Player On Top"), (PhysicsUtils.recursivelySetLayerPlayerOnTopAmmo, "Player On Top Ammo") }) {
            // Each the first use of PhysicsUtils, as in a new process: its cached layers back to their start.
            foreach (FieldInfo f in typeof(PhysicsUtils).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
                if (!f.IsLiteral) f.SetValue(null, f.FieldType.IsValueType ? System.Activator.CreateInstance(f.FieldType) : null);
            set("clay", clay);
            // Every transform under clay, the hitbox too, ends up in the layer.
            Assert.All(clay.GetComponentsInChildren<Transform>(), t => Assert.Equal(LayerMask.NameToLayer(layer), t.gameObject.layer));
        }
        BoxCollider wall = new GameObject("wall").AddComponent<BoxCollider>(), target = new GameObject("target").AddComponent<BoxCollider>();
        wall.transform.position = new Vector3(0, 0, 5);
        target.transform.position = new Vector3(0, 0, 10);
        // The wall at z 5 lies on the ray before the target, yet raycastThrough still returns the
        // target.
        RaycastHit? hit = PhysicsUtils.raycastThrough(new Ray(Vector3.zero, Vector3.forward), target);
        Assert.Same(target, hit.Value.collider);
        // With the default box size of 1, the target's near face is at 10 - 0.5 = 9.5.
        Assert.Equal(9.5f, hit.Value.point.z, 3);
    }

    [Fact]
    public void Job24_Vector2Int() {
        // 1.6 rounds to 2, and -1.2 to -1.
        Assert.Equal(new Vector2Int(2, -1), Vector2Int.round(new Vector2(1.6f, -1.2f)));
        // max and min work per component: the max of (1, 5) and (3, 2) is (3, 5), and the min is
        // (1, 2).
        Assert.Equal(new Vector2Int(3, 5), new Vector2Int(1, 5).max(3, 2));
        Assert.Equal(new Vector2Int(1, 2), new Vector2Int(1, 5).min(3, 2));
        Assert.Equal("(1, 5)", new Vector2Int(1, 5).ToString());
    }

    /// <summary>
    /// Calls GameInput's update itself each frame and records started, holding and position as one
    /// string.
    /// </summary>
    class InputReader : MonoBehaviour {
        public List<string> frames = new List<string>();

        void Update() {
            GameInput.get.Update();
            frames.Add(GameInput.get.started + " " + GameInput.get.holding + " " + GameInput.get.position);
        }
    }

    [Fact]
    public void Job24_GameInput() {
        var reader = new GameObject("input").AddComponent<InputReader>();
        Engine.mousePosition = new Vector3(10, 20, 0);
        Engine.mouseHeld = true;
        Engine.Frame();
        Engine.mousePosition = new Vector3(30, 40, 0);
        Engine.Frame();
        Engine.mouseHeld = false;
        Engine.Frame();
        // Pressing gives started and holding on the first frame; a move while held updates the
        // position without a new start; release ends holding and keeps the last position.
        Assert.Equal(new[] { "True True " + new Vector2(10, 20), "False True " + new Vector2(30, 40), "False False " + new Vector2(30, 40) },
            reader.frames);
    }
}
