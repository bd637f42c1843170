using System.Collections.Generic;

/// <summary>
/// One piece cut from a level: its bounding box [row][column] holds the piece index in its own
/// cells and STATUS_NOT_TAKED elsewhere; [0][0] belongs on board cell (correctRow, correctColumn).
/// </summary>
public class BlocksPieceData
{
    private int pieceIndex;
    private int correctRow;
    private int correctColumn;
    private List<List<int>> cellsStatus;

    public BlocksPieceData(int pieceIndex, int correctRow, int correctColumn, List<List<int>> cellsStatus)
    {
        this.pieceIndex = pieceIndex;
        this.correctRow = correctRow;
        this.correctColumn = correctColumn;
        this.cellsStatus = cellsStatus;
    }

    public int getPieceIndex()
    {
        return pieceIndex;
    }

    public int getCorrectRow()
    {
        return correctRow;
    }

    public int getCorrectColumn()
    {
        return correctColumn;
    }

    public List<List<int>> getCellsStatus()
    {
        return cellsStatus;
    }

    public int getRowCount()
    {
        return cellsStatus.Count;
    }

    public int getColumnCount()
    {
        return cellsStatus[0].Count;
    }
}
