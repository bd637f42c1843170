/*
 * Decides polygon winding from the summed edge terms (x2 − x1)(y2 + y1), which is negative when
 * the points run counter-clockwise.
 */
using UnityEngine;

public class SharpUtils
{

    public static bool PointsAreCounterClockwise(Vector2[] testPoints)
    {
        float sum = 0f;
        for (int i = 0; i < testPoints.Length; i++)
        {
            int next = (i + 1) % testPoints.Length;
            sum += (testPoints[next].x - testPoints[i].x) * (testPoints[next].y + testPoints[i].y);
        }
        return sum < 0;
    }
}
