using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns the outlines drawn in the level tool into piece data.
/// </summary>
public static class TangramLevelGenerator
{
    /// <summary>
    /// Splits an outline (grid points in order) into triangles by cutting off ears. Points on a
    /// straight edge are kept in the outline but make no triangle. Returns an empty array when
    /// the outline is not a simple polygon.
    /// </summary>
    public static int[] triangulate(List<Vector3> points)
    {
        float area = 0;
        List<int> remain = new List<int>();
        for (int i = 0; i < points.Count; i++)
        {
            Vector3 a = points[i], b = points[(i + 1) % points.Count];
            area += a.x * b.y - b.x * a.y;
            remain.Add(i);
        }

        List<int> triangles = new List<int>();
        if (Mathf.Abs(area) < 0.001f)
        {
            return triangles.ToArray();
        }

        while (remain.Count >= 3)
        {
            bool found = false;
            for (int i = 0; i < remain.Count && !found; i++)
            {
                int p = remain[(i + remain.Count - 1) % remain.Count], c = remain[i], n = remain[(i + 1) % remain.Count];
                Vector3 vp = points[p], vc = points[c], vn = points[n];
                float cross = (vc.x - vp.x) * (vn.y - vc.y) - (vc.y - vp.y) * (vn.x - vc.x);

                if (Mathf.Abs(cross) < 0.001f)
                {
                    remain.RemoveAt(i);
                    found = true;
                    break;
                }

                // A reflex corner, or another point inside the ear or on its cut, is no ear.
                bool ear = cross * area > 0;
                for (int k = 0; k < remain.Count && ear; k++)
                {
                    int q = remain[k];
                    ear = q == p || q == c || q == n ||
                        !TangramCheckCollision.IsPointInTriangle(points[q], vp, vc, vn) && !TangramCheckCollision.IsPointOnLine(points[q], vp, vn);
                }

                if (ear)
                {
                    triangles.Add(p);
                    triangles.Add(c);
                    triangles.Add(n);
                    remain.RemoveAt(i);
                    found = true;
                }
            }

            if (!found)
            {
                return new int[0];
            }
        }

        return triangles.ToArray();
    }

    /// <summary>
    /// Moves a drawn outline from grid points to offsets from the centre of the cell at the middle
    /// of its bounding box, and records that cell as the piece's target. It always starts from
    /// the drawn points, so saving again gives the same result.
    /// </summary>
    public static bool computeVertexs(TangramPieceData pieceData)
    {
        List<Vector3> points = pieceData.getPoints();
        if (pieceData.getTriangles().Length == 0)
        {
            return false;
        }

        float minX, maxX, minY, maxY;
        getBounds(points, out minX, out maxX, out minY, out maxY);

        int cx = (int)((minX + maxX) / 2), cy = (int)((minY + maxY) / 2);

        List<Vector3> vertexs = new List<Vector3>();
        for (int i = 0; i < points.Count; i++)
        {
            vertexs.Add(new Vector3(points[i].x - cx - 0.5f, points[i].y - cy - 0.5f, 0));
        }

        pieceData.setVertexs(vertexs);
        pieceData.setCenterIndex(cy * TangramAreaUtils.CELL_COUNT + cx);
        return true;
    }

    static void getBounds(List<Vector3> points, out float minX, out float maxX, out float minY, out float maxY)
    {
        minX = maxX = points[0].x;
        minY = maxY = points[0].y;
        for (int i = 1; i < points.Count; i++)
        {
            minX = Mathf.Min(minX, points[i].x);
            maxX = Mathf.Max(maxX, points[i].x);
            minY = Mathf.Min(minY, points[i].y);
            maxY = Mathf.Max(maxY, points[i].y);
        }
    }

    /// <summary>
    /// Sets the piece's bounding rectangle (in its own units) and its width and height in cells.
    /// </summary>
    public static void setPieceOutRectangle(TangramPieceData pieceData)
    {
        List<Vector3> vertexs = pieceData.getVertexs();
        float minX, maxX, minY, maxY;
        getBounds(vertexs, out minX, out maxX, out minY, out maxY);

        List<Vector3> rectangle = new List<Vector3>
        {
            new Vector3(minX, minY, 0), new Vector3(maxX, minY, 0), new Vector3(maxX, maxY, 0), new Vector3(minX, maxY, 0)
        };
        pieceData.setOutRectangle(rectangle, (int)(maxX - minX + 0.5f), (int)(maxY - minY + 0.5f));
    }
}
