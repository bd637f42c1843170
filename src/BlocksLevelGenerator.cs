using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Cell statuses, cutting a level into pieces, the board outline, and random levels for the tool.
/// </summary>
public class BlocksLevelGenerator : MonoBehaviour
{
    public const int STATUS_NO_CELL = -1;
    public const int STATUS_NOT_TAKED = 0;
    public const int STATUS_TAKED_START = 1;

    //每次生成的关卡数
    private const int GENERATE_COUNT = 10;
    //0 正方形, 1 缺四角, 2 十字, 3 中间有洞
    private const int SHAPE_COUNT = 4;

    // Directions 0..3: +x (column), +y (row), -x, -y; turning left adds one.
    private static readonly int[] DX = { 1, 0, -1, 0 };
    private static readonly int[] DY = { 0, 1, 0, -1 };

    /// <summary>
    /// One piece per status at or above STATUS_TAKED_START, in status order.
    /// </summary>
    public static List<BlocksPieceData> generatePieceData(BlocksLevelData levelData)
    {
        List<List<int>> cells = levelData.getCellsStatus();
        // status -> minRow, minCol, maxRow, maxCol
        SortedDictionary<int, int[]> bounds = new SortedDictionary<int, int[]>();
        for (int i = 0; i < cells.Count; i++)
        {
            for (int j = 0; j < cells[i].Count; j++)
            {
                int status = cells[i][j];
                if (status < STATUS_TAKED_START)
                    continue;
                int[] b;
                if (!bounds.TryGetValue(status, out b))
                    bounds[status] = b = new[] { i, j, i, j };
                b[0] = Math.Min(b[0], i);
                b[1] = Math.Min(b[1], j);
                b[2] = Math.Max(b[2], i);
                b[3] = Math.Max(b[3], j);
            }
        }
        List<BlocksPieceData> pieces = new List<BlocksPieceData>();
        foreach (KeyValuePair<int, int[]> pair in bounds)
        {
            int[] b = pair.Value;
            List<List<int>> pieceCells = new List<List<int>>();
            for (int i = b[0]; i <= b[2]; i++)
            {
                List<int> row = new List<int>();
                for (int j = b[1]; j <= b[3]; j++)
                    row.Add(cells[i][j] == pair.Key ? pair.Key : STATUS_NOT_TAKED);
                pieceCells.Add(row);
            }
            pieces.Add(new BlocksPieceData(pair.Key, b[0], b[1], pieceCells));
        }
        return pieces;
    }

    private static bool isBoardCell(List<List<int>> cells, int row, int col)
    {
        return row >= 0 && row < cells.Count && col >= 0 && col < cells[row].Count && cells[row][col] >= STATUS_TAKED_START;
    }

    /// <summary>
    /// The board's outline as closed paths (last point = first) from the board's start corner, one
    /// cell = getOneCellWidth(). The path of largest area (the outer edge) comes first, holes after.
    /// </summary>
    public static List<List<Vector3>> getBoardOutlines(List<List<int>> cells)
    {
        // Boundary edges keyed by start corner (column * 1000 + row), directed with the board on
        // their left: outer edges run anticlockwise, holes clockwise.
        Dictionary<int, List<int>> edges = new Dictionary<int, List<int>>();
        for (int r = 0; r < cells.Count; r++)
        {
            for (int c = 0; c < cells[r].Count; c++)
            {
                if (!isBoardCell(cells, r, c))
                    continue;
                if (!isBoardCell(cells, r - 1, c)) addEdge(edges, c, r, 0);
                if (!isBoardCell(cells, r, c + 1)) addEdge(edges, c + 1, r, 1);
                if (!isBoardCell(cells, r + 1, c)) addEdge(edges, c + 1, r + 1, 2);
                if (!isBoardCell(cells, r, c - 1)) addEdge(edges, c, r + 1, 3);
            }
        }

        float width = BlocksAreaUtils.instance.getOneCellWidth();
        List<List<Vector3>> paths = new List<List<Vector3>>();
        List<float> areas = new List<float>();
        foreach (int start in new List<int>(edges.Keys))
        {
            while (edges[start].Count > 0)
            {
                int key = start;
                int dir = edges[start][0];
                edges[start].RemoveAt(0);
                List<int> corners = new List<int>();
                List<int> dirs = new List<int>();
                while (dir >= 0)
                {
                    corners.Add(key);
                    dirs.Add(dir);
                    key += DX[dir] * 1000 + DY[dir];
                    List<int> outs = edges[key];
                    // Left turn first, so two cells touching only at a corner get paths of their own.
                    int next = -1;
                    for (int turn = 1; turn >= -1 && next < 0; turn--)
                    {
                        if (outs.Contains((dir + turn + 4) % 4))
                            next = (dir + turn + 4) % 4;
                    }
                    if (next >= 0)
                        outs.Remove(next);
                    dir = next;
                }

                // Only corners where the direction changes are kept.
                List<Vector3> path = new List<Vector3>();
                float area = 0;
                for (int i = 0; i < corners.Count; i++)
                {
                    if (dirs[i] != dirs[(i + dirs.Count - 1) % dirs.Count])
                        path.Add(new Vector3(corners[i] / 1000 * width, corners[i] % 1000 * width, 0));
                    int a = corners[i], b = corners[(i + 1) % corners.Count];
                    area += (a / 1000) * (b % 1000) - (b / 1000) * (a % 1000);
                }
                path.Add(path[0]);
                int index = 0;
                while (index < areas.Count && areas[index] >= Math.Abs(area))
                    index++;
                areas.Insert(index, Math.Abs(area));
                paths.Insert(index, path);
            }
        }
        return paths;
    }

    private static void addEdge(Dictionary<int, List<int>> edges, int x, int y, int dir)
    {
        int key = x * 1000 + y;
        if (!edges.ContainsKey(key))
            edges[key] = new List<int>();
        edges[key].Add(dir);
        // The end corner gets an entry too, so the trace can look it up.
        int end = key + DX[dir] * 1000 + DY[dir];
        if (!edges.ContainsKey(end))
            edges[end] = new List<int>();
    }

    /// <summary>
    /// Random levels of pieceCount pieces. shapeIndex picks the board shape (-1: a random one). Each
    /// level is a board cut into connected pieces, so it is solvable by construction.
    /// </summary>
    public List<BlocksLevelData> generate(int pieceCount, int shapeIndex)
    {
        List<BlocksLevelData> levels = new List<BlocksLevelData>();
        for (int n = 0; n < GENERATE_COUNT; n++)
        {
            int shape = shapeIndex < 0 ? Random.Range(0, SHAPE_COUNT) : shapeIndex % SHAPE_COUNT;
            BlocksLevelData levelData = new BlocksLevelData();
            levelData.setCellsStatus(generateCells(pieceCount, shape));
            levels.Add(levelData);
        }
        return levels;
    }

    private static bool inShape(int shape, int size, int i, int j)
    {
        int k = size / 3;
        switch (shape)
        {
            case 1:
                return !((i == 0 || i == size - 1) && (j == 0 || j == size - 1));
            case 2:
                return !((i < k || i >= size - k) && (j < k || j >= size - k));
            case 3:
                return !(Math.Abs(2 * i - size + 1) <= 1 && Math.Abs(2 * j - size + 1) <= 1);
            default:
                return true;
        }
    }

    private static List<List<int>> generateCells(int pieceCount, int shape)
    {
        // About four and a half cells a piece.
        int size = Math.Max(3, (int)Math.Round(Math.Sqrt(pieceCount * 4.5)));
        List<List<int>> cells = new List<List<int>>();
        List<int> free = new List<int>();
        for (int i = 0; i < size; i++)
        {
            List<int> row = new List<int>();
            for (int j = 0; j < size; j++)
            {
                bool isCell = inShape(shape, size, i, j);
                row.Add(isCell ? STATUS_NOT_TAKED : STATUS_NO_CELL);
                if (isCell)
                    free.Add(i * size + j);
            }
            cells.Add(row);
        }

        int[] sizes = new int[pieceCount];
        for (int p = 0; p < pieceCount; p++)
        {
            int index = Random.Range(0, free.Count);
            cells[free[index] / size][free[index] % size] = STATUS_TAKED_START + p;
            free.RemoveAt(index);
            sizes[p] = 1;
        }

        // Grow the smallest pieces first into free neighbouring cells, until the board is covered.
        List<int> candidates = new List<int>();
        List<int> owners = new List<int>();
        while (free.Count > 0)
        {
            candidates.Clear();
            owners.Clear();
            int best = int.MaxValue;
            foreach (int f in free)
            {
                for (int d = 0; d < 4; d++)
                {
                    int r = f / size + DY[d], c = f % size + DX[d];
                    if (!isBoardCell(cells, r, c))
                        continue;
                    int owner = cells[r][c];
                    if (sizes[owner - STATUS_TAKED_START] < best)
                    {
                        best = sizes[owner - STATUS_TAKED_START];
                        candidates.Clear();
                        owners.Clear();
                    }
                    if (sizes[owner - STATUS_TAKED_START] == best)
                    {
                        candidates.Add(f);
                        owners.Add(owner);
                    }
                }
            }
            int pick = Random.Range(0, candidates.Count);
            cells[candidates[pick] / size][candidates[pick] % size] = owners[pick];
            sizes[owners[pick] - STATUS_TAKED_START]++;
            free.Remove(candidates[pick]);
        }
        return cells;
    }
}
