/*
 * Runs the level editor screen. It lays out a (CELL_COUNT + 1)-square grid of node controllers,
 * draws grid lines between neighbouring nodes, and turns the collected pieces into a LevelData
 * that it passes back to TangramLevelSelector. init clears pieces, points, outlines and grid
 * children, then rebuilds the nodes. It defers line drawing by 0.2 s through Invoke, so node
 * positions are read only after that delay. The public lists selectPoints, lineRenders, pieceIndex
 * and pieceDatas are shared state that TouchManager reads and changes for undo and obstacle
 * marking. The static instance is set in Awake and cleared in OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TangramLevelGenerator2 : MonoBehaviour
{
    /// <summary>
    /// TouchManager reaches the editor only through this field.
    /// </summary>
    public static TangramLevelGenerator2 instance;

    /// <summary>
    /// Shows the 1-based number of the level being modified.
    /// </summary>
    public Text level;

    public Text toast;

    public Text cellCountView;

    /// <summary>
    /// Obstacle-mode switch read by isZhangAiMode; init turns it off.
    /// </summary>
    public Toggle zhangai;

    public InputField input1;

    public InputField input2;

    public GameObject nodePrefab;

    public GameObject cellLinePrefab;

    public GameObject cells;

    public GameObject cellLines;

    /// <summary>
    /// Indexed nodes[i][j], with i taken from init's outer loop. Both indexes run from 0 to
    /// CELL_COUNT inclusive, e.g. 11 by 11 nodes for 10 cells. TouchManager indexes it as
    /// nodes[y][x].
    /// </summary>
    public List<List<TangramGeneratorNodeController>> nodes = new List<List<TangramGeneratorNodeController>>();

    public List<TangramPieceData> pieceDatas = new List<TangramPieceData>();

    /// <summary>
    /// Grid points picked so far, in order; TouchManager casts their x and y to integer grid
    /// coordinates.
    /// </summary>
    public List<Vector3> selectPoints = new List<Vector3>();

    public List<GameObject> lineRenders = new List<GameObject>();

    /// <summary>
    /// Start position in selectPoints of each piece, in ascending order; init seeds it with 0.
    /// </summary>
    public List<int> pieceIndex = new List<int>();

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    void Start()
    {
        LogUtil.Log("=====modify start");
        // Resets the shared cell count before building, so each opening starts from the default
        // grid.
        TangramAreaUtils.Instance.setCellCount(TangramAreaUtils.OLD_CELL_COUNT);
        cellCountView.text = "";
        init();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Unity calls OnEnable before Start on first activation, so init runs twice then.
    /// </summary>
    private void OnEnable()
    {
        TangramAreaUtils.Instance.setCellCount(TangramAreaUtils.OLD_CELL_COUNT);
        cellCountView.text = "";
        init();
    }

    private void init()
    {
        // modifyIndex is 0-based; the label shows it plus one.
        level.text ="当前修改序号: " + (TangramLevelSelector.instance.modifyIndex + 1);
        pieceIndex.Clear();

        pieceDatas.Clear();
        selectPoints.Clear();
        zhangai.isOn = false;
        for (int i = 0; i < lineRenders.Count; i++)
        {
            Destroy(lineRenders[i]);
        }
        lineRenders.Clear();

        // Destroy takes effect at the end of the frame, so destroying children while iterating
        // over the transform does not disturb the loop.
        foreach (Transform child in cells.transform)
        {
            Destroy(child.gameObject);
        }

        nodes.Clear();

        foreach (Transform child in cellLines.transform)
        {
            Destroy(child.gameObject);
        }
        // Splits 990 units among CELL_COUNT + 1 nodes per row: 10 cells give 990 / 11 = 90 per
        // node.
        cells.GetComponent<GridLayoutGroup>().cellSize = new Vector2(990f / (TangramAreaUtils.CELL_COUNT + 1), 990f / (TangramAreaUtils.CELL_COUNT + 1));
        if (nodes.Count <= 0)
        {
            for (int i = 0; i <= TangramAreaUtils.CELL_COUNT; i++)
            {
                for (int j = 0; j <= TangramAreaUtils.CELL_COUNT; j++)
                {
                    if (nodes.Count <= i)
                    {
                        nodes.Add(new List<TangramGeneratorNodeController>());
                    }

                    List<TangramGeneratorNodeController> row = nodes[i];

                    // Nodes are created row by row under cells, and init(i, j) gives each one its
                    // indexes.
                    GameObject node = GameObject.Instantiate<GameObject>(nodePrefab, cells.transform);
                    TangramGeneratorNodeController controller = node.GetComponent<TangramGeneratorNodeController>();
                    controller.init(i, j);
                    row.Add(controller);

                }
            }
        }
        else
        {
            for (int i = 0; i <= TangramAreaUtils.CELL_COUNT; i++)
            {
                for (int j = 0; j <= TangramAreaUtils.CELL_COUNT; j++)
                {
                    nodes[i][j].setAsCurrentSelected(false);
                }
            }
        }



        // pieceIndex is seeded with 0, so the first piece starts at point 0.
        Invoke("initData", 0.2f);
        pieceIndex.Add(0);
    }

    /// <summary>
    /// Takes the centre from the world corners: the mean x of top-right and top-left, and the mean
    /// y of top-left and bottom-left. Corners spanning x 0..4 and y 0..2 give (2, 1, 0).
    /// </summary>
    public Vector3 getWorldPos(RectTransform transform)
    {
        Vector3[] worldCorners = new Vector3[4];

        transform.GetWorldCorners(worldCorners);

        return new Vector3((worldCorners[2].x + worldCorners[1].x) / 2, (worldCorners[1].y + worldCorners[0].y) / 2);
    }

    /// <summary>
    /// Draws a line from each node to every neighbour that exists, so each inner edge is drawn
    /// twice, once from each end. For 10 cells there are 220 edges and 440 line objects, all under
    /// cellLines, which init clears.
    /// </summary>
    private void initData()
    {
        LogUtil.Log("=====initData start");
        for (int x = 0; x <= TangramAreaUtils.CELL_COUNT; x++)
        {
            for (int y = 0; y <= TangramAreaUtils.CELL_COUNT; y++)
            {
                if (x != 0)
                {
                    GameObject go = GameObject.Instantiate<GameObject>(cellLinePrefab, cellLines.transform);
                    LineRenderer lineRenderer = go.GetComponent<LineRenderer>();
                    lineRenderer.positionCount = 2;
                    lineRenderer.SetPosition(0, this.nodes[x][y].transform.position);
                    lineRenderer.SetPosition(1, this.nodes[x - 1][y].transform.position);
                }

                if (x != TangramAreaUtils.CELL_COUNT)
                {
                    GameObject go = GameObject.Instantiate<GameObject>(cellLinePrefab, cellLines.transform);
                    LineRenderer lineRenderer = go.GetComponent<LineRenderer>();
                    lineRenderer.positionCount = 2;
                    lineRenderer.SetPosition(0, this.nodes[x][y].transform.position);
                    lineRenderer.SetPosition(1, this.nodes[x + 1][y].transform.position);
                }

                if (y != 0)
                {
                    GameObject go = GameObject.Instantiate<GameObject>(cellLinePrefab, cellLines.transform);
                    LineRenderer lineRenderer = go.GetComponent<LineRenderer>();
                    lineRenderer.positionCount = 2;
                    lineRenderer.SetPosition(0, this.nodes[x][y].transform.position);
                    lineRenderer.SetPosition(1, this.nodes[x][y - 1].transform.position);
                }

                if (y != TangramAreaUtils.CELL_COUNT)
                {
                    GameObject go = GameObject.Instantiate<GameObject>(cellLinePrefab, cellLines.transform);
                    LineRenderer lineRenderer = go.GetComponent<LineRenderer>();
                    lineRenderer.positionCount = 2;
                    lineRenderer.SetPosition(0, this.nodes[x][y].transform.position);
                    lineRenderer.SetPosition(1, this.nodes[x][y + 1].transform.position);
                }
            }
        }
    }

    /// <summary>
    /// Computes vertices piece by piece and stops at the first failure. A false result or a thrown
    /// exception shows the failure toast, and nothing is passed to the selector.
    /// </summary>
    public void save()
    {
        try
        {
            bool success = true;
            LevelData levelData = new LevelData();
            for (int i = 0; i < pieceDatas.Count; i++)
            {
                success = TangramLevelGenerator.computeVertexs(pieceDatas[i]);
                if (!success)
                {
                    break;
                }
            }

            if (success)
            {
                List<TangramPieceData> obstacles = new List<TangramPieceData>();
                List<TangramPieceData> pieces = new List<TangramPieceData>(pieceDatas);
                // The loop walks backwards so that RemoveAt does not skip the next element.
                // Obstacles end up in reverse order, and they are removed from a copy, so the
                // editor's own pieceDatas list stays whole for the next save.
                for (int i = pieceDatas.Count - 1; i >= 0; i--)
                {
                    if (pieceDatas[i].getIsObstacle())
                    {
                        obstacles.Add(pieceDatas[i]);
                        pieces.RemoveAt(i);
                    }
                }

                // Non-obstacle pieces keep their original order; the obstacle list is copied once
                // more before it is passed on.
                levelData.setPieces(pieces);
                levelData.setObstaclePieces(new List<TangramPieceData>(obstacles));
                // Stores the current static count with the level, so a later reader can size its
                // grid from it.
                levelData.setCellCount(TangramAreaUtils.CELL_COUNT);
                TangramLevelSelector.instance.modifyComplete(levelData);
                showToast("保存成功");
            }
            else
            {
                showToast("保存失败");
            }

        }
        catch (Exception)
        {
            showToast("保存失败");
        }
    }

    public void back()
    {
        TangramLevelSelector.instance.modifyBack();
    }

    public void showToast(string msg)
    {
        toast.text = msg;
        // Each toast clears 3 s after it is shown; a clear still pending from an earlier toast is
        // dropped, so it cannot wipe this one early.
        CancelInvoke("cancelToast");
        Invoke("cancelToast", 3f);
    }

    /// <summary>
    /// Target of the Invoke scheduled in showToast.
    /// </summary>
    public void cancelToast()
    {
        toast.text = "";
    }

    /// <summary>
    /// Resets everything as opening the editor does, but keeps the current CELL_COUNT, because only
    /// Start and OnEnable restore the default.
    /// </summary>
    public void clear()
    {
        this.init();
    }

    public bool isZhangAiMode()
    {
        // TouchManager uses this to choose between right-click undo and left-click obstacle
        // marking.
        return zhangai.isOn;
    }

    /// <summary>
    /// Reads the cell count typed into cellCountView. Empty or non-numeric text leaves the grid as
    /// it is and shows a toast.
    /// </summary>
    public void setCellCount()
    {
        int count;
        if (!int.TryParse(cellCountView.text, out count))
        {
            showToast("设置失败");
            return;
        }
        // Any parsed integer, including 0 or a negative value, is stored as the cell count before
        // init rebuilds the grid.
        TangramAreaUtils.CELL_COUNT = count;
        
        init();
    }
}
