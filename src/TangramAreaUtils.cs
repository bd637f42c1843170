/*
 * Works out and caches world-space layout for the square board and the selection panel from their
 * RectTransforms, and converts between board cells and world positions. Each getter fills its
 * field on first call, with zero standing for "not yet computed", and derived values chain through
 * the getters: the side comes from the panel corners, the lower-left corner from centre and side,
 * and cell size from side divided by CELL_COUNT. setCellCount clears only the scale cache, so the
 * other cached values keep their first results. Other classes reach the component through the
 * static Instance, which Awake sets.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 游戏界面布局调整类
/// </summary>
public class TangramAreaUtils : MonoBehaviour
{
    /// <summary>
    /// Its world position and corners define the board's centre and its square side.
    /// </summary>
    public GameObject gameAreaPanel;

    public GameObject selectAreaPanel;

    /// <summary>
    /// Default cell count: the editor resets to it on opening, and a level whose stored count is 0
    /// is drawn with it.
    /// </summary>
    public static int OLD_CELL_COUNT = 10;

    public static float AREA_P_GAME_MAIN_PADDING = 0.1f;

    /// <summary>
    /// Cells per board side, shared by every class. Assigning it directly leaves gameMainScale at
    /// the value computed for the old count; setCellCount clears that cache.
    /// </summary>
    public static int CELL_COUNT = 10;

    /// <summary>
    /// Divisor in getGameSelectAreaItemMargin.
    /// </summary>
    public static int SELECT_AREA_ONE_ROW_COUNT = 6;

    public static float SELECTION_AREA_PADDING_PERCENT = 1 / (SELECT_AREA_ONE_ROW_COUNT * 6);

    /// <summary>
    /// Assigned in Awake, so the last instance to wake is the one used.
    /// </summary>
    public static TangramAreaUtils Instance;

    /** 屏幕边界结果 */
    private Vector3 worldScreenInfo = Vector3.zero;

    /** 游戏区域中心点 */
    private Vector3 gameMainCenter = Vector3.zero;

    /** 游戏区域宽度 */
    private float gameMainWidth;

    /** 画布左下角坐标 */
    private Vector2 gameMainStartXY = Vector2.zero;

    /** 画布比例尺 */
    private Vector3 gameMainScale = Vector3.zero;

    /** 选择区域中心点 */
    private Vector3 gameSelectCenter = Vector3.zero;

    /** 选择区域大小 */
    private Vector2 gameSelectBounds = Vector2.zero;

    /** 选择框间距 */
    private float gameSelectAreaItemMargin;

    /** 选择框与上下边框的距离 */
    private float gameSelectAreaLineMargin;

    /// <summary>
    /// Filled once by generateGameEdge; the list is never cleared, so it holds exactly four
    /// corners.
    /// </summary>
    private List<Vector3> gameAreaEdgeVertexs = new List<Vector3>();

    /// <summary>
    /// Stays null until generateGameEdge runs, and both edge getters test it to decide whether to
    /// generate.
    /// </summary>
    private int[] gameAreaEdgeTriangles;

    private void Awake()
    {
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// Only the scale cache is reset. Methods that compute cell width inline read CELL_COUNT on
    /// every call, so they follow the new count at once.
    /// </summary>
    public void setCellCount(int cellCount)
    {
        CELL_COUNT = cellCount;
        gameMainScale = Vector3.zero;
    }

    /** 屏幕边界范围 */
    public Vector3 getScreenEdgeInWorld()
    {
        // Cached after the first call, so a later resize or camera move is not picked up.
        if (worldScreenInfo.Equals(Vector3.zero))
        {
            // The top-right screen corner. Its world position gives the half-extent of the view
            // when the camera is centred on the origin.
            Vector3 screenTopRight = new Vector3(Screen.width, Screen.height, 0f);
            worldScreenInfo = Camera.main.ScreenToWorldPoint(screenTopRight);
        }

        return worldScreenInfo;
    }

    /**
     * 获取画布的中心点
     */
    public Vector3 getGameMainCenter()
    {
        // A panel that really sits at the world origin is read again on every call, because zero
        // also marks the unset cache.
        if (gameMainCenter == Vector3.zero)
        {
            gameMainCenter = gameAreaPanel.transform.position;
        }

        return gameMainCenter;
    }

    /** 游戏区域宽度 */
    public float getGameMainWidth()
    {
        if (gameMainWidth == 0)
        {
            RectTransform rt = gameAreaPanel.GetComponent<RectTransform>();
            Vector3[] corners = new Vector3[4];
            rt.GetWorldCorners(corners);
            // GetWorldCorners orders corners bottom-left, top-left, top-right, bottom-right, so
            // [2].x − [1].x is the width and [1].y − [0].y the height. The smaller of the two
            // gives a square that fits inside the panel, e.g. 8 by 6 gives 6.
            gameMainWidth = Mathf.Min(corners[2].x - corners[1].x, corners[1].y - corners[0].y);
        }
        return gameMainWidth;
    }

    /** 画布左下角坐标 */
    public Vector2 getGameMainStartXY()
    {
        if (gameMainStartXY == Vector2.zero)
        {
           Vector3 gameAreaCenter = getGameMainCenter();
           float gameAreaWidth = getGameMainWidth();
           // Example: centre (0, 1) and side 6 give the corner (−3, −2).
           gameMainStartXY = new Vector2(gameAreaCenter.x - (gameAreaWidth / 2), gameAreaCenter.y - (gameAreaWidth / 2));
        }
        return gameMainStartXY;
    }

    /**
     * 画布比例尺
     */
    public Vector3 getGameMainScale()
    {
        if (gameMainScale == Vector3.zero)
        {
            float gameAreaWidth = getGameMainWidth();
            // World units per cell on all three axes, e.g. side 6 with 10 cells gives 0.6.
            gameMainScale = new Vector3(gameAreaWidth / CELL_COUNT, gameAreaWidth / CELL_COUNT, gameAreaWidth / CELL_COUNT);
        }
        return gameMainScale;
    }

    /**
     * 调整使图形中心点始终为小格子的中心
     */
    public Vector3 adjustPosition(Vector3 oriPos)
    {
        // Snaps a position to the center of the cell it lies in. With a cell width of 1 and start
        // 0, x = 2.3 gives an offset of 0.3 and a result of 2.5; x = -0.3 gives -0.5 (the offset
        // is taken from the cell's lower edge also left of or below the start).
        Vector2 gameMainStartXYTmp = getGameMainStartXY();
        float gameAreaWidth = getGameMainWidth();
        float cellWidth = gameAreaWidth / TangramAreaUtils.CELL_COUNT;
        // C#'s % keeps the sign of the dividend, so adding cellWidth and taking % again brings the
        // offset into [0, cellWidth).
        float x1 = ((oriPos.x - gameMainStartXYTmp.x) % cellWidth + cellWidth) % cellWidth;
        float y1 = ((oriPos.y - gameMainStartXYTmp.y) % cellWidth + cellWidth) % cellWidth;
        // The shift from the point to the centre of its cell; z is passed through unchanged.
        float x = cellWidth / 2 - x1;
        float y = cellWidth / 2 - y1;
        return new Vector3(oriPos.x + x, oriPos.y + y, oriPos.z);
    }

    /**
     * 待选区的中心点坐标
     */
    public Vector3 getGameSelectCenter()
    {
        if (gameSelectCenter == Vector3.zero)
        {
            // Cached in the same way as getGameMainCenter.
            gameSelectCenter = selectAreaPanel.transform.position;
        }

        return gameSelectCenter;
    }

    /**
     * 待选区的长宽-绝对坐标
     */
    public Vector2 getGameSelectBounds()
    {
        if (gameSelectBounds == Vector2.zero)
        {
            getScreenEdgeInWorld();
            RectTransform rt = selectAreaPanel.GetComponent<RectTransform>();
            Vector3[] corners = new Vector3[4];
            rt.GetWorldCorners(corners);
            float height = corners[1].y - corners[0].y;
            float width = corners[2].x - corners[1].x;
            // The Vector3 is stored in a Vector2 field, so its z is dropped by the implicit
            // conversion.
            gameSelectBounds = new Vector3(width, height);
        }
        return gameSelectBounds;
    }

    /** 选择框间距 -- 显示优化*/
    public float getGameSelectAreaItemMargin()
    {
        if (gameSelectAreaItemMargin == 0)
        {
            Vector2 gameSelectAreaBounds = getGameSelectBounds();
            const int useCount = 8;
            // One 48th of the panel width, e.g. width 12 gives a margin of 0.25.
            gameSelectAreaItemMargin = gameSelectAreaBounds.x * (1.0f / (TangramAreaUtils.SELECT_AREA_ONE_ROW_COUNT * useCount));
        }

        return gameSelectAreaItemMargin;
    }

    /** 选择框与上下边框的距离 */
    public float getGameSelectAreaLineMargin()
    {
        if (gameSelectAreaLineMargin == 0)
        {
            Vector2 gameSelectAreaBounds = getGameSelectBounds();
            // One sixteenth of the panel height, e.g. height 4 gives 0.25.
            gameSelectAreaLineMargin = gameSelectAreaBounds.y * 0.0625f;
        }

        return gameSelectAreaLineMargin;
    }

    /** 获取游戏区域的边界顶点数据 - 相对路径*/
    public List<Vector3> getGameAreaEdgeVertexs()
    {
        // The triangle array is assigned after all four vertices have been added, so a non-null
        // array means the vertex list is complete.
        if (gameAreaEdgeTriangles == null)
        {
            generateGameEdge();
        }
        return gameAreaEdgeVertexs;
    }

    private void generateGameEdge()
    {
        getScreenEdgeInWorld();
        Vector2 gameAreaStartXY = getGameMainStartXY();
        float width = getGameMainWidth();
        // Corners go counter-clockwise from lower-left as world positions: (sx, sy), (sx + w, sy),
        // (sx + w, sy + w), (sx, sy + w).
        gameAreaEdgeVertexs.Add(new Vector3(gameAreaStartXY.x, gameAreaStartXY.y, 0));
        gameAreaEdgeVertexs.Add(new Vector3(gameAreaStartXY.x + width, gameAreaStartXY.y, 0));
        gameAreaEdgeVertexs.Add(new Vector3(gameAreaStartXY.x + width, gameAreaStartXY.y + width, 0));
        gameAreaEdgeVertexs.Add(new Vector3(gameAreaStartXY.x, gameAreaStartXY.y + width, 0));
        // Two triangles over the four corners, turning the same way as the pieces' triangles.
        gameAreaEdgeTriangles = new int[] { 0, 1, 2, 0, 2, 3 };
    }

    /** 获取游戏区域的顶点所构成的三角形数据 */
    public int[] getGameAreaEdgeTriangles()
    {
        if (gameAreaEdgeTriangles == null)
        {
            generateGameEdge();
        }
        return gameAreaEdgeTriangles;
    }

    /// <summary>
    /// Copies x and y into a new array of the same length and drops z.
    /// </summary>
    private Vector2[] V3ToV2(Vector3[] vectors)
    {
        Vector2[] result = new Vector2[vectors.Length];
        for (int i = 0; i < vectors.Length; i++)
        {
            result[i] = new Vector2(vectors[i].x, vectors[i].y);
        }

        return result;
    }

    /// <summary>
    /// Returns true only when pos lies on the board, edges included, and falls in the cell whose
    /// row-major index, counted from lower-left, equals cellIndex. For example, start (0, 0), cell
    /// width 1 and 10 cells put pos (2.5, 3.5) in column 2, row 3, so the index is 32. A point
    /// exactly on the right or top edge passes the bounds test and gets column or row CELL_COUNT.
    /// </summary>
    public bool checkPositionCorrect(Vector3 pos, int cellIndex)
    {
        Vector2 gameMainStartXYTmp = getGameMainStartXY();
        float w = getGameMainWidth() / CELL_COUNT;
        if (pos.x < gameMainStartXYTmp.x || pos.x > (gameMainStartXYTmp.x + getGameMainWidth()) ||
            pos.y < gameMainStartXYTmp.y || pos.y > (gameMainStartXYTmp.y + getGameMainWidth()))
        {
            return false;
        }

        int x = (int)((pos.x - gameMainStartXYTmp.x) / w);
        int y = (int)((pos.y - gameMainStartXYTmp.y) / w);
        int currentIndex = y * CELL_COUNT + x;
        return currentIndex == cellIndex;
    }

    /// <summary>
    /// Does the reverse of the index check: centerIndex 32 with 10 cells gives column 2 and row 3.
    /// With start (0, 0) and cell width 1 that is the position (2.5, 3.5, 0).
    /// </summary>
    public Vector3 getCorrectPosition(TangramPieceData pieceData)
    {
        int centerIndex = pieceData.getCenterIndex();
        Vector2 gameMainStartXYTmp = getGameMainStartXY();
        float w = getGameMainWidth() / CELL_COUNT;
        int x = centerIndex % CELL_COUNT;
        int y = centerIndex / CELL_COUNT;
        Vector3 correctPos = new Vector3(gameMainStartXYTmp.x + x * w + w / 2, gameMainStartXYTmp.y + y * w + w / 2, 0);
        return correctPos;
    }

}
