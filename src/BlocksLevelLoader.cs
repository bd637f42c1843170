/*
 * Builds and runs one board of a piece-fitting puzzle: it loads the current level, lays out its
 * pieces in a selection panel, draws the board outline, and tracks which board cell each piece
 * occupies. Every placement, hint and reset goes through the shared grid gameAreaCellsStatus,
 * which holds a "no cell" value, the "not taken" value, or the index of the piece covering that
 * cell. Pieces call placeInGameArea and resetShadow while being dragged, and checkSuccess ends the
 * level once no cell is still marked as not taken. The hint and reset UI events arrive through the
 * listeners registered in Awake. init must run before any of these, because it creates the grid
 * and the piece controllers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BlocksLevelLoader : MonoBehaviour
{
    public GameObject piecePrefab;

    /// <summary>
    /// Live board grid, CELL_COUNT by CELL_COUNT, created in initGameAreaCellStatus. Each value is
    /// the level's non-cell marker, STATUS_NOT_TAKED, or the piece index currently covering the
    /// cell.
    /// </summary>
    private List<List<int>> gameAreaCellsStatus;
    public BlocksBackgroundManager backgroundManager;
    public BlocksLevelGenerator levelGenerator;
    public GameObject edgePrefab;

    /// <summary>
    /// Controllers for the pieces of the current level, one per piece. They are destroyed and
    /// rebuilt on every init, and searched by piece index in getPieceController.
    /// </summary>
    private List<BlocksPieceController> controllers = new List<BlocksPieceController>();

    public GameObject piecePanel;
    /// <summary>
    /// Line objects for the board outlines, destroyed and recreated on each init.
    /// </summary>
    private List<GameObject> edgeGameObjects = new List<GameObject>();

    public static BlocksLevelLoader instance;
    public Texture edgeNormal;
    public Texture edgeInside;

    /// <summary>
    /// Colour palettes keyed by the number of colours they hold; each key maps to one or more
    /// alternative palettes of exactly that length.
    /// </summary>
    public Dictionary<int, List<List<Color>>> colors = new Dictionary<int, List<List<Color>>>();
    /// <summary>
    /// Palette used for the current pieces. init only picks a new one while this is empty, so a
    /// reset keeps the same colours, and checkSuccess empties it so the next level picks again.
    /// </summary>
    public List<Color> pieceColors = new List<Color>();
    /// <summary>
    /// Indices of pieces placed by hint. refresh keeps this list across init and puts those pieces
    /// back in their correct positions.
    /// </summary>
    public List<int> hintedIndex = new List<int>();
    /// <summary>
    /// Fills colors for keys 3 through 18. Key 3 has four palettes, keys 4 to 6 have three, keys 7
    /// and 8 have two, and keys 9 to 18 have one. initPieceColors picks among the palettes under
    /// the key equal to the piece count.
    /// </summary>
    void initColors()
    {
        colors[3] = new List<List<Color>>();
        colors[3].Add(new List<Color>());
        colors[3][0].Add(parseColorStr("#fc4c4cff"));
        colors[3][0].Add(parseColorStr("#f2c700ff"));
        colors[3][0].Add(parseColorStr("#00d9c7ff"));
        colors[3].Add(new List<Color>());
        colors[3][1].Add(parseColorStr("#f2c700ff"));
        colors[3][1].Add(parseColorStr("#ff9600ff"));
        colors[3][1].Add(parseColorStr("#0ec9ffff"));
        colors[3].Add(new List<Color>());
        colors[3][2].Add(parseColorStr("#e92d8fff"));
        colors[3][2].Add(parseColorStr("#8cda0dff"));
        colors[3][2].Add(parseColorStr("#f2c700ff"));
        colors[3].Add(new List<Color>());
        colors[3][3].Add(parseColorStr("#f2c700ff"));
        colors[3][3].Add(parseColorStr("#577fffff"));
        colors[3][3].Add(parseColorStr("#00d9c7ff"));

        colors[4] = new List<List<Color>>();
        colors[4].Add(new List<Color>());
        colors[4][0].Add(parseColorStr("#fc4c4cff"));
        colors[4][0].Add(parseColorStr("#f2c700ff"));
        colors[4][0].Add(parseColorStr("#0ec9ffff"));
        colors[4][0].Add(parseColorStr("#8cda0dff"));
        colors[4].Add(new List<Color>());
        colors[4][1].Add(parseColorStr("#ff9600ff"));
        colors[4][1].Add(parseColorStr("#f2c700ff"));
        colors[4][1].Add(parseColorStr("#577fffff"));
        colors[4][1].Add(parseColorStr("#8cda0dff"));
        colors[4].Add(new List<Color>());
        colors[4][2].Add(parseColorStr("#00d9c7ff"));
        colors[4][2].Add(parseColorStr("#e92d8fff"));
        colors[4][2].Add(parseColorStr("#f2c700ff"));
        colors[4][2].Add(parseColorStr("#0ec9ffff"));

        colors[5] = new List<List<Color>>();
        colors[5].Add(new List<Color>());
        colors[5][0].Add(parseColorStr("#fc4c4cff"));
        colors[5][0].Add(parseColorStr("#f2c700ff"));
        colors[5][0].Add(parseColorStr("#0ec9ffff"));
        colors[5][0].Add(parseColorStr("#8cda0dff"));
        colors[5][0].Add(parseColorStr("#ff9600ff"));
        colors[5].Add(new List<Color>());
        colors[5][1].Add(parseColorStr("#ff9600ff"));
        colors[5][1].Add(parseColorStr("#8cda0dff"));
        colors[5][1].Add(parseColorStr("#0ec9ffff"));
        colors[5][1].Add(parseColorStr("#577fffff"));
        colors[5][1].Add(parseColorStr("#e92d8fff"));
        colors[5].Add(new List<Color>());
        colors[5][2].Add(parseColorStr("#577fffff"));
        colors[5][2].Add(parseColorStr("#d649ffff"));
        colors[5][2].Add(parseColorStr("#f2c700ff"));
        colors[5][2].Add(parseColorStr("#e92d8fff"));
        colors[5][2].Add(parseColorStr("#00d9c7ff"));

        colors[6] = new List<List<Color>>();
        colors[6].Add(new List<Color>());
        colors[6][0].Add(parseColorStr("#fc4c4cff"));
        colors[6][0].Add(parseColorStr("#f2c700ff"));
        colors[6][0].Add(parseColorStr("#0ec9ffff"));
        colors[6][0].Add(parseColorStr("#8cda0dff"));
        colors[6][0].Add(parseColorStr("#ff9600ff"));
        colors[6][0].Add(parseColorStr("#577fffff"));
        colors[6].Add(new List<Color>());
        colors[6][1].Add(parseColorStr("#d649ffff"));
        colors[6][1].Add(parseColorStr("#f2c700ff"));
        colors[6][1].Add(parseColorStr("#0ec9ffff"));
        colors[6][1].Add(parseColorStr("#8cda0dff"));
        colors[6][1].Add(parseColorStr("#ff9600ff"));
        colors[6][1].Add(parseColorStr("#00d9c7ff"));
        colors[6].Add(new List<Color>());
        colors[6][2].Add(parseColorStr("#fc4c4cff"));
        colors[6][2].Add(parseColorStr("#f2c700ff"));
        colors[6][2].Add(parseColorStr("#0ec9ffff"));
        colors[6][2].Add(parseColorStr("#00d9c7ff"));
        colors[6][2].Add(parseColorStr("#ff9600ff"));
        colors[6][2].Add(parseColorStr("#577fffff"));

        colors[7] = new List<List<Color>>();
        colors[7].Add(new List<Color>());
        colors[7][0].Add(parseColorStr("#fc4c4cff"));
        colors[7][0].Add(parseColorStr("#f2c700ff"));
        colors[7][0].Add(parseColorStr("#0ec9ffff"));
        colors[7][0].Add(parseColorStr("#8cda0dff"));
        colors[7][0].Add(parseColorStr("#ff9600ff"));
        colors[7][0].Add(parseColorStr("#577fffff"));
        colors[7][0].Add(parseColorStr("#d649ffff"));
        colors[7].Add(new List<Color>());
        colors[7][1].Add(parseColorStr("#d649ffff"));
        colors[7][1].Add(parseColorStr("#f2c700ff"));
        colors[7][1].Add(parseColorStr("#0ec9ffff"));
        colors[7][1].Add(parseColorStr("#8cda0dff"));
        colors[7][1].Add(parseColorStr("#ff9600ff"));
        colors[7][1].Add(parseColorStr("#00d9c7ff"));
        colors[7][1].Add(parseColorStr("#8bacffff"));

        colors[8] = new List<List<Color>>();
        colors[8].Add(new List<Color>());
        colors[8][0].Add(parseColorStr("#fc4c4cff"));
        colors[8][0].Add(parseColorStr("#f2c700ff"));
        colors[8][0].Add(parseColorStr("#0ec9ffff"));
        colors[8][0].Add(parseColorStr("#8cda0dff"));
        colors[8][0].Add(parseColorStr("#ff9600ff"));
        colors[8][0].Add(parseColorStr("#577fffff"));
        colors[8][0].Add(parseColorStr("#d649ffff"));
        colors[8][0].Add(parseColorStr("#e92d8fff"));
        colors[8].Add(new List<Color>());
        colors[8][1].Add(parseColorStr("#d649ffff"));
        colors[8][1].Add(parseColorStr("#f2c700ff"));
        colors[8][1].Add(parseColorStr("#0ec9ffff"));
        colors[8][1].Add(parseColorStr("#8cda0dff"));
        colors[8][1].Add(parseColorStr("#ff9600ff"));
        colors[8][1].Add(parseColorStr("#00d9c7ff"));
        colors[8][1].Add(parseColorStr("#8bacffff"));
        colors[8][1].Add(parseColorStr("#e92d8fff"));

        colors[9] = new List<List<Color>>();
        colors[9].Add(new List<Color>());
        colors[9][0].Add(parseColorStr("#fc4c4cff"));
        colors[9][0].Add(parseColorStr("#f2c700ff"));
        colors[9][0].Add(parseColorStr("#0ec9ffff"));
        colors[9][0].Add(parseColorStr("#8cda0dff"));
        colors[9][0].Add(parseColorStr("#ff9600ff"));
        colors[9][0].Add(parseColorStr("#577fffff"));
        colors[9][0].Add(parseColorStr("#d649ffff"));
        colors[9][0].Add(parseColorStr("#e92d8fff"));
        colors[9][0].Add(parseColorStr("#00d9c7ff"));

        colors[10] = new List<List<Color>>();
        colors[10].Add(new List<Color>());
        colors[10][0].Add(parseColorStr("#fc4c4cff"));
        colors[10][0].Add(parseColorStr("#f2c700ff"));
        colors[10][0].Add(parseColorStr("#0ec9ffff"));
        colors[10][0].Add(parseColorStr("#8cda0dff"));
        colors[10][0].Add(parseColorStr("#ff9600ff"));
        colors[10][0].Add(parseColorStr("#577fffff"));
        colors[10][0].Add(parseColorStr("#d649ffff"));
        colors[10][0].Add(parseColorStr("#e92d8fff"));
        colors[10][0].Add(parseColorStr("#00d9c7ff"));
        colors[10][0].Add(parseColorStr("#8bacffff"));

        colors[11] = new List<List<Color>>();
        colors[11].Add(new List<Color>());
        colors[11][0].Add(parseColorStr("#fc4c4cff"));
        colors[11][0].Add(parseColorStr("#f2c700ff"));
        colors[11][0].Add(parseColorStr("#0ec9ffff"));
        colors[11][0].Add(parseColorStr("#8cda0dff"));
        colors[11][0].Add(parseColorStr("#ff9600ff"));
        colors[11][0].Add(parseColorStr("#577fffff"));
        colors[11][0].Add(parseColorStr("#d649ffff"));
        colors[11][0].Add(parseColorStr("#e92d8fff"));
        colors[11][0].Add(parseColorStr("#00d9c7ff"));
        colors[11][0].Add(parseColorStr("#8bacffff"));
        colors[11][0].Add(parseColorStr("#684ef1ff"));

        colors[12] = new List<List<Color>>();
        colors[12].Add(new List<Color>());
        colors[12][0].Add(parseColorStr("#fc4c4cff"));
        colors[12][0].Add(parseColorStr("#f2c700ff"));
        colors[12][0].Add(parseColorStr("#0ec9ffff"));
        colors[12][0].Add(parseColorStr("#8cda0dff"));
        colors[12][0].Add(parseColorStr("#ff9600ff"));
        colors[12][0].Add(parseColorStr("#577fffff"));
        colors[12][0].Add(parseColorStr("#d649ffff"));
        colors[12][0].Add(parseColorStr("#e92d8fff"));
        colors[12][0].Add(parseColorStr("#00d9c7ff"));
        colors[12][0].Add(parseColorStr("#8bacffff"));
        colors[12][0].Add(parseColorStr("#684ef1ff"));
        colors[12][0].Add(parseColorStr("#ff8bcaff"));

        colors[13] = new List<List<Color>>();
        colors[13].Add(new List<Color>());
        colors[13][0].Add(parseColorStr("#fc4c4cff"));
        colors[13][0].Add(parseColorStr("#f2c700ff"));
        colors[13][0].Add(parseColorStr("#0ec9ffff"));
        colors[13][0].Add(parseColorStr("#8cda0dff"));
        colors[13][0].Add(parseColorStr("#ff9600ff"));
        colors[13][0].Add(parseColorStr("#577fffff"));
        colors[13][0].Add(parseColorStr("#d649ffff"));
        colors[13][0].Add(parseColorStr("#e92d8fff"));
        colors[13][0].Add(parseColorStr("#00d9c7ff"));
        colors[13][0].Add(parseColorStr("#8bacffff"));
        colors[13][0].Add(parseColorStr("#684ef1ff"));
        colors[13][0].Add(parseColorStr("#ff8bcaff"));
        colors[13][0].Add(parseColorStr("#2be67aff"));

        colors[14] = new List<List<Color>>();
        colors[14].Add(new List<Color>());
        colors[14][0].Add(parseColorStr("#fc4c4cff"));
        colors[14][0].Add(parseColorStr("#f2c700ff"));
        colors[14][0].Add(parseColorStr("#0ec9ffff"));
        colors[14][0].Add(parseColorStr("#8cda0dff"));
        colors[14][0].Add(parseColorStr("#ff9600ff"));
        colors[14][0].Add(parseColorStr("#577fffff"));
        colors[14][0].Add(parseColorStr("#d649ffff"));
        colors[14][0].Add(parseColorStr("#e92d8fff"));
        colors[14][0].Add(parseColorStr("#00d9c7ff"));
        colors[14][0].Add(parseColorStr("#8bacffff"));
        colors[14][0].Add(parseColorStr("#684ef1ff"));
        colors[14][0].Add(parseColorStr("#ff8bcaff"));
        colors[14][0].Add(parseColorStr("#2be67aff"));
        colors[14][0].Add(parseColorStr("#d9a786ff"));

        colors[15] = new List<List<Color>>();
        colors[15].Add(new List<Color>());
        colors[15][0].Add(parseColorStr("#fc4c4cff"));
        colors[15][0].Add(parseColorStr("#f2c700ff"));
        colors[15][0].Add(parseColorStr("#0ec9ffff"));
        colors[15][0].Add(parseColorStr("#8cda0dff"));
        colors[15][0].Add(parseColorStr("#ff9600ff"));
        colors[15][0].Add(parseColorStr("#577fffff"));
        colors[15][0].Add(parseColorStr("#d649ffff"));
        colors[15][0].Add(parseColorStr("#e92d8fff"));
        colors[15][0].Add(parseColorStr("#00d9c7ff"));
        colors[15][0].Add(parseColorStr("#8bacffff"));
        colors[15][0].Add(parseColorStr("#684ef1ff"));
        colors[15][0].Add(parseColorStr("#ff8bcaff"));
        colors[15][0].Add(parseColorStr("#2be67aff"));
        colors[15][0].Add(parseColorStr("#d9a786ff"));
        colors[15][0].Add(parseColorStr("#c16c33ff"));

        colors[16] = new List<List<Color>>();
        colors[16].Add(new List<Color>());
        colors[16][0].Add(parseColorStr("#fc4c4cff"));
        colors[16][0].Add(parseColorStr("#f2c700ff"));
        colors[16][0].Add(parseColorStr("#0ec9ffff"));
        colors[16][0].Add(parseColorStr("#8cda0dff"));
        colors[16][0].Add(parseColorStr("#ff9600ff"));
        colors[16][0].Add(parseColorStr("#577fffff"));
        colors[16][0].Add(parseColorStr("#d649ffff"));
        colors[16][0].Add(parseColorStr("#e92d8fff"));
        colors[16][0].Add(parseColorStr("#00d9c7ff"));
        colors[16][0].Add(parseColorStr("#8bacffff"));
        colors[16][0].Add(parseColorStr("#684ef1ff"));
        colors[16][0].Add(parseColorStr("#ff8bcaff"));
        colors[16][0].Add(parseColorStr("#2be67aff"));
        colors[16][0].Add(parseColorStr("#d9a786ff"));
        colors[16][0].Add(parseColorStr("#c16c33ff"));
        colors[16][0].Add(parseColorStr("#b04283ff"));

        colors[17] = new List<List<Color>>();
        colors[17].Add(new List<Color>());
        colors[17][0].Add(parseColorStr("#fc4c4cff"));
        colors[17][0].Add(parseColorStr("#f2c700ff"));
        colors[17][0].Add(parseColorStr("#0ec9ffff"));
        colors[17][0].Add(parseColorStr("#8cda0dff"));
        colors[17][0].Add(parseColorStr("#ff9600ff"));
        colors[17][0].Add(parseColorStr("#577fffff"));
        colors[17][0].Add(parseColorStr("#d649ffff"));
        colors[17][0].Add(parseColorStr("#e92d8fff"));
        colors[17][0].Add(parseColorStr("#00d9c7ff"));
        colors[17][0].Add(parseColorStr("#8bacffff"));
        colors[17][0].Add(parseColorStr("#684ef1ff"));
        colors[17][0].Add(parseColorStr("#ff8bcaff"));
        colors[17][0].Add(parseColorStr("#2be67aff"));
        colors[17][0].Add(parseColorStr("#d9a786ff"));
        colors[17][0].Add(parseColorStr("#c16c33ff"));
        colors[17][0].Add(parseColorStr("#b04283ff"));
        colors[17][0].Add(parseColorStr("#745fa4ff"));

        colors[18] = new List<List<Color>>();
        colors[18].Add(new List<Color>());
        colors[18][0].Add(parseColorStr("#fc4c4cff"));
        colors[18][0].Add(parseColorStr("#f2c700ff"));
        colors[18][0].Add(parseColorStr("#0ec9ffff"));
        colors[18][0].Add(parseColorStr("#8cda0dff"));
        colors[18][0].Add(parseColorStr("#ff9600ff"));
        colors[18][0].Add(parseColorStr("#577fffff"));
        colors[18][0].Add(parseColorStr("#d649ffff"));
        colors[18][0].Add(parseColorStr("#e92d8fff"));
        colors[18][0].Add(parseColorStr("#00d9c7ff"));
        colors[18][0].Add(parseColorStr("#8bacffff"));
        colors[18][0].Add(parseColorStr("#684ef1ff"));
        colors[18][0].Add(parseColorStr("#ff8bcaff"));
        colors[18][0].Add(parseColorStr("#2be67aff"));
        colors[18][0].Add(parseColorStr("#d9a786ff"));
        colors[18][0].Add(parseColorStr("#c16c33ff"));
        colors[18][0].Add(parseColorStr("#b04283ff"));
        colors[18][0].Add(parseColorStr("#745fa4ff"));
        colors[18][0].Add(parseColorStr("#5fa491ff"));
    }

    /// <summary>
    /// Sets the static instance and subscribes to the hint, reset and skip-guide UI events before
    /// the palettes are built. OnDestroy removes exactly these three listeners.
    /// </summary>
    private void Awake()
    {
        instance = this;
        Pelvavik.Singleton<HUIEventManager>.Instance.AddUIEventListener(enUIEventID.UI_Game_Hint, hint);
        Pelvavik.Singleton<HUIEventManager>.Instance.AddUIEventListener(enUIEventID.UI_Game_Reset, refresh);
        Pelvavik.Singleton<HUIEventManager>.Instance.AddUIEventListener(enUIEventID.UI_Skip_NewbieGuide, skipNewbie);
        initColors();
    }

    /// <summary>
    /// Clears the static instance and unsubscribes the same three handlers that Awake added, so no
    /// event reaches a destroyed loader.
    /// </summary>
    private void OnDestroy()
    {
        instance = null;
        Pelvavik.Singleton<HUIEventManager>.Instance.RemoveUIEventListener(enUIEventID.UI_Game_Hint, hint);
        Pelvavik.Singleton<HUIEventManager>.Instance.RemoveUIEventListener(enUIEventID.UI_Game_Reset, refresh);
        Pelvavik.Singleton<HUIEventManager>.Instance.RemoveUIEventListener(enUIEventID.UI_Skip_NewbieGuide, skipNewbie);
    }

    void Start()
    {
        init();
    }

    void Update()
    {
    }

    /// <summary>
    /// Rebuilds the whole board for LevelManager's current section and level. In order, it destroys
    /// the old pieces, resets the grid, sizes and places new pieces in the select area, redraws the
    /// outlines, and hands the new controllers to the guide. refresh calls it again to reset a
    /// level.
    /// </summary>
    public void init()
    {
        // Hint history is dropped here; refresh restores its own copy after this method returns.
        hintedIndex.Clear();

        // The count is read once before the loop, so removing index 0 on each pass empties the
        // list and destroys every old piece.
        int num = controllers.Count;
        for (int i = 0; i < num; i++)
        {
            BlocksPieceController controller = controllers[0];
            controllers.RemoveAt(0);
            Destroy(controller.gameObject);
        }

        BlocksLevelData levelData = BlocksLevelManager.getLevel(LevelManager.currentSection, LevelManager.currentLevel);
        // The area utilities get the level's row count before any layout call below, since the
        // cell sizes used later come from them.
        BlocksAreaUtils.instance.setCellCount(levelData.getCellsStatus().Count);
        backgroundManager.setLevelData(levelData);
        initGameAreaCellStatus(levelData);
        List<BlocksPieceData> datas = BlocksLevelGenerator.generatePieceData(levelData);
        // Largest row or column count over all pieces. The shared scale below is sized so this
        // longest side fits one grid slot, and every other piece keeps its size relative to it.
        int maxPieceSpan = 0;
        for (int m = 0; m < datas.Count; m++)
        {
            maxPieceSpan = Mathf.Max(maxPieceSpan, datas[m].getColumnCount());
            maxPieceSpan = Mathf.Max(maxPieceSpan, datas[m].getRowCount());
        }

        if (pieceColors == null || pieceColors.Count == 0)
        {
            initPieceColors(datas.Count);
        }
        

        // The select area is split into one row of slots, or two rows once the piece count exceeds
        // ONEROW_MAX_COUNT. For example, 7 pieces over that limit give two rows of Ceil(7 / 2) = 4
        // columns.
        Vector2 selectAreaSize = BlocksAreaUtils.instance.getGameSelectBounds();
        int rowCount = 1;
        int colCount = datas.Count;
        if (datas.Count > BlocksAreaUtils.ONEROW_MAX_COUNT)
        {
            rowCount = 2;
            colCount = Mathf.CeilToInt(datas.Count * 1.0f / rowCount);
        }

        // Slot width is the area width less the gaps between columns, divided by the column count.
        // For example, width 1000, margin 20 and 4 columns give (1000 - 3 × 20) / 4 = 235.
        float gridWidth = (selectAreaSize.x - (colCount - 1) * BlocksAreaUtils.instance.getGameSelectAreaItemMargin()) / colCount;
        float gridHeight = selectAreaSize.y / rowCount;

        if (rowCount == 2)
        {
            gridHeight = (selectAreaSize.y - BlocksAreaUtils.instance.getGameSelectAreaLineMargin()) / rowCount;
        }
        // One scale for all pieces: the smaller slot side divided by the longest piece span, in
        // units of a scaled board cell. A piece with span maxPieceSpan then fills exactly that
        // side of its slot.
        float pieceScale = Mathf.Min(gridHeight, gridWidth) / maxPieceSpan / (BlocksAreaUtils.CELL_ORI_WIDTH_PIXEL * BlocksAreaUtils.instance.getGameAreaCellScale());
        float startX = BlocksAreaUtils.instance.getSelectAreaStartPos().x + gridWidth / 2;
        // Y of the bottom of the top row of slots: the area's top edge minus one slot height. Each
        // later row is placed lower from here.
        float startY = BlocksAreaUtils.instance.getSelectAreaStartPos().y + BlocksAreaUtils.instance.getGameSelectBounds().y - gridHeight;

        // Pieces are shown in a level-dependent shuffled order, but i still counts slots, so slot
        // placement does not depend on which piece lands there.
        List<BlocksPieceData> randomDatas = randomPieces(LevelManager.currentLevel, datas);
        for (int i = 0; i < datas.Count; i++)
        {
            BlocksPieceData data = randomDatas[i];

            float pieceWidth = data.getColumnCount() * BlocksAreaUtils.CELL_ORI_WIDTH_PIXEL * BlocksAreaUtils.instance.getGameAreaCellScale() * pieceScale;
            float pieceHeight = data.getRowCount() * BlocksAreaUtils.CELL_ORI_WIDTH_PIXEL * BlocksAreaUtils.instance.getGameAreaCellScale() * pieceScale;

            // With two rows and an odd piece count, the second row has one slot fewer. On its
            // first slot, startX moves right by half a slot plus half a gap, which centres that
            // row. For 7 pieces this happens once, at i = 4, and the shift carries over to slots 5
            // and 6.
            if (i / colCount != 0 && datas.Count % 2 != 0)
            {
                if (i % colCount == 0)
                {

                    startX += (gridWidth + BlocksAreaUtils.instance.getGameSelectAreaItemMargin()) / 2;
                }
                
            }

            float pPieceX = startX + i % colCount * gridWidth + i % colCount * BlocksAreaUtils.instance.getGameSelectAreaItemMargin();
            float pPieceY = startY - i / colCount * gridHeight;
            // Rows after the first also drop by the line margin between the two rows.
            if (i / colCount != 0)
            {
                pPieceY = startY - i / colCount * gridHeight - BlocksAreaUtils.instance.getGameSelectAreaLineMargin();
            }

            // The piece is centred vertically in its slot by half the leftover height, (gridHeight
            // - pieceHeight) / 2.
            Vector3 pPiecePos = new Vector3(pPieceX, pPieceY + (gridHeight - pieceHeight) / 2, 0);
            GameObject piece = GameObject.Instantiate(piecePrefab);
            piece.transform.SetParent(piecePanel.transform);
            piece.transform.localPosition = pPiecePos;
            piece.transform.localScale = new Vector3(pieceScale, pieceScale, pieceScale);
            piece.name = "Piece" + data.getPieceIndex();

            BlocksPieceController pieceController = piece.GetComponent<BlocksPieceController>();
            // The last argument is the slot position i, not the piece index.
            pieceController.setPieceData(data, this, data.getColumnCount() * BlocksAreaUtils.instance.getOneCellWidth(), i);
            // Offset from the piece position back to the slot's left edge and bottom, divided by
            // pieceScale so it is in the piece's own unscaled units, like the slot size passed
            // next.
            Vector2 posOffset = new Vector3(0 - gridWidth / 2, 0 - (gridHeight - pieceHeight) / 2) / pieceScale;
            pieceController.setToSelectArea(piece.transform.localPosition, piece.transform.localScale, new Vector2(gridWidth, gridHeight)/pieceScale, posOffset);
            controllers.Add(pieceController);
        }

        // Old outline objects are destroyed before the new outlines are drawn, so a reset does not
        // stack lines.
        for (int i = 0; i < edgeGameObjects.Count; i++)
        {
            Destroy(edgeGameObjects[i]);
        }
        edgeGameObjects.Clear();
        List<List<Vector3>> positions = BlocksLevelGenerator.getBoardOutlines(levelData.getCellsStatus());
        Vector2 startPos = BlocksAreaUtils.instance.getGameAreaStartPos();
        Vector3 startPos3 = new Vector3(startPos.x, startPos.y, 0);
        for (int i = 0; i < positions.Count; i++)
        {
            List<Vector3> ls = positions[i];
            // Outlines with three points or fewer are skipped.
            if (ls.Count <= 3)
            {
                continue;
            }
            for (int j = 0; j < ls.Count; j++)
            {
                // Outline points from the generator are relative to the board, so the board start
                // position is added to each one.
                ls[j] = ls[j] + startPos3;
            }


            GameObject edgeGameObject = GameObject.Instantiate(edgePrefab, gameObject.transform);
            edgeGameObjects.Add(edgeGameObject);
            LineRenderer lineRenderer = edgeGameObject.GetComponent<LineRenderer>();
            // The first outline gets the edgeNormal texture; every later outline gets edgeInside.
            if (i == 0)
            {
                lineRenderer.material.mainTexture = edgeNormal;
            }
            else
            {
                lineRenderer.material.mainTexture = edgeInside;
            }

            // The line is made to start and end at the midpoint M of the first point and the
            // second-to-last point. With points P0..P4 the list becomes M, P0, P1, P2, P3, M: M is
            // inserted at the front, the original last point P4 is removed, and M is appended.
            Vector3 centerPos = Vector3.Lerp(ls[0], ls[ls.Count - 2], 0.5f);
            ls.Insert(0, centerPos);
            ls.RemoveAt(ls.Count - 1);
            ls.Add(centerPos);

            lineRenderer.positionCount = ls.Count;
            lineRenderer.SetPositions(ls.ToArray());
        }
        // The guide gets the freshly built controllers, so it must run after the piece loop.
        BlocksGuideManager.instance.init(controllers);
        BlocksGuideManager.instance.playAnim();
    }
    /// <summary>
    /// Returns a reordered copy of the pieces; the input list is left as it is. Even levels swap
    /// every other mirrored pair. For 6 pieces A to F that swaps 0 with 5 and 2 with 3, giving F B
    /// D C E A. Odd levels swap index i with |n - 1 - 2i| mod n.
    /// </summary>
    private List<BlocksPieceData> randomPieces(int level, List<BlocksPieceData> oriPieces)
    {
        List<BlocksPieceData> list = new List<BlocksPieceData>(oriPieces);

        bool isEven = level % 2 == 0;
        if (isEven)
        {
            for (int i = 0; i < list.Count / 2; i++)
            {
                if (i % 2 == 0)
                {
                    int otherIndex = list.Count - 1 - i;
                    var temp = list[i];
                    list[i] = list[otherIndex];
                    list[otherIndex] = temp;
                }
            }
        }
        else
        {
            // For example, with n = 5 and A B C D E: i = 0 swaps 0 and 4, then i = 1 swaps 1 and
            // 2, giving E C B D A.
            for (int i = 0; i < list.Count / 2; i++)
            {
                int otherIndex = Mathf.Abs(list.Count - 1 - 2 * i) % list.Count;
                var temp = list[i];
                list[i] = list[otherIndex];
                list[otherIndex] = temp;
            }
        }

        return list;
    }


    /// <summary>
    /// Starts the play grid from the level template. Any cell holding a piece value (at or above
    /// STATUS_TAKED_START) becomes STATUS_NOT_TAKED, and all other values, such as the no-cell
    /// marker, are copied unchanged. The template must be at least CELL_COUNT by CELL_COUNT.
    /// </summary>
    private void initGameAreaCellStatus(BlocksLevelData levelData)
    {
        List<List<int>> templateCells = levelData.getCellsStatus();
        gameAreaCellsStatus = new List<List<int>>();
        for (int i = 0; i < BlocksAreaUtils.CELL_COUNT; i++)
        {
            List<int> row = new List<int>();
            for (int j = 0; j < BlocksAreaUtils.CELL_COUNT; j++)
            {
                if (templateCells[i][j] >= BlocksLevelGenerator.STATUS_TAKED_START)
                {
                    row.Add(BlocksLevelGenerator.STATUS_NOT_TAKED);
                }
                else
                {
                    row.Add(templateCells[i][j]);
                }
            }
            gameAreaCellsStatus.Add(row);
        }
    }

    /// <summary>
    /// Builds a 10 by 10 level in which every cell holds STATUS_TAKED_START, except the top-left 2
    /// by 2 block, which is set to STATUS_NO_CELL.
    /// </summary>
    private BlocksLevelData initLevelData()
    {
        BlocksLevelData levelData = new BlocksLevelData();
        List<List<int>> list = new List<List<int>>();
        for (int i = 0; i < 10; i++)
        {
            List<int> row = new List<int>();
            for (int j = 0; j < 10; j++)
            {
                row.Add(BlocksLevelGenerator.STATUS_TAKED_START);
            }
            list.Add(row);
        }

        list[0][0] = BlocksLevelGenerator.STATUS_NO_CELL;
        list[0][1] = BlocksLevelGenerator.STATUS_NO_CELL;
        list[1][0] = BlocksLevelGenerator.STATUS_NO_CELL;
        list[1][1] = BlocksLevelGenerator.STATUS_NO_CELL;

        levelData.setCellsStatus(list);

        return levelData;
    }

    /// <summary>
    /// Tries to drop a piece at the cell under its current position. It returns false, leaving the
    /// grid unchanged, if the piece's bounding box leaves the board or any of its filled cells
    /// lands on a non-free cell owned by something else. Otherwise it moves the piece's grid marks
    /// there and returns true.
    /// </summary>
    public bool placeInGameArea(BlocksPieceController controller)
    {
        Vector2 pos = BlocksAreaUtils.instance.getPositionCellIndex(controller.transform.localPosition, controller.getPieceWidth());
        int cellRow = (int)pos.x;
        int cellCol = (int)pos.y;
        BlocksPieceData pieceData = controller.getPieceData();
        // pos.x and pos.y are checked as floats because the int casts truncate toward zero, so a
        // value such as -0.5 would become 0 and pass. For example, a 2-row piece at row 8 with
        // CELL_COUNT 10 ends at row 9 and fits; at row 9 it does not.
        if (pos.x < 0 || cellRow + pieceData.getRowCount() - 1 >= BlocksAreaUtils.CELL_COUNT
            || pos.y < 0 || cellCol + pieceData.getColumnCount() - 1 >= BlocksAreaUtils.CELL_COUNT)
        {
            return false;
        }

        List<List<int>> pieceCells = pieceData.getCellsStatus();
        for (int i = 0; i < pieceData.getRowCount(); i++)
        {
            for (int j = 0; j < pieceData.getColumnCount(); j++)
            {
                // Empty cells of the piece's bounding box are ignored. Cells already marked with
                // this piece's own index count as free, so a piece can be dropped partly over its
                // previous spot.
                if (pieceCells[i][j] == pieceData.getPieceIndex() && gameAreaCellsStatus[cellRow + i][cellCol + j] != BlocksLevelGenerator.STATUS_NOT_TAKED &&
                    gameAreaCellsStatus[cellRow + i][cellCol + j] != pieceData.getPieceIndex())
                {
                    return false;
                }
            }
        }
        // reset cells status
        resetCellStatusForPiece(pieceData, cellRow, cellCol);
        return true;
    }

    /// <summary>
    /// Moves a piece's marks in the grid: every cell holding its index is cleared first, then each
    /// filled cell of the piece is written at rowIndex, cloumnIndex plus its offset. Callers must
    /// have checked bounds, because nothing is checked here.
    /// </summary>
    public void resetCellStatusForPiece(BlocksPieceData pieceData, int rowIndex, int cloumnIndex)
    {
        List<List<int>> pieceCells = pieceData.getCellsStatus();
        logCurrentCellsStatus();
        clearCellStatus(pieceData.getPieceIndex());
        logCurrentCellsStatus();
        for (int i = 0; i < pieceData.getRowCount(); i++)
        {
            for (int j = 0; j < pieceData.getColumnCount(); j++)
            {
                if (pieceCells[i][j] == pieceData.getPieceIndex())
                {
                    gameAreaCellsStatus[rowIndex + i][cloumnIndex + j] = pieceData.getPieceIndex();
                }
            }
        }
        logCurrentCellsStatus();
    }
    /// <summary>
    /// Shows the drop-preview cell for each filled piece cell that would land inside the board on a
    /// free cell or on this piece's own cell, and hides every other preview cell. cellIndex holds
    /// the row in x and the column in y.
    /// </summary>
    public void resetShadow(BlocksPieceController controller, Vector2 cellIndex)
    {
        List<List<GameObject>> gameObjects = controller.getShadowCells();
        int cellRow = (int)cellIndex.x;
        int cellCol = (int)cellIndex.y;
        BlocksPieceData pieceData = controller.getPieceData();
        List<List<int>> pieceCells = pieceData.getCellsStatus();
        for (int i = 0; i < pieceData.getRowCount(); i++)
        {
            for (int j = 0; j < pieceData.getColumnCount(); j++)
            {
                if (pieceCells[i][j] == pieceData.getPieceIndex() && cellRow + i >= 0 && cellRow + i < BlocksAreaUtils.CELL_COUNT &&
                    cellCol + j >= 0 && cellCol + j < BlocksAreaUtils.CELL_COUNT && 
                    (gameAreaCellsStatus[cellRow + i][cellCol + j] == BlocksLevelGenerator.STATUS_NOT_TAKED ||
                    gameAreaCellsStatus[cellRow + i][cellCol + j] == pieceData.getPieceIndex()))
                {
                    gameObjects[i][j].SetActive(true);
                }
                else
                {
                    if (gameObjects[i][j] != null)
                    {
                        gameObjects[i][j].SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears every grid cell marked with pieceIndex, wherever the piece was placed; an index that
    /// appears nowhere changes nothing.
    /// </summary>
    public void clearCellStatus(int pieceIndex)
    {
        for (int i = 0; i < gameAreaCellsStatus.Count; i++)
        {
            for (int j = 0; j < gameAreaCellsStatus[i].Count; j++)
            {
                if (gameAreaCellsStatus[i][j] == pieceIndex)
                {
                    gameAreaCellsStatus[i][j] = BlocksLevelGenerator.STATUS_NOT_TAKED;
                }
            }
        }
    }

    /// <summary>
    /// The level is complete only when no grid cell is STATUS_NOT_TAKED. No-cell markers do not
    /// block it. On success the palette is cleared so the next init picks a new one, the guide is
    /// skipped, and LevelManager is told.
    /// </summary>
    public void checkSuccess()
    {
        logCurrentCellsStatus();
        for (int i = 0; i < gameAreaCellsStatus.Count; i++)
        {
            for (int j = 0; j < gameAreaCellsStatus[0].Count; j++)
            {
                if (gameAreaCellsStatus[i][j] == BlocksLevelGenerator.STATUS_NOT_TAKED)
                {
                    return;
                }
            }
        }
        pieceColors = new List<Color>();
        BlocksGuideManager.instance.skipGuide();
        LevelManager.levelComplete();
    }

    /// <summary>
    /// Builds a text picture of the grid with the highest row first, each row as space-separated
    /// cell values.
    /// </summary>
    private void logCurrentCellsStatus()
    {
        string content = string.Empty;
        for (int i = gameAreaCellsStatus.Count - 1; i >= 0; i--)
        {
            var row = gameAreaCellsStatus[i];
            string rowstr = string.Empty;
            for (int j = 0; j < row.Count; j++)
            {
                rowstr = rowstr + " "+ gameAreaCellsStatus[i][j];
            }
            content = content + "\n" + rowstr;
        }
    }

    public void skipNewbie(HUIEvent huiEvent)
    {
        BlocksGuideManager.instance.skipGuide();
    }

    /// <summary>
    /// Solves one piece per call: the first controller not in its correct position is moved there
    /// and recorded in hintedIndex. Any piece overlapping its target cells is sent back to the
    /// select area, and its grid marks are rewritten at the piece's correct row and column.
    /// checkSuccess runs even when every piece was already correct.
    /// </summary>
    public void hint(HUIEvent huiEvent)
    {
        for (int i = 0; i < controllers.Count; i++)
        {
            if (!controllers[i].checkPositionCorrect())
            {
                controllers[i].setToCorrectPos();
                hintedIndex.Add(controllers[i].getPieceData().getPieceIndex());
                BlocksPieceData pieceData = controllers[i].getPieceData();
                // This runs after setToCorrectPos because clearPieceArea works out the target
                // cells from the controller's local position at the time of the call.
                clearPieceArea(controllers[i]);
                resetCellStatusForPiece(pieceData, pieceData.getCorrectRow(), pieceData.getCorrectColumn());
                break;
            }
        }

        checkSuccess();
    }

    /// <summary>
    /// Returns to the select area every other piece whose grid cells overlap the filled cells of
    /// this piece at its current position, and clears those pieces' marks. Since an evicted piece's
    /// cells are cleared at once, later overlapping cells no longer match it, so each piece is
    /// evicted once.
    /// </summary>
    public void clearPieceArea(BlocksPieceController controller)
    {
        Vector2 pos = BlocksAreaUtils.instance.getPositionCellIndex(controller.transform.localPosition, controller.getPieceWidth());
        int cellRow = (int)pos.x;
        int cellCol = (int)pos.y;
        BlocksPieceData pieceData = controller.getPieceData();
        List<List<int>> pieceCells = pieceData.getCellsStatus();
        for (int i = 0; i < pieceData.getRowCount(); i++)
        {
            for (int j = 0; j < pieceData.getColumnCount(); j++)
            {
                if (pieceCells[i][j] >= BlocksLevelGenerator.STATUS_TAKED_START && 
                    gameAreaCellsStatus[cellRow + i][cellCol + j] >= BlocksLevelGenerator.STATUS_TAKED_START &&
                    gameAreaCellsStatus[cellRow + i][cellCol + j] != pieceData.getPieceIndex())
                {
                    // move the overlapped piece back to the select area
                    int pieceIndex = gameAreaCellsStatus[cellRow + i][cellCol + j];
                    BlocksPieceController pController = getPieceController(pieceIndex);
                    pController.setToSelectArea();
                    clearCellStatus(pieceIndex);
                }
            }
        }
    }

    /// <summary>
    /// Linear search by piece index; returns null when no controller of the current level has that
    /// index.
    /// </summary>
    public BlocksPieceController getPieceController(int pieceIndex)
    {
        for (int i = 0; i < controllers.Count; i++)
        {
            if (controllers[i].getPieceData().getPieceIndex() == pieceIndex)
            {
                return controllers[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Reset handler. init clears hintedIndex, so a copy is taken first and restored afterwards.
    /// Each hinted piece is then put back in its correct place and its cells marked, so hints
    /// survive a reset while every other piece returns to the select area.
    /// </summary>
    public void refresh(HUIEvent huiEvent)
    {
        List<int> hintedList = new List<int>(hintedIndex);
        init();
        hintedIndex = hintedList;
        for (int i = 0; i < controllers.Count; i++)
        {
            if (hintedIndex.Contains(controllers[i].getPieceData().getPieceIndex()))
            {
                controllers[i].setToCorrectPos();
                // The target cell is derived from the position the piece has after
                // setToCorrectPos, not read from the piece data as in hint.
                Vector2 pos = BlocksAreaUtils.instance.getPositionCellIndex(controllers[i].transform.localPosition, controllers[i].getPieceWidth());
                int cellRow = (int)pos.x;
                int cellCol = (int)pos.y;
                resetCellStatusForPiece(controllers[i].getPieceData(), cellRow, cellCol);
            }
        }
    }

    public void toHome()
    {
        SceneManager.LoadScene("Home");
    }

    /// <summary>
    /// Puts every piece back to the normal render queue and then raises only this one, so at most
    /// one piece is drawn on top at a time.
    /// </summary>
    public void setPieceToTop(BlocksPieceController controller)
    {
        for (int i = 0; i < controllers.Count; i++)
        {
            controllers[i].setRenderQueueToNormal();
        }
        controller.setRenderQueueToTop();
    }

    /// <summary>
    /// Parses a hex colour string with Unity's ColorUtility and returns the colour it writes out;
    /// the success flag it returns is not checked here.
    /// </summary>
    public static Color parseColorStr(string hexColor)
    {
        Color result = new Color();
        ColorUtility.TryParseHtmlString(hexColor, out result);
        return result;
    }

    /// <summary>
    /// Picks a random palette stored under the piece count; Random.Range with ints excludes the
    /// upper bound, so any stored palette can be chosen. For 7 pieces there are two palettes, so
    /// index 0 or 1.
    /// </summary>
    void initPieceColors(int pieceCount)
    {
        if (colors.ContainsKey(pieceCount))
        {
            List<List<Color>> lists = colors[pieceCount];
            if (lists.Count != 0)
            {
                int index = Random.Range(0, lists.Count);
                pieceColors = lists[index];
            }
        }
        // When no palette exists for this count, such as for 2 or 19 pieces, the single ten-colour
        // palette under key 10 is used instead.
        if (pieceColors == null || pieceColors.Count == 0)
        {
            pieceColors = colors[10][0];
            LogUtil.Log("pieceColors");
        }
    }
}
