/*
 * Checks the Blocks board rules on a BlocksAreaUtils built in the constructor, with no game scene.
 * The board is a 900-unit panel whose pivot is its corner, split into 9 cells. Dispose destroys
 * the board and restores the static instance and cell count. The tests check that positions round
 * to cells and back, rebuild each generated piece against its board, and compare outlines as sets
 * of corners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The Blocks rules on a board of their own: 3 to 9 cells of 100 units, its start corner at (0, 0).
public class BlocksRulesTests : IDisposable
{
    /// <summary>
    /// Field initializers run before the constructor body, so these are saved before the new
    /// board's BlocksAreaUtils replaces them.
    /// </summary>
    readonly int cellCount = BlocksAreaUtils.CELL_COUNT;
    readonly BlocksAreaUtils previous = BlocksAreaUtils.instance;
    readonly GameObject board;

    public BlocksRulesTests()
    {
        GameRun.Home();
        var panel = new GameObject("gameAreaPanel");
        var rect = (RectTransform)panel.transform;
        // A corner pivot puts the board start at (0, 0); 900 units over 9 cells gives the 100-unit
        // cells the cases below use.
        rect.pivot = Vector2.zero;
        rect.sizeDelta = new Vector2(900, 900);
        board = new GameObject("board");
        // The board stays inactive while the component is added, so Unity runs its Awake and
        // OnEnable only on activation, after gameAreaPanel is set.
        board.SetActive(false);
        var area = board.AddComponent<BlocksAreaUtils>();
        area.gameAreaPanel = panel;
        panel.transform.SetParent(board.transform);
        board.SetActive(true);
        area.setCellCount(9);
    }

    public void Dispose()
    {
        UnityEngine.Object.Destroy(board);
        BlocksAreaUtils.instance = previous;
        BlocksAreaUtils.CELL_COUNT = cellCount;
        // Object.Destroy takes effect at the end of a frame, so one frame runs before the next
        // test builds its board.
        Host.Frames(1);
    }

    [Theory]
    [InlineData(40, 60, 1, 0)]
    [InlineData(-40, -60, -1, 0)]
    [InlineData(-120, -160, -2, -1)]
    [InlineData(-249, 251, 3, -2)]
    [InlineData(849, 851, 9, 8)]
    public void APositionRoundsToTheNearestCellOnEitherSideOfTheBoardStart(float x, float y, int row, int col)
    {
        // Row comes from y and column from x, each divided by 100 and rounded: (-249, 251) gives
        // -2.49 and 2.51, so column -2 and row 3; cells off the board come back unclamped.
        Assert.Equal(new Vector2(row, col), BlocksAreaUtils.instance.getPositionCellIndex(new Vector3(x, y, 0)));
        // a piece's pivot is its bottom-centre: a 300-wide piece is measured from its left edge
        Assert.Equal(new Vector2(row, col), BlocksAreaUtils.instance.getPositionCellIndex(new Vector3(x + 150, y, 0), 300));
        // and a cell maps back to its corner
        Assert.Equal(new Vector3(col * 100, row * 100, 0), BlocksAreaUtils.instance.getCellPosition(new Vector2(row, col)));
    }

    [Theory]
    [InlineData(3, -1)]
    [InlineData(5, 0)]
    [InlineData(8, 1)]
    [InlineData(12, 2)]
    [InlineData(18, 3)]
    public void GeneratedLevelsAreBoardsCutIntoTheAskedNumberOfConnectedPiecesThatFillThemExactly(int pieceCount, int shape)
    {
        var levels = board.AddComponent<BlocksLevelGenerator>().generate(pieceCount, shape);
        Assert.NotEmpty(levels);
        foreach (var level in levels)
        {
            var cells = level.getCellsStatus();
            int size = cells.Count;
            // The board must be square, and each cell is either no cell or a piece number from 1
            // to pieceCount.
            Assert.All(cells, r => Assert.Equal(size, r.Count));
            Assert.All(cells.SelectMany(r => r), s => Assert.True(s == BlocksLevelGenerator.STATUS_NO_CELL || s >= 1 && s <= pieceCount));

            // every piece put at its place covers its own cells of the board, and all of them
            var pieces = BlocksLevelGenerator.generatePieceData(level);
            Assert.Equal(pieceCount, pieces.Count);
            var covered = new HashSet<(int, int)>();
            foreach (var piece in pieces)
            {
                var own = new List<(int, int)>();
                // The piece's grid is laid at its correct row and column; only cells holding its
                // own index count, and the rest of its bounding grid is empty.
                for (int i = 0; i < piece.getRowCount(); i++)
                    for (int j = 0; j < piece.getColumnCount(); j++)
                        if (piece.getCellsStatus()[i][j] == piece.getPieceIndex())
                            own.Add((piece.getCorrectRow() + i, piece.getCorrectColumn() + j));
                Assert.All(own, c => Assert.Equal(piece.getPieceIndex(), cells[c.Item1][c.Item2]));
                // Add returns false for a cell already claimed, so overlapping pieces fail here.
                Assert.All(own, c => Assert.True(covered.Add(c)));
                Assert.True(Connected(own), "piece " + piece.getPieceIndex() + " is in parts");
            }
            // Every own cell already matched the board, so equal counts mean no taken board cell
            // is left uncovered.
            Assert.Equal(cells.SelectMany(r => r).Count(s => s >= BlocksLevelGenerator.STATUS_TAKED_START), covered.Count);
        }
    }

    static bool Connected(List<(int, int)> cells)
    {
        // Flood fill over side neighbours from the first cell, so cells touching only at a corner
        // count as parts; the list must hold a cell.
        var seen = new HashSet<(int, int)> { cells[0] };
        var todo = new Stack<(int, int)>(seen);
        while (todo.Count > 0)
        {
            var (r, c) = todo.Pop();
            foreach (var n in new[] { (r + 1, c), (r - 1, c), (r, c + 1), (r, c - 1) })
                if (cells.Contains(n) && seen.Add(n)) todo.Push(n);
        }
        return seen.Count == cells.Count;
    }

    [Fact]
    public void TheBoardOutlineIsItsOuterEdgeFirstThenEachHoleAndCornerTouchingCellsApart()
    {
        // Three cells over 900 units makes each cell 300 units wide.
        BlocksAreaUtils.instance.setCellCount(3);
        const int X = BlocksLevelGenerator.STATUS_NO_CELL;
        // a 3x3 ring: the outer square, then the hole
        var ring = BlocksLevelGenerator.getBoardOutlines(Grid(new[] { 1, 1, 2 }, new[] { 1, X, 2 }, new[] { 3, 3, 2 }));
        Assert.Equal(2, ring.Count);
        Assert.Equal(Square(0, 900), Corners(ring[0]));
        Assert.Equal(Square(300, 600), Corners(ring[1]));
        Assert.All(ring, path => Assert.Equal(path[0], path[path.Count - 1]));
        // two cells meeting only at a corner are outlined one by one
        var diagonal = BlocksLevelGenerator.getBoardOutlines(Grid(new[] { 1, X, X }, new[] { X, 2, X }, new[] { X, X, X }));
        Assert.Equal(new[] { Square(0, 300), Square(300, 600) }, diagonal.Select(Corners).OrderBy(c => c.Min()).ToArray());
    }

    static List<List<int>> Grid(params int[][] rows)
    {
        return rows.Select(r => r.ToList()).ToList();
    }

    static string[] Square(int from, int to)
    {
        return new[] { from + "," + from, from + "," + to, to + "," + from, to + "," + to };
    }

    // A closed path's corners, in no particular order.
    static string[] Corners(List<Vector3> path)
    {
        // The last point repeats the first, so it is dropped; rounding keeps float noise out of
        // the string match.
        return path.Take(path.Count - 1).Select(p => Mathf.RoundToInt(p.x) + "," + Mathf.RoundToInt(p.y)).OrderBy(s => s).ToArray();
    }
}
