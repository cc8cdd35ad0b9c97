/*
 * Wraps Unity layer handling and physics queries. Layer indices are looked up by name once,
 * lazily, and cached in static fields that the queries and layer helpers read after calling
 * initializeLayers. Each query builds its layer mask by clearing the bits of some of those layers
 * from the default mask, so gravity rays, animal sight lines and projectile rays each skip a
 * different set of layers. Other helpers check or set the layer across a whole object hierarchy.
 */
using UnityEngine;

public static class PhysicsUtils
{
    /// <summary>
    /// Distance past a hit point where raycastThrough restarts its ray, so the next cast does not
    /// hit the same surface again.
    /// </summary>
    public const float RayEpsilonToShootThrough = 0.01f;
    public const string TAG_TOO_TALL_TO_STAND_ON = "To Tall To Stand On";
    public const float HEIGHT_ABOVE_TERRAIN = 10000;

    private const int FULL_MASK = Physics.DefaultRaycastLayers;

    /// <summary>
    /// Set once initializeLayers has filled the fields below. Until then each layer field holds 0,
    /// so every member that reads them calls initializeLayers first.
    /// </summary>
    static bool m_layersInitialized = false;
    static int m_layerIgnoreAIVisibility;
    static int m_layerPlayerOnTop;
    static int m_layerPlayerOnTopAmmo;
    static int m_layerIgnoreGravityAndProjectiles;
    static int m_layerAnimal;
    static int m_layerWeaponUpgrade;
    static int m_layerSimpleIgnoreProjectiles;

    /// <summary>
    /// Layers cleared from the mask by raycastProjectile and raycastProjectileAll.
    /// </summary>
    static int[] m_layersIgnoringProjectiles;
    private static void initializeLayers()
    {
        if (m_layersInitialized)
        {
            return;
        }

        m_layerIgnoreAIVisibility = LayerMask.NameToLayer("Ignore AI Visibility");
        m_layerPlayerOnTop = LayerMask.NameToLayer("Player On Top");
        m_layerPlayerOnTopAmmo = LayerMask.NameToLayer("Player On Top Ammo");
        m_layerIgnoreGravityAndProjectiles = LayerMask.NameToLayer("Ignore Gravity And Projectiles");
        m_layerAnimal = LayerMask.NameToLayer("Animal");
        m_layerWeaponUpgrade = LayerMask.NameToLayer("Weapon Upgrade");
        m_layerSimpleIgnoreProjectiles = LayerMask.NameToLayer("Simple Ignore Projectiles");

        m_layersIgnoringProjectiles = new int[]
        {
            m_layerSimpleIgnoreProjectiles,
            m_layerIgnoreGravityAndProjectiles,
        };

        m_layersInitialized = true;
    }

    public static int layerWeaponUpgrade
    {
        get
        {
            initializeLayers();
            return m_layerWeaponUpgrade;
        }
    }

    public static int layerPlayerOnTop
    {
        get
        {
            initializeLayers();
            return m_layerPlayerOnTop;
        }
    }

    public static int layerAnimal
    {
        get
        {
            initializeLayers();
            return m_layerAnimal;
        }
    }

    /// <summary>
    /// Only logs and changes nothing: it writes one warning for each object in the hierarchy whose
    /// layer differs, recursing through all descendants.
    /// </summary>
    public static void assertLayer(string name, GameObject go, int layer)
    {
        if (go.layer != layer)
            Debug.LogWarning("Layer of all gameobjects within must be " + layer + ", not satisfied for " + name + " - " + go.name);

        foreach (Transform child in go.transform)
			assertLayer(name, child.gameObject, layer);
	}

    public static void assertLayerPlayerOnTop(string name, GameObject go)
    {
        initializeLayers();
        recursivelySetLayer(name, go, m_layerPlayerOnTop);
    }

    public static void assertLayerPlayerOnTopAmmo(string name, GameObject go)
    {
        initializeLayers();
		assertLayer(name, go, m_layerPlayerOnTopAmmo);
    }

    public static void assertLayerAnimal(string name, GameObject go)
    {
        initializeLayers();
        assertLayer(name, go, m_layerAnimal);
    }

    /// <summary>
    /// Sets the layer on go and then, depth first, on every descendant.
    /// </summary>
    public static void recursivelySetLayer(string name, GameObject go, int layer)
    {
        go.layer = layer;
        foreach (Transform child in go.transform)
            recursivelySetLayer(name, child.gameObject, layer);
    }

    public static void recursivelySetLayerPlayerOnTop(string name, GameObject go)
    {
        initializeLayers();
        // The root is set here and each child subtree through recursivelySetLayer, so the whole
        // hierarchy ends up on the one layer.
        go.layer = m_layerPlayerOnTop;
        foreach (Transform child in go.transform)
            recursivelySetLayer(name, child.gameObject, m_layerPlayerOnTop);
    }

    public static void recursivelySetLayerPlayerOnTopAmmo(string name, GameObject go)
    {
        initializeLayers();
        go.layer = m_layerPlayerOnTopAmmo;
        foreach (Transform child in go.transform)
            recursivelySetLayer(name, child.gameObject, m_layerPlayerOnTopAmmo);
    }

    public static void recursivelySetLayerAnimal(string name, GameObject go)
    {
        initializeLayers();
        go.layer = m_layerAnimal;
        foreach (Transform child in go.transform)
            recursivelySetLayer(name, child.gameObject, m_layerAnimal);
    }

    public static bool raycastGravity(Vector3 point, out RaycastHit hit)
    {
        return raycastGravity(point, -Vector3.up, out hit);
    }

    public static bool raycastGravity(Vector3 point, Vector3 direction, out RaycastHit hit)
    {
        initializeLayers();
        Ray ray = new Ray(point, direction);
        // Starts from the default raycast layers and clears one bit per cached layer index, so the
        // ray ignores colliders on those five layers.
        int layer = FULL_MASK
            & ~(1 << m_layerIgnoreAIVisibility)
            & ~(1 << m_layerAnimal)
            & ~(1 << m_layerPlayerOnTop)
            & ~(1 << m_layerPlayerOnTopAmmo)
            & ~(1 << m_layerIgnoreGravityAndProjectiles);
        // No length limit: any collider left in the mask anywhere along the direction counts.
        return Physics.Raycast(ray, out hit, float.PositiveInfinity, layer);
    }

    public static bool linecastAnimalSight(Vector3 p0, Vector3 p1)
    {
        initializeLayers();

        // Unlike raycastGravity, animals and the gravity-ignoring layer stay in the mask, so they
        // block the line.
        int layer = FULL_MASK
            & ~(1 << m_layerIgnoreAIVisibility)
            & ~(1 << m_layerPlayerOnTop)
            & ~(1 << m_layerPlayerOnTopAmmo);

        return Physics.Linecast(p0, p1, layer);
    }

    public static bool linecastAnimalSight(Vector3 p0, Vector3 p1, float slopeIgnore, float currentRotationY, out bool turnRight, out Vector3 obstaclePoint)
    {
        initializeLayers();
        obstaclePoint = Vector3.zero;

        int layer = FULL_MASK
            & ~(1 << m_layerIgnoreAIVisibility)
            & ~(1 << m_layerPlayerOnTop)
            & ~(1 << m_layerPlayerOnTopAmmo);

        RaycastHit hit;
        bool collision = Physics.Linecast(p0, p1, out hit, layer);

        // Ignore slopes
        if (collision && Vector3.Angle(hit.normal, Vector3.up) < slopeIgnore)
            collision = false;

        if (collision)
        {
            // The reversed normal with y removed points horizontally into the obstacle, and its
            // LookRotation yaw lies in 0..360.
            Vector3 obstacleWalkVector = -hit.normal;
            obstacleWalkVector.y = 0;
            float rotationTowardsObstacle = Quaternion.LookRotation(obstacleWalkVector, Vector3.up).eulerAngles.y;

            // Brings the heading into 0..360 as well, so the difference below lies between -360
            // and 360.
            currentRotationY = Mathf.Repeat(currentRotationY, 360);

            // turnRight is false when the obstacle's yaw is 0 to 180 degrees clockwise of the
            // heading, wrapping across 0. Example: heading 350 and obstacle 10 give -340, which is
            // below -180, so false; heading 90 and obstacle 10 give -80, so true.
            float fakeSign = rotationTowardsObstacle - currentRotationY;
            turnRight = !((fakeSign >= 0 &&
                fakeSign < 180) || fakeSign < -180);

            obstaclePoint = hit.point;
        }
        else
            turnRight = false;

        return collision;
    }

    public static bool raycastProjectile(Ray ray, out RaycastHit hit, float distance)
    {
        initializeLayers();

        int mask = FULL_MASK;
        foreach (int layerIgnored in m_layersIgnoringProjectiles)
        {
            // The & 0x1F keeps the shift count within 0..31, the range C# itself uses for int
            // shifts.
            mask &= ~(1 << (layerIgnored & 0x1F));
        }

        return Physics.Raycast(ray, out hit, distance, mask);
    }

    public static RaycastHit[] raycastProjectileAll(Ray ray, float distance)
    {
        initializeLayers();

        int mask = FULL_MASK;
        foreach (int layerIgnored in m_layersIgnoringProjectiles)
        {
            mask &= ~(1 << (layerIgnored & 0x1F));
        }

        return Physics.RaycastAll(ray, distance, mask);
    }

    /// <summary>
    /// To be used specifically in case we want to shoot through an object
    /// </summary>
    public static RaycastHit? raycastThrough(Ray ray, Collider wantedCollder)
    {
        // Makes at most ten casts, with no layer mask. Each cast that hits some other collider
        // restarts just past that hit. Null comes back if the ray meets nothing or if ten casts
        // pass without reaching the wanted collider.
        for (int i = 0; i < 10; ++i)
        {
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.collider == wantedCollder)
                {
                    return hit;
                }
                else
                {
                    ray = new Ray(hit.point + ray.direction * RayEpsilonToShootThrough, ray.direction);
                }
            }
            else
            {
                return null;
            }
        }

        return null;
    }
}
