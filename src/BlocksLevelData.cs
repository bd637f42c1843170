using System.Collections.Generic;

/// <summary>
/// One level: a square grid [row][column], row 0 at the bottom. STATUS_NO_CELL marks a cell that
/// is not part of the board; every other cell holds the number (from STATUS_TAKED_START) of the
/// piece covering it in the solution.
/// </summary>
public class BlocksLevelData
{
    public List<List<int>> cellsStatus;

    public List<List<int>> getCellsStatus()
    {
        return cellsStatus;
    }

    public void setCellsStatus(List<List<int>> cellsStatus)
    {
        this.cellsStatus = cellsStatus;
    }
}
