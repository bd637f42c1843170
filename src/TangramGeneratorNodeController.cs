using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 关卡工具的格点. 依次点格点画出图形的轮廓, 点回起点时图形闭合.
/// </summary>
public class TangramGeneratorNodeController : MonoBehaviour
{
    private int row, col;

    public void init(int row, int col)
    {
        this.row = row;
        this.col = col;
        name = "Node" + row + "_" + col;
        setAsCurrentSelected(false);
    }

    public void setAsCurrentSelected(bool selected)
    {
        GetComponent<Image>().color = selected ? new Color(1f, 0.3f, 0.3f) : new Color(1f, 1f, 1f);
    }

    /// <summary>
    /// Adds this node as the next point (column, row) of the piece being drawn, with a line from
    /// the previous point; lineRenders gets one entry per point, null for a piece's first point.
    /// Clicking the first point again after at least three points closes the piece: its data is
    /// added and the next piece starts at the following point.
    /// </summary>
    void OnMouseDown()
    {
        TangramLevelGenerator2 generator = TangramLevelGenerator2.instance;
        if (generator.isZhangAiMode())
        {
            return;
        }

        List<Vector3> points = generator.selectPoints;
        int start = generator.pieceIndex[generator.pieceIndex.Count - 1];
        Vector3 point = new Vector3(col, row);
        GameObject line = null;

        if (points.Count > start)
        {
            Vector3 last = points[points.Count - 1];
            if (last == point || point == points[start] && points.Count - start < 3)
            {
                return;
            }

            TangramGeneratorNodeController lastNode = generator.nodes[(int)last.y][(int)last.x];
            lastNode.setAsCurrentSelected(false);

            line = Instantiate(generator.cellLinePrefab, generator.cellLines.transform);
            LineRenderer lineRenderer = line.GetComponent<LineRenderer>();
            lineRenderer.positionCount = 2;
            lineRenderer.SetPosition(0, lastNode.transform.position);
            lineRenderer.SetPosition(1, transform.position);
            lineRenderer.material.color = new Color(1f, 0f, 0f);
        }

        points.Add(point);
        generator.lineRenders.Add(line);

        if (points.Count - start > 3 && point == points[start])
        {
            generator.pieceDatas.Add(new TangramPieceData(points.GetRange(start, points.Count - 1 - start)));
            generator.pieceIndex.Add(points.Count);
            setAsCurrentSelected(false);
        }
        else
        {
            setAsCurrentSelected(true);
        }
    }
}
