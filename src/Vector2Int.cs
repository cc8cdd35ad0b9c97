/*
 * Integer 2D point with value equality: Equals and the == and != operators compare both fields,
 * and min and max return new values without changing this one.
 */
using UnityEngine;

public struct Vector2Int
{
    public int x, y;

    public Vector2Int(int a_x, int a_y)
    {
        x = a_x;
        y = a_y;
    }

    public override bool Equals(object obj)
    {
        if (!(obj is Vector2Int))
            return false;
        Vector2Int other = (Vector2Int)obj;
        return other.x == x && other.y == y;
    }

    public override int GetHashCode()
    {
        // Different points can share a hash, for example (13, 0) and (0, 7) both give 91; Equals
        // still tells them apart.
        return x * 7 + y * 13;
    }

    public override string ToString()
    {
        return string.Format("(" + x.ToString() + ", " + y.ToString() + ")");
    }

    public static Vector2Int round(Vector2 v)
    {
        // Each component is rounded with Mathf.RoundToInt, which rounds halves to the even number.
        return new Vector2Int(Mathf.RoundToInt(v.x), Mathf.RoundToInt(v.y));
    }

    public Vector2Int max(int a_x, int a_y)
    {
        return new Vector2Int(Mathf.Max(x, a_x), Mathf.Max(y, a_y));
    }

    public Vector2Int min(int a_x, int a_y)
    {
        return new Vector2Int(Mathf.Min(x, a_x), Mathf.Min(y, a_y));
    }

    public static bool operator ==(Vector2Int a, Vector2Int b)
    {
        return a.x == b.x && a.y == b.y;
    }

    public static bool operator !=(Vector2Int a, Vector2Int b)
    {
        return !(a == b);
    }
}
