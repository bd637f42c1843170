using UnityEngine;

/// <summary>
/// Geometry tests on the xy plane, with a small tolerance so that points that meet on the grid
/// count as equal. Edges that only touch are not a crossing, and a point on a triangle's edge is
/// not inside it, so pieces lying side by side never collide.
/// </summary>
public static class TangramCheckCollision
{
    const float EPS = 0.001f;

    // Signed distance of p from the line through a and b (positive on the left).
    static float side(Vector3 a, Vector3 b, Vector3 p)
    {
        float dx = b.x - a.x, dy = b.y - a.y;
        float len = Mathf.Sqrt(dx * dx + dy * dy);
        return len < EPS ? 0 : (dx * (p.y - a.y) - dy * (p.x - a.x)) / len;
    }

    static int sign(float d)
    {
        return d > EPS ? 1 : (d < -EPS ? -1 : 0);
    }

    public static bool IsPointEqual(Vector3 a, Vector3 b)
    {
        return Mathf.Abs(a.x - b.x) < EPS && Mathf.Abs(a.y - b.y) < EPS;
    }

    /// <summary>p lies on the segment ab, ends included.</summary>
    public static bool IsPointOnLine(Vector3 p, Vector3 a, Vector3 b)
    {
        if (IsPointEqual(p, a) || IsPointEqual(p, b))
        {
            return true;
        }
        return sign(side(a, b, p)) == 0 && !IsPointEqual(a, b)
            && Mathf.Min(a.x, b.x) - EPS <= p.x && p.x <= Mathf.Max(a.x, b.x) + EPS
            && Mathf.Min(a.y, b.y) - EPS <= p.y && p.y <= Mathf.Max(a.y, b.y) + EPS;
    }

    /// <summary>p lies strictly inside the triangle abc (not on its edges).</summary>
    public static bool IsPointInTriangle(Vector3 p, Vector3 a, Vector3 b, Vector3 c)
    {
        int s1 = sign(side(a, b, p)), s2 = sign(side(b, c, p)), s3 = sign(side(c, a, p));
        return s1 != 0 && s1 == s2 && s2 == s3;
    }

    /// <summary>The segments a1a2 and b1b2 meet, touching included.</summary>
    public static bool IsIntersecting(Vector3 a1, Vector3 a2, Vector3 b1, Vector3 b2)
    {
        return IsIntersectingAlternative(a1, a2, b1, b2)
            || IsPointOnLine(a1, b1, b2) || IsPointOnLine(a2, b1, b2)
            || IsPointOnLine(b1, a1, a2) || IsPointOnLine(b2, a1, a2);
    }

    /// <summary>The segments cross properly: each strictly separates the other's ends.</summary>
    public static bool IsIntersectingAlternative(Vector3 a1, Vector3 a2, Vector3 b1, Vector3 b2)
    {
        return sign(side(a1, a2, b1)) * sign(side(a1, a2, b2)) < 0
            && sign(side(b1, b2, a1)) * sign(side(b1, b2, a2)) < 0;
    }
}
