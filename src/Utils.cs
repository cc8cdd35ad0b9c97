/*
 * Small helpers: random sampling, range mapping and clamped lerps, XZ-plane distances, destruction
 * of Unity objects, GL debug drawing and string formatters. The only shared state is a full-screen
 * material, created on first use, and a flag that limits the small-screen warning to one log per
 * run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Utils
{
    private static Material m_materialFullScreen;
    private static bool m_warningScreenSizeSmallDone = false;

    /// <summary>
    /// Returns a point on the circle of the given radius in the XZ plane at y 0; angle 0 gives (0,
    /// 0, radius).
    /// </summary>
    public static Vector3 RandomOnCircle(float radius)
    {
        var randomAngle = UnityEngine.Random.Range(0f, 2f * Mathf.PI);

        return new Vector3(
            Mathf.Sin(randomAngle) * radius,
            0,
            Mathf.Cos(randomAngle) * radius);
    }

    public static Quaternion QuaternionEuler(float x, float y, float z)
    {
        // Returns the exact identity when all three angles are close to zero, instead of the
        // result of Quaternion.Euler.
        if (Mathf.Approximately(x, 0f) && Mathf.Approximately(y, 0f) && Mathf.Approximately(z, 0f))
            return Quaternion.identity;
        else
            return Quaternion.Euler(x, y, z);
    }

    public static Quaternion QuaternionEuler(Vector3 v)
    {
        return QuaternionEuler(v.x, v.y, v.z);
    }

    public static uint Max(uint a, uint b)
    {
        return a > b ? a : b;
    }

    public static TKey AnyKey<TKey, TValue>(Dictionary<TKey, TValue> dictionary)
    {
        // Range(0, Count) yields 0..Count-1, and the +1 makes the enumerator advance 1..Count
        // times, landing on the key at that count minus one.
        int randomIndex = UnityEngine.Random.Range(0, dictionary.Count) + 1;
        var e = dictionary.Keys.GetEnumerator();
        for (int i = 0; i < randomIndex; i++)
            e.MoveNext();
        return e.Current;
    }

    public static TValue NthValue<TKey, TValue>(Dictionary<TKey, TValue> dictionary, int index)
    {
        var e = dictionary.Values.GetEnumerator();
        // Advances index + 1 times, so Current is the value at position index in the dictionary's
        // enumeration order.
        for (int i = 0; i <= index; i++)
            e.MoveNext();
        return e.Current;
    }

    public static T RandomItem<T>(List<T> list)
    {
        int randomIndex;
        return RandomItem(list, out randomIndex);
    }

    public static T RandomItem<T>(List<T> list, out int index)
    {
        // As in AnyKey, the enumerator advances index times and the returned item sits at position
        // index - 1, so the out value runs from 1 to Count.
        index = UnityEngine.Random.Range(0, list.Count) + 1;
        var e = list.GetEnumerator();
        for (int i = 0; i < index; i++)
            e.MoveNext();
        return e.Current;
    }

    public static T QueuePeekSecond<T>(Queue<T> queue)
    {
        // Two MoveNext calls leave Current on the second element in dequeue order, and nothing is
        // removed.
        var e = queue.GetEnumerator();
        e.MoveNext();
        e.MoveNext();
        return e.Current;
    }

    public static void Assert(bool condition, string message = "Assertion failed")
    {
        if (!condition)
            throw new System.Exception(message);
    }

    public static void destroySmart<T>(ref T obj) where T : UnityEngine.Object
    {
        if (obj != null)
        {
            // Destroy is meant for play mode, so edit mode uses DestroyImmediate. Either way the
            // caller's reference is set to null through ref.
            if (!Application.isPlaying)
                UnityEngine.Object.DestroyImmediate(obj);
            else
                UnityEngine.Object.DestroyObject(obj);

            obj = null;
        }
    }

    public static void destroySmartTexture2D(ref Texture2D obj)
    {
        if (obj != null)
        {
            if (!Application.isPlaying)
                UnityEngine.Object.DestroyImmediate(obj);
            else
                UnityEngine.Object.Destroy(obj);

            obj = null;
        }
    }

    public static float MapRange(float sourceVal,
        MinMax sourceRange,
        float destBegin, float destEnd)
    {
        return MapRange(sourceVal, sourceRange.Min, sourceRange.Max, destBegin, destEnd);
    }

    public static float MapRange(float sourceVal,
        float sourceBegin, float sourceEnd,
        float destBegin, float destEnd)
    {
        // Linear map with no clamping. Example: 5 in 0..10 mapped to 100..200 gives 0.5 * 100 +
        // 100 = 150, and 15 gives 250. Equal source ends divide by zero.
        float range = (sourceVal - sourceBegin) / (sourceEnd - sourceBegin);
        return range * (destEnd - destBegin) + destBegin;
    }

    public static Vector3 MapRange(float sourceVal,
        float sourceBegin, float sourceEnd,
        Vector3 destBegin, Vector3 destEnd)
    {
        float range = (sourceVal - sourceBegin) / (sourceEnd - sourceBegin);
        return range * (destEnd - destBegin) + destBegin;
    }

    public static float MapRangeClamp(float sourceVal,
        float sourceBegin, float sourceEnd,
        float destBegin, float destEnd)
    {
        // Clamps the mapped value to destBegin..destEnd, so 15 in 0..10 mapped to 100..200 gives
        // 200.
        return Mathf.Clamp(MapRange(sourceVal, sourceBegin, sourceEnd, destBegin, destEnd), destBegin, destEnd);
    }

    public static float MapRangeClamp(float sourceVal,
        MinMax sourceRange,
        float destBegin, float destEnd)
    {
        return MapRangeClamp(sourceVal, sourceRange.Min, sourceRange.Max, destBegin, destEnd);
    }

    /// <summary>
    /// Expects from &lt;= to, because the clamp takes them as min and max; LerpClampInversed takes
    /// the bounds the other way round, for from &gt;= to.
    /// </summary>
    public static float LerpClamp(float from, float to, float t)
    {
        // To avoid float errors
        return Mathf.Clamp(Mathf.Lerp(from, to, t), from, to);
    }

    public static float LerpClampInversed(float from, float to, float t)
    {
        // To avoid float errors
        return Mathf.Clamp(Mathf.Lerp(from, to, t), to, from);
    }

    public static uint Min(uint a, uint b)
    {
        return a >= b ? b : a;
    }

    public static GameObject GameObjectFind(string name, bool nullWhenMissing = false)
    {
        GameObject obj = GameObject.Find(name);
        // Throws when no object has that name, unless nullWhenMissing is set, in which case null
        // comes back.
        if (obj == null && !nullWhenMissing)
        {
            throw new System.Exception("GameObject " + name + " not found");
        }

        return obj;
    }

    /// <summary>
    /// Ignores y, giving the squared horizontal distance; Distance2D returns its square root.
    /// </summary>
    public static float SqrDistance2D(Vector3 v1, Vector3 v2)
    {
        float dx = v1.x - v2.x;
        float dz = v1.z - v2.z;
        return dx * dx + dz * dz;
    }

    public static float Distance2D(Vector3 v1, Vector3 v2)
    {
        float dx = v1.x - v2.x;
        float dz = v1.z - v2.z;
        return Mathf.Sqrt(dx * dx + dz * dz);
    }

    public static float randomGauss(float stdDev)
    {
        float u1 = UnityEngine.Random.Range(0f, 1f);
        float u2 = UnityEngine.Random.Range(0f, 1f);

        // A Box-Muller sample from a standard normal, clamped to -1..1, so the result never
        // exceeds stdDev in size.
        float val = Mathf.Sqrt(-2.0f * Mathf.Log(u1)) * Mathf.Sin(2.0f * Mathf.PI * u2);
        val = Mathf.Max(-1f, Mathf.Min(1f, val));

        return stdDev * val;
    }

    // The sum is clamped to the -1..1 range before being scaled by stdDev and shifted by mean
    public static float stupidGauss(float stdDev, float mean)
    { 
        // The sum of four uniforms spans -4..4.
        float val = UnityEngine.Random.Range(-1f, 1f) + UnityEngine.Random.Range(-1f, 1f) + UnityEngine.Random.Range(-1f, 1f) + UnityEngine.Random.Range(-1f, 1f);
        val = Mathf.Max(-1f, Mathf.Min(1f, val));
        return val * stdDev + mean;
    }

    /// <summary>
    /// Rotates the direction by a gauss distributed angle within the spread, around a random axis
    /// </summary>
    public static Vector3 skewDirection(Vector3 direction, float spreadAngle)
    {
        Vector3 result = direction;
        // A point within radius 10 becomes (x, y, 1) normalized, an axis up to about 84 degrees
        // from +Z. FromToRotation turns it so that +Z lines up with direction, and the direction
        // is then rotated about that axis by randomGauss(spreadAngle / 2) degrees.
        Vector2 spreadCirclePoint = 10 * UnityEngine.Random.insideUnitCircle;
        Vector3 spreadVector = new Vector3(spreadCirclePoint.x, spreadCirclePoint.y, 1).normalized;
        Quaternion spreadQ = Quaternion.AngleAxis(Utils.randomGauss(spreadAngle / 2), Quaternion.FromToRotation(new Vector3(0, 0, 1), result) * spreadVector);
        result = spreadQ * result;
        return result;
    }

    // alternatives for Debug.DrawLine for in-game debugging with GL, drawn as thick quads

    public static void debugThickLine(Vector3 v1, Vector3 v2)
    {
        debugThickLine(v1, v2, Vector3.up * 0.25f);
    }

    public static void debugThickLine(Vector3 v1, Vector3 v2, Vector3 thickness)
    {
        // Emits two four-vertex quads over the same corners, the second in reverse order so that
        // one faces each way; the calls belong inside GL.Begin(GL.QUADS) and GL.End.
        GL.Vertex(v1 + thickness);
        GL.Vertex(v2 + thickness);
        GL.Vertex(v2 - thickness);
        GL.Vertex(v1 - thickness);
        GL.Vertex(v1 - thickness);
        GL.Vertex(v2 - thickness);
        GL.Vertex(v2 + thickness);
        GL.Vertex(v1 + thickness);
    }

    public static bool randomBool()
    {
        // Integer Range excludes its upper bound, so it yields 0 or 1 with equal chance.
        return !(UnityEngine.Random.Range(0, 2) == 0);
    }

    public static bool Approximately(Vector3 a, Vector3 b)
    {
        return Mathf.Approximately(a.x, b.x) && Mathf.Approximately(a.y, b.y) && Mathf.Approximately(a.z, b.z);
    }

    public static Vector3 multiplyComponentWise(Vector3 a, Vector3 b)
    {
        return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    }

    public static void drawFullScreenQuad(Texture tex)
    {
        // Created on the first call and cached in the static field for later calls.
        if (m_materialFullScreen == null)
            m_materialFullScreen = new Material(Shader.Find("Lets Hunt/Camera/Game Background"));

        GL.PushMatrix();
        GL.LoadIdentity();
        // Sets pixel coordinates with y 0 at the top, matching the Rect passed to DrawTexture;
        // PushMatrix and PopMatrix restore the previous matrices.
        GL.LoadPixelMatrix(0, Screen.width, Screen.height, 0);
        if (tex != null)
            Graphics.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), tex, 0, 0, 0, 0, m_materialFullScreen);
        GL.PopMatrix();
    }

    public static string listToString<T>(string name, List<T> list)
    {
        string text = string.Empty;
        // A null list gives an empty string; otherwise the result looks like "xs: [1, 2] ", with a
        // trailing space as optionalToString also leaves.
        if (list != null)
        {
            text += name + ": [";
            for (int i = 0; i < list.Count; ++i)
            {
                text += list[i];
                if (i < list.Count - 1)
                    text += ", ";
            }
            text += "] ";
        }
        return text;
    }

    public static string optionalToString<T>(string name, T? optional) where T : struct
    {
        string text = string.Empty;
        if (optional.HasValue)
        {
            text += name + ": " + optional.Value + " ";
        }
        return text;
    }

    public static bool checkScreenSizeSensible()
    {
        // False when either side is under 100 pixels. The log is written only the first time,
        // tracked by the static flag.
        bool optimal = !(Screen.width < 100 || Screen.height < 100);
        if (!optimal && !m_warningScreenSizeSmallDone)
        {
            Debug.Log("(Normal under pause on WebGL) Screen size very small when OnGUI is called: " + Screen.width + " x " + Screen.height);
            m_warningScreenSizeSmallDone = true;
        }
        return optimal;
    }
}
