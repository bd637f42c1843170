using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One piece of a Tangram level. vertexs is the outline in order, in cells, relative to the centre
/// of the piece's centre cell (centerIndex = row * cellCount + column, rows counted from the
/// bottom); triangles are index triples into vertexs. In the level tool getVertexs gives the drawn
/// grid points, which a click is tested against; TangramLevelGenerator.computeVertexs writes the
/// offsets that are saved.
/// </summary>
[Serializable]
public class TangramPieceData
{
    public List<Vector3> vertexs = new List<Vector3>();
    public int[] triangles = new int[0];
    public int centerIndex;
    public bool isObstacle;

    // 关卡工具里点下的格点(列, 行), 不保存
    private List<Vector3> points;

    // 运行时: 外接矩形和它占的格数
    private List<Vector3> outRectangleVertexs = new List<Vector3>();
    private int horCells, verCells;

    public TangramPieceData()
    {
    }

    public TangramPieceData(List<Vector3> points)
    {
        this.points = points;
        vertexs = new List<Vector3>(points);
        triangles = TangramLevelGenerator.triangulate(points);
    }

    public List<Vector3> getPoints()
    {
        return points;
    }

    public List<Vector3> getVertexs()
    {
        return points ?? vertexs;
    }

    public void setVertexs(List<Vector3> vertexs)
    {
        this.vertexs = vertexs;
    }

    public int[] getTriangles()
    {
        return triangles;
    }

    public int getCenterIndex()
    {
        return centerIndex;
    }

    public void setCenterIndex(int centerIndex)
    {
        this.centerIndex = centerIndex;
    }

    public bool getIsObstacle()
    {
        return isObstacle;
    }

    public void setIsObstacle(bool isObstacle)
    {
        this.isObstacle = isObstacle;
    }

    public List<Vector3> getOutRectangleVertexs()
    {
        return outRectangleVertexs;
    }

    public void setOutRectangle(List<Vector3> vertexs, int horCells, int verCells)
    {
        outRectangleVertexs = vertexs;
        this.horCells = horCells;
        this.verCells = verCells;
    }

    public int getHorCells()
    {
        return horCells;
    }

    public int getVerCells()
    {
        return verCells;
    }
}
