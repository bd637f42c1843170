using System;
using System.Collections.Generic;

/// <summary>
/// A Tangram level: the pieces the player places, obstacle pieces fixed on the board, and the
/// board's size in cells (0 in older levels, read as TangramAreaUtils.OLD_CELL_COUNT).
/// </summary>
[Serializable]
public class LevelData
{
    public int cellCount;
    public List<TangramPieceData> pieces = new List<TangramPieceData>();
    public List<TangramPieceData> obstaclePieces = new List<TangramPieceData>();

    // 运行时: 图块最大跨度(格), 托盘的缩放按它算
    private int maxCells;

    public int getCellCount()
    {
        return cellCount;
    }

    public void setCellCount(int cellCount)
    {
        this.cellCount = cellCount;
    }

    public List<TangramPieceData> getPieces()
    {
        return pieces;
    }

    public void setPieces(List<TangramPieceData> pieces)
    {
        this.pieces = pieces;
    }

    public List<TangramPieceData> getObstaclePieces()
    {
        return obstaclePieces;
    }

    public void setObstaclePieces(List<TangramPieceData> obstaclePieces)
    {
        this.obstaclePieces = obstaclePieces;
    }

    public int getMaxCells()
    {
        return maxCells;
    }

    public void setMaxCells(int maxCells)
    {
        this.maxCells = maxCells;
    }
}
