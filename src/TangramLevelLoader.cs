/*
 * Builds and runs one tangram level. Each init call destroys the previous pieces, loads the
 * current level, lays its pieces in one or two rows in the select area at a common scale, places
 * obstacle pieces at their board positions, and hands the tray pieces to the guide manager. A
 * piece's place in controllers is also its index, and the collision checks, hint and refresh all
 * rely on that. checkCollision converts mesh and piece-data vertices to world space as vertex
 * times localScale.x plus position. It then runs a fixed series of geometric tests and returns the
 * first overlapping piece's index, COLLISION_EDGE or COLLISION_NO. Hint and reset arrive as UI
 * events that are registered in Awake and removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Pelvavik;

public class TangramLevelLoader : MonoBehaviour {

    /// <summary>
    /// Set in Awake and cleared in OnDestroy. getColorIndex reads the colour-mode tables through
    /// this field rather than through this, so it needs Awake to have run first.
    /// </summary>
    public static TangramLevelLoader instance;

    public GameObject piecePrefab;
    public GameObject selectArea;
    public GameObject piecePanel;

    public LineRenderer lineRender;

    /// <summary>
    /// Holds the tray pieces first, in tray order, followed by the obstacles. The list position of
    /// each entry is the index given to setPieceData, which is why the checks can skip the moving
    /// piece by comparing the loop counter with getIndex().
    /// </summary>
    List<PieceController> controllers = new List<PieceController>();

    /// <summary>
    /// texturesIndex takes i modulo this array's length, so the array must not be empty when
    /// initColorsIndex runs.
    /// </summary>
    public Texture[] pieceTextures;
    public Texture hintTexture;

    /// <summary>
    /// Both markers are negative, so they can never clash with a controller index. clearPieceArea
    /// depends on this when it treats only results of 0 or more as pieces.
    /// </summary>
    public static int COLLISION_NO = -2;
    public static int COLLISION_EDGE = -1;

    /// <summary>
    /// Keys 0 to 19 are opaque colours. shadowColors holds the same hues with alpha 7f instead of
    /// ff, about half opacity.
    /// </summary>
    public Dictionary<int, Color> pieceColors = new Dictionary<int, Color>();
    public Dictionary<int, Color> shadowColors = new Dictionary<int, Color>();

    public Dictionary<int, List<int>> colorMode1 = new Dictionary<int, List<int>>();
    public Dictionary<int, List<int>> colorMode2 = new Dictionary<int, List<int>>();

    /// <summary>
    /// Holds one 0-based pieceColors key per tray slot. It persists across init calls, so a reset
    /// keeps each slot's colour. It is rebuilt only when it is shorter than the piece count and is
    /// cleared by checkSuccess. texturesIndex follows the same lifecycle.
    /// </summary>
    public List<int> colorsIndex = new List<int>();
    public List<int> texturesIndex = new List<int>();

    /// <summary>
    /// Controller indices that hint has snapped to their correct place. refresh replays this list
    /// after rebuilding the level.
    /// </summary>
    public List<int> hintedIndex = new List<int>();

    /// <summary>
    /// Fills both tables with the same 20 keys, converting each hex string through parseColorStr.
    /// </summary>
    private void initColors()
    {
        pieceColors[0] = parseColorStr("#ec4747ff");
        pieceColors[1] = parseColorStr("#ec4095ff");
        pieceColors[2] = parseColorStr("#ac8eaaff");
        pieceColors[3] = parseColorStr("#c444ffff");
        pieceColors[4] = parseColorStr("#7944ffff");
        pieceColors[5] = parseColorStr("#2060e2ff");
        pieceColors[6] = parseColorStr("#249fedff");
        pieceColors[7] = parseColorStr("#75afaeff");
        pieceColors[8] = parseColorStr("#1cc3b1ff");
        pieceColors[9] = parseColorStr("#1fc264ff");
        pieceColors[10] = parseColorStr("#76c80dff");
        pieceColors[11] = parseColorStr("#b4ba0cff");
        pieceColors[12] = parseColorStr("#f9c201ff");
        pieceColors[13] = parseColorStr("#f99301ff");
        pieceColors[14] = parseColorStr("#fd7727ff");
        pieceColors[15] = parseColorStr("#af785bff");
        pieceColors[16] = parseColorStr("#32367bff");
        pieceColors[17] = parseColorStr("#833d32ff");
        pieceColors[18] = parseColorStr("#695653ff");
        pieceColors[19] = parseColorStr("#696977ff");
        
        shadowColors[0] = parseColorStr("#ec47477f");
        shadowColors[1] = parseColorStr("#ec40957f");
        shadowColors[2] = parseColorStr("#ac8eaa7f");
        shadowColors[3] = parseColorStr("#c444ff7f");
        shadowColors[4] = parseColorStr("#7944ff7f");
        shadowColors[5] = parseColorStr("#2060e27f");
        shadowColors[6] = parseColorStr("#249fed7f");
        shadowColors[7] = parseColorStr("#75afae7f");
        shadowColors[8] = parseColorStr("#1cc3b17f");
        shadowColors[9] = parseColorStr("#1fc2647f");
        shadowColors[10] = parseColorStr("#76c80d7f");
        shadowColors[11] = parseColorStr("#b4ba0c7f");
        shadowColors[12] = parseColorStr("#f9c2017f");
        shadowColors[13] = parseColorStr("#f993017f");
        shadowColors[14] = parseColorStr("#fd77277f");
        shadowColors[15] = parseColorStr("#af785b7f");
        shadowColors[16] = parseColorStr("#32367b7f");
        shadowColors[17] = parseColorStr("#833d327f");
        shadowColors[18] = parseColorStr("#6956537f");
        shadowColors[19] = parseColorStr("#6969777f");
    }

    private void initColorModes()
    {
        // Keyed by piece count, and each list holds exactly that many entries. The values are
        // 1-based keys into pieceColors, and getColorIndex subtracts 1. Counts with no entry
        // fall back to cycling through all colours.
        colorMode1[4] = new List<int> { 1, 13, 11, 6 };
        colorMode2[4] = new List<int> { 11, 13, 5, 2 };

        colorMode1[5] = new List<int> { 1, 13, 11, 6, 15 };
        colorMode2[5] = new List<int> { 11, 13, 5, 2 , 7};

        colorMode1[6] = new List<int> { 1, 13, 11, 6, 15, 16 };
        colorMode2[6] = new List<int> { 11, 13, 5, 2, 7 , 15};

        colorMode1[7] = new List<int> { 1, 13, 11 ,6, 9, 15, 4 };
        colorMode2[7] = new List<int> { 11, 13, 5, 2, 7 , 15, 3};

        colorMode1[8] = new List<int> { 1, 13, 11, 6, 9,  15, 4, 16 };
        colorMode2[8] = new List<int> { 11, 13, 5, 2, 7, 15, 3, 9 };

        // From nine pieces upward the two modes hold identical lists, so the random mode choice
        // only changes colours for levels with four to eight pieces.
        colorMode1[9] = new List<int> { 1, 13, 11, 6, 9, 15, 4, 3, 7 };
        colorMode2[9] = new List<int> { 1, 13, 11, 6, 9, 15, 4, 3, 7 };

        colorMode1[10] = new List<int> { 1, 13, 11, 6, 9, 15, 4, 3, 7, 2};
        colorMode2[10] = new List<int> { 1, 13, 11, 6, 9, 15, 4, 3, 7, 2 };

        colorMode1[11] = new List<int> { 1, 13, 11, 6, 9, 15, 4, 3, 7, 2, 10 };
        colorMode2[11] = new List<int> { 1, 13, 11, 6, 9, 15, 4, 3, 7, 2 , 10};

        colorMode1[12] = new List<int> { 1, 13, 11, 6, 9, 15, 4, 3, 7, 2 , 10 , 16};
        colorMode2[12] = new List<int> { 1, 13, 11, 6, 9, 15, 4, 3, 7, 2, 10, 16 };

        colorMode1[13] = new List<int> { 1, 13, 11, 6, 9, 15, 4, 3, 7, 2, 10, 16 , 5};
        colorMode2[13] = new List<int> { 1, 13, 11, 6, 9, 15, 4, 3, 7, 2, 10, 16, 5};

        colorMode1[14] = new List<int> { 1, 13, 11, 6, 9, 15, 4, 3, 7, 2, 10, 16, 5, 12 };
        colorMode2[14] = new List<int> { 1, 13, 11, 6, 9, 15, 4, 3, 7, 2, 10, 16, 5, 12 };

        colorMode1[15] = new List<int> { 1, 13, 11, 6, 9, 15, 4, 3, 7, 2, 10, 16, 5, 8, 14 };
        colorMode2[15] = new List<int> { 1, 13, 11, 6, 9, 15, 4, 3, 7, 2, 10, 16, 5, 8, 14 };

        colorMode1[16] = new List<int> { 1, 13, 11, 6, 9, 15, 4, 3, 7, 2, 10, 16, 5, 8, 14, 12 };
        colorMode2[16] = new List<int> { 1, 13, 11, 6, 9, 15, 4, 3, 7, 2, 10, 16, 5, 8, 14, 12 };
    }

    // Use this for initialization

    private void Awake()
    {
        // If another loader wakes later, it takes over this static reference.
        instance = this;

        // Each listener added here has a matching removal in OnDestroy with the same delegate.
        Singleton<HUIEventManager>.Instance.AddUIEventListener(enUIEventID.UI_Game_Hint, hint);
        Singleton<HUIEventManager>.Instance.AddUIEventListener(enUIEventID.UI_Game_Reset, refresh);
        Singleton<HUIEventManager>.Instance.AddUIEventListener(enUIEventID.UI_Skip_NewbieGuide, skipNewbie);

        // The colour tables are filled only when they are still empty, so this component never
        // fills them twice.
        if(shadowColors.Count == 0)
        {
            initColors();
            initColorModes();
        }
    }

    void OnDestroy()
    {
        instance = null;

        Singleton<HUIEventManager>.Instance.RemoveUIEventListener(enUIEventID.UI_Game_Hint, hint);
        Singleton<HUIEventManager>.Instance.RemoveUIEventListener(enUIEventID.UI_Game_Reset, refresh);
        Singleton<HUIEventManager>.Instance.RemoveUIEventListener(enUIEventID.UI_Skip_NewbieGuide, skipNewbie);
    }

    /// <summary>
    /// Builds the first layout once the scene's other objects have had their Awake calls.
    /// </summary>
    void Start () {
        init();
    }

    /// <summary>
    /// Builds the whole level from LevelManager's current section and level. Start calls it, and
    /// refresh calls it again for a reset.
    /// </summary>
    public void init()
    {
        hintedIndex.Clear();

        // The count is captured before the loop because the list shrinks as it runs. With 3
        // controllers, i is 3 and index 0 is removed three times, which leaves the list empty.
        for (int i = controllers.Count, j = 0; j < i; j++)
        {
            PieceController controller = controllers[0];
            controllers.RemoveAt(0);
            Destroy(controller.gameObject);
        }

        LevelData _levelData = TangramLevelManager.getLevel(LevelManager.getCurrentSection().Id, LevelManager.currentLevel);

        // A level that reports 0 cells falls back to OLD_CELL_COUNT.
        TangramAreaUtils.Instance.setCellCount(_levelData.getCellCount() == 0 ? TangramAreaUtils.OLD_CELL_COUNT : _levelData.getCellCount());

        List<TangramPieceData> _pieces = _levelData.getPieces();

        // Each piece's out-rectangle is prepared before any layout or collision work uses the
        // piece.
        for (int i = 0; i < _pieces.Count; i++)
        {
            TangramLevelGenerator.setPieceOutRectangle(_pieces[i]);
        }

        int _maxCells = 0;
        // _maxCells ends as the largest horizontal or vertical cell span of any piece. Dividing by
        // it makes the biggest piece fit inside one slot.
        for (int i = 0; i < _pieces.Count; i++)
        {
            _maxCells = Mathf.Max(_pieces[i].getVerCells(), Mathf.Max(_maxCells, _pieces[i].getHorCells()));
        }

        _levelData.setMaxCells(_maxCells);

        // Colours are regenerated only when there are too few entries. A reset of the same level
        // keeps its colours, and a level with fewer pieces reuses the first entries of the list.
        if(colorsIndex.Count < _pieces.Count)
        {
            initColorsIndex(_pieces.Count);
        }
        
        Vector2 _pieceAreaSize = TangramAreaUtils.Instance.getGameSelectBounds();
        // All pieces sit in one row unless there are more than SELECT_AREA_ONE_ROW_COUNT. In that
        // case two rows hold ceil(n/2) columns each, so 7 pieces give 4 columns.
        int _pieceRow = 1, _pieceLine = _pieces.Count;

        if (_pieces.Count > TangramAreaUtils.SELECT_AREA_ONE_ROW_COUNT)
        {
            _pieceRow = 2;
            _pieceLine = Mathf.CeilToInt(_pieces.Count * 1f / _pieceRow);
        }

        // Slot width is the area width minus the gaps between columns, split evenly. An area width
        // of 10 with 4 columns and a margin of 0.4 gives (10 - 1.2) / 4 = 2.2.
        float _pieceItemWidth = (_pieceAreaSize.x - (_pieceLine - 1) * TangramAreaUtils.Instance.getGameSelectAreaItemMargin()) / (_pieceLine);
        float _pieceItemHeight = _pieceAreaSize.y / _pieceRow;

        if(_pieceRow == 2)
        {
            // With two rows, one line margin is taken out of the height before it is split.
            _pieceItemHeight = (_pieceAreaSize.y - TangramAreaUtils.Instance.getGameSelectAreaLineMargin()) / (_pieceRow);
        }

        // One scale serves every piece. With slots of 2.2 by 1.8 and a maxCells of 3, the scale is
        // 1.8 / 3 = 0.6.
        float _scale = Mathf.Min(_pieceItemHeight, _pieceItemWidth) / _levelData.getMaxCells();

        // These are the centre of the first column and of the top row. Horizontally the select
        // area is taken as centred on x = 0, and vertically it is placed around
        // getGameSelectCenter().y.
        float _startX = - _pieceAreaSize.x / 2 + _pieceItemWidth / 2;
        float _startY = TangramAreaUtils.Instance.getGameSelectCenter().y + _pieceAreaSize.y / 2 - _pieceItemHeight / 2;

        bool _showOutRectangle = Random.Range(0, 2) == 0;

        // Only the display order changes here. Piece counts and colour slots still come from
        // _pieces.
        List<TangramPieceData> _randomPieces = randomPieces(LevelManager.currentLevel , _pieces);

        for (int i = 0; i < _pieces.Count; i++)
        {
            TangramPieceData _pieceData = _randomPieces[i];

            // For the first slot of the second row when the count is odd, startX moves right by
            // half a slot plus half a margin, and the shift stays for the rest of the row. With 7
            // pieces and 4 columns this fires at i = 4 and centres the row of three under the row
            // of four.
            if (i / _pieceLine != 0 && _pieces.Count % 2 != 0 && i % _pieceLine == 0)
            {
                _startX += (_pieceItemWidth + TangramAreaUtils.Instance.getGameSelectAreaItemMargin()) / 2;
            }

            // x is the column's offset of slot width plus margin from startX, so column 2 sits at
            // startX + 2 * (width + margin).
            float _pos_X = _startX + i % _pieceLine * _pieceItemWidth + (i % _pieceLine) * TangramAreaUtils.Instance.getGameSelectAreaItemMargin();
            float _pos_Y = _startY - i / _pieceLine * _pieceItemHeight;

            // Rows after the first also move down by the line margin.
            if (i / _pieceLine != 0)
            {
                _pos_Y = _startY - i / _pieceLine * _pieceItemHeight - TangramAreaUtils.Instance.getGameSelectAreaLineMargin();
            }

            Vector3 startPosition = new Vector3(_pos_X, _pos_Y);

            // Subtracting the scaled bounding-box centre puts the piece's visual centre, rather
            // than its local origin, on the slot centre.
            startPosition -= getCenterPointForPiece(_pieceData) * _scale;

            GameObject piece = Instantiate(piecePrefab, startPosition, Quaternion.identity);
            piece.transform.localScale = new Vector3(_scale, _scale, _scale);

            piece.name = "Piece" + i;
            piece.transform.SetParent(piecePanel.transform);

            List<Vector2> colliders = new List<Vector2>();

            Vector3 localCenter = getCenterPointForPiece(_pieceData);

            // The four corners of the piece's slot, given in the piece's local units. Half the
            // slot size is divided by the scale and offset by the local centre, so after scaling
            // and positioning the rectangle lines up with the slot.
            colliders.Add(new Vector2(-_pieceItemWidth / 2, - _pieceItemHeight / 2) / _scale + (Vector2)localCenter);
            colliders.Add(new Vector2(_pieceItemWidth/2, -_pieceItemHeight/2) / _scale + (Vector2)localCenter);
            colliders.Add(new Vector2(_pieceItemWidth/2, _pieceItemHeight/2) / _scale + (Vector2)localCenter);
            colliders.Add(new Vector2(-_pieceItemWidth/2, _pieceItemHeight/2) / _scale + (Vector2)localCenter);

            var pc = piece.GetComponent<PieceController>();

            // The first argument is false for tray pieces and true for obstacles. The index i
            // equals this controller's position in controllers.
            pc.setPieceData(false, _pieces.Count, _pieceData, i, this, false, colliders, getCenterPointForPiece(_pieceData).x);

            controllers.Add(pc);

            // Passes the tray position and scale along with the piece's correct board position
            // from getCorrectPosition.
            pc.setSelectAreaPosition(piece.transform.position, piece.transform.localScale, TangramAreaUtils.Instance.getCorrectPosition(_pieceData));
        }

        List<TangramPieceData> _obstacle_pieces = _levelData.getObstaclePieces();
        for (int i = 0; i < _obstacle_pieces.Count; i++)
        {
            TangramPieceData _pieceData = _obstacle_pieces[i];

            Vector3 _correctPos = TangramAreaUtils.Instance.getCorrectPosition(_pieceData);

            // Obstacles start directly at their correct board position, at the same scale as the
            // tray pieces.
            GameObject piece = Instantiate(piecePrefab, _correctPos, Quaternion.identity);
            piece.transform.localScale = new Vector3(_scale, _scale, _scale);

            piece.name = "obstaclePiece" + i;
            piece.transform.SetParent(piecePanel.transform);

            List<Vector2> colliders = new List<Vector2>();

            Vector3 localCenter = getCenterPointForPiece(_pieceData);

            // Obstacle collider rectangles are sized from the tray slot, just as tray pieces are.
            colliders.Add(new Vector2(-_pieceItemWidth / 2, -_pieceItemHeight / 2) / _scale + (Vector2)localCenter);
            colliders.Add(new Vector2(_pieceItemWidth / 2, -_pieceItemHeight / 2) / _scale + (Vector2)localCenter);
            colliders.Add(new Vector2(_pieceItemWidth / 2, _pieceItemHeight / 2) / _scale + (Vector2)localCenter);
            colliders.Add(new Vector2(-_pieceItemWidth / 2, _pieceItemHeight / 2) / _scale + (Vector2)localCenter);

            var pc = piece.GetComponent<PieceController>();

            // Obstacle indices continue after the tray pieces, as their places in controllers do.
            pc.setPieceData(true, _pieces.Count, _pieceData, _pieces.Count + i, this, false, colliders, getCenterPointForPiece(_pieceData).x);

            controllers.Add(pc);

            pc.setSelectAreaPosition(piece.transform.position, piece.transform.localScale, TangramAreaUtils.Instance.getCorrectPosition(_pieceData));
            // Called after setSelectAreaPosition, so the select-area data is already set when the
            // piece becomes an obstacle.
            pc.setAsObstaclePieces();
        }

        // The guide walks the tray pieces only; obstacles never move.
        TangramGuideManager.instance.init(controllers.GetRange(0, _pieces.Count));
        // The animation starts only after init has received the tray controllers.
        TangramGuideManager.instance.playAnim();
    }

    /// <summary>
    /// Returns a reordered copy and never touches the level's own list. The order depends only on
    /// the level's parity and the list length, so the same level always shows the same order.
    /// </summary>
    private List<TangramPieceData> randomPieces(int level , List<TangramPieceData> oriPieces)
    {
        List<TangramPieceData> _retList = new List<TangramPieceData>(oriPieces);

        // On even levels, first-half positions with even i swap with their mirror. With A B C D E,
        // only i = 0 swaps, giving E B C D A.
        bool _isEvenLevel = level % 2 == 0;

        if(_isEvenLevel)
        {
            for (int i = 0; i < _retList.Count / 2; i++)
            {
                if (i % 2 == 0)
                {
                    int _changeIndex = _retList.Count - 1 - i;

                    TangramPieceData _temp = _retList[i];
                    _retList[i] = _retList[_changeIndex];
                    _retList[_changeIndex] = _temp;
                }
            }
        }
        else
        {
            for (int i = 0; i < _retList.Count / 2; i++)
            {
                // On odd levels, i swaps with (n - 1 - 2i) mod n. With A B C D E, i = 0 swaps with
                // 4 and i = 1 swaps with 2, giving E C B D A.
                int _changeIndex = Mathf.Abs((_retList.Count - 1 - 2 * i )) % _retList.Count;

                TangramPieceData _temp = _retList[i];
                _retList[i] = _retList[_changeIndex];
                _retList[_changeIndex] = _temp;
            }
        }

        return _retList;
    }

	// Update is called once per frame
	void Update () {
		
	}

    public void refresh(HUIEvent huiEvent)
    {
        // init clears hintedIndex, so the list is copied first and restored afterwards. The saved
        // indices stay valid because the same level rebuilds controllers in the same order.
        List<int> _hintList = new List<int>(hintedIndex);

        init();

        hintedIndex = _hintList;

        for (int i = 0; i < hintedIndex.Count; i++)
        {
            controllers[hintedIndex[i]].setToCorrectPos();
        }
    }

    public void skipNewbie(HUIEvent huiEvent)
    {
        // Forwards the skip request to the guide manager.
        TangramGuideManager.instance.skipGuide();
    }

    //返回碰撞片段
    public int checkCollision(PieceController controller)
    {
        // The first pass walks the moving piece's mesh outline as a closed polygon, checking each
        // edge against every outline edge of each board piece other than itself. The other piece
        // may not be in the select area. A clean crossing returns that piece at once, while
        // crossings that only touch at an endpoint or along a line are counted for the inside test
        // below.
        Vector3[] vertexs = controller.gameObject.GetComponent<MeshFilter>().mesh.vertices;

        for (int i = 0; i < vertexs.Length; i++)
        {
            Vector3 from = vertexs[i];
            Vector3 to;
            // The last vertex joins back to the first to close the outline.
            if (i == vertexs.Length - 1)
            {
                to = vertexs[0];
            }
            else
            {
                to = vertexs[i + 1];
            }

            // Only the x component of localScale and the position are applied. Rotation is not
            // part of this conversion.
            from = from * controller.gameObject.transform.localScale.x + controller.gameObject.transform.position;
            to = to * controller.gameObject.transform.localScale.x + controller.gameObject.transform.position;

            for (int j = 0; j < controllers.Count; j++)
            {
                // j is a list position, so this comparison is correct only while list positions
                // match each piece's stored index.
                if (j == controller.getIndex())
                {
                    continue;
                }

                //在选择区域的不检测
                if (controllers[j].isInSelectedArea())
                {
                    continue;
                }

                PieceController pc = controllers[j];
                Vector3[] vts = pc.gameObject.GetComponent<MeshFilter>().mesh.vertices;

                int overAreaAmount = 0;

                for (int k = 0; k < vts.Length; k++)
                {
                    Vector3 _from = vts[k];
                    Vector3 _to;
                    if (k == vts.Length - 1)
                    {
                        _to = vts[0];
                    }
                    else
                    {
                        _to = vts[k + 1];
                    }

                    _from = _from * pc.gameObject.transform.localScale.x + pc.gameObject.transform.position;
                    _to = _to * pc.gameObject.transform.localScale.x + pc.gameObject.transform.position;

                    if (TangramCheckCollision.IsIntersecting(from, to, _from, _to))
                    {
                        //是交点并且有一个不在边上
                        if (!TangramCheckCollision.IsPointEqual(from, _from) && !TangramCheckCollision.IsPointEqual(from, _to)
                            && !TangramCheckCollision.IsPointEqual(to, _from) && !TangramCheckCollision.IsPointEqual(to, _to))
                        {
                            // When an endpoint of either edge lies on the other edge, the two
                            // shapes may merely share a border, so the contact is counted instead
                            // of being reported.
                            if (!TangramCheckCollision.IsPointOnLine(from, _from, _to) && !TangramCheckCollision.IsPointOnLine(to, _from, _to)
                                && !TangramCheckCollision.IsPointOnLine(_from, from, to) && !TangramCheckCollision.IsPointOnLine(_to, from, to))
                            {
                                //相遇
                                return j;
                            }
                            else
                            {
                                overAreaAmount++;
                            }
                        }
                    }
                    else
                    {

                    }
                }

                // Two or more touching contacts leave it unclear whether the edge runs along the
                // other piece or through it. A point 30% along the moving edge settles this by
                // being tested for lying inside the other piece.
                if (overAreaAmount >= 2)
                {
                    Vector3 overCheckPoint = Vector3.Lerp(from, to, 0.3f);

                    if (checkInside(overCheckPoint, controllers[j]))
                    {
                        //碰撞点处于里面 将获得碰撞片段
                        return j;
                    }
                }
            }
        }

        // The fallback tests run in a fixed order and the first hit wins: triangle edge crossings,
        // one interior point per triangle, vertices inside, full coverage via checkOver, and
        // points along the edges. Only when none of these hits is the board border checked. Unlike
        // the first pass, most of these tests do not skip pieces in the select area.
        int index = checkTranglesCollision(controller);

        if (index != COLLISION_NO)
        {
            return index;
        }

        //是否collider inside
        index = checkPointInside(controller);

        if (index != COLLISION_NO)
        {
            return index;
        }

        index = checkInside(controller);

        if (index != COLLISION_NO)
        {
            return index;
        }

        //是否collider over
        for (int i = 0; i < controllers.Count; i++)
        {
            // The check runs in both directions. A piece can lie exactly on top of another of the
            // same shape, where neither outline crosses the other and no vertex is strictly
            // inside.
            if (checkOver(controller, controllers[i]))
            {
                return i;
            }
            if(checkOver(controllers[i] , controller))
            {
                return i;
            }
        }

        index = checkSideInside(controller);

        if (index != COLLISION_NO)
        {
            return index;
        }

        //是否在场景里
        if (checkOutSideEdge(controller))
        {
            return COLLISION_EDGE;
        }

        return COLLISION_NO;
    }

    public bool checkOver(PieceController controller , PieceController controller2)
    {
        // Returns true only when every mesh vertex of controller lies on some edge of controller2
        // and a sample point inside one of controller's triangles also lies inside controller2.
        // This is the case of a piece whose corners all rest on another piece's outline.
        Vector3[] vts = controller.gameObject.GetComponent<MeshFilter>().mesh.vertices;

        // Compares the index field of controller2 with the getIndex() of controller.
        if (controller2.index == controller.getIndex())
        {
            return false;
        }

        //在选择区域的不检测
        if (controller2.isInSelectedArea())
        {
            return false;
        }

        int overAreaAmount = 0;

        for (int k = 0; k < vts.Length; k++)
        {
            Vector3 _from = vts[k];
            _from = _from * controller.gameObject.transform.localScale.x + controller.gameObject.transform.position;

            Vector3[] _vts = controller2.gameObject.GetComponent<MeshFilter>().mesh.vertices;

            for (int j = 0; j < _vts.Length; j++)
            {
                Vector3 from = _vts[j];
                Vector3 to;
                if (j == _vts.Length - 1)
                {
                    to = _vts[0];
                }
                else
                {
                    to = _vts[j + 1];
                }

                from = from * controller2.gameObject.transform.localScale.x + controller2.gameObject.transform.position;
                to = to * controller2.gameObject.transform.localScale.x + controller2.gameObject.transform.position;


                // The break counts each vertex at most once. The total can therefore equal vertex
                // count only if every vertex sits on the outline.
                if (TangramCheckCollision.IsPointOnLine(_from, from, to))
                {
                    overAreaAmount++;
                    break;
                }
            }
        }


        if (overAreaAmount == vts.Length)
        {
            TangramPieceData _pieceData = controller.getPieceData();

            int[] triangles = _pieceData.getTriangles();
            List<Vector3> vertexs = _pieceData.getVertexs();

            int trianglesAmount = triangles.Length / 3;
            // Random.Range with integer bounds picks the triangle whose interior point is tested.
            int _index = UnityEngine.Random.Range(0, trianglesAmount - 1);

            Vector3 _v0 = vertexs[triangles[_index * 3]];
            Vector3 _v1 = vertexs[triangles[_index * 3 + 1]];
            Vector3 _v2 = vertexs[triangles[_index * 3 + 2]];

            // For a triangle (0,0), (1,0), (0,1): i0 is (0.6,0), i1 is (0.4,0.6), and the check
            // point is (0.48,0.36). Since 0.48 + 0.36 < 1, the point lies strictly inside.
            Vector3 i0 = Vector3.Lerp(_v0, _v1, 0.6f);
            Vector3 i1 = Vector3.Lerp(_v1, _v2, 0.6f);
            Vector3 checkPoint = Vector3.Lerp(i0, i1, 0.6f);
            checkPoint = checkPoint * controller.gameObject.transform.localScale.x + controller.gameObject.transform.position;

            if (checkInside(checkPoint, controller2))
            {
                return true;
            }
        }

        return false;
    }

    //这里lerp 之后的顶点多，但是碰撞点每次只有一个
    public int checkInside(PieceController controller)
    {
        // Uses the piece-data vertices rather than the mesh, scaled into world space. The result
        // is the list index of the first other piece whose triangles contain any of those
        // vertices, or COLLISION_NO.
        List<Vector3> vertexs = controller.getPieceData().getVertexs();
        for(int i = 0; i < vertexs.Count; i++)
        {
            Vector3 returnPos = vertexs[i] * controller.gameObject.transform.localScale.x + controller.gameObject.transform.position;

            for (int j = 0; j < controllers.Count; j++)
            {
                if (j == controller.getIndex())
                {
                    continue;
                }

                PieceController pc = controllers[j];
                TangramPieceData pd = pc.getPieceData();
                int[] trianglesArray = pd.getTriangles();

                for (int k = 0; k < pd.getTriangles().Length; k += 3)
                {
                    Vector3 _v0 = pd.getVertexs()[trianglesArray[k]] * pc.gameObject.transform.localScale.x + pc.gameObject.transform.position;
                    Vector3 _v1 = pd.getVertexs()[trianglesArray[k + 1]] * pc.gameObject.transform.localScale.x + pc.gameObject.transform.position;
                    Vector3 _v2 = pd.getVertexs()[trianglesArray[k + 2]] * pc.gameObject.transform.localScale.x + pc.gameObject.transform.position;

                    if (TangramCheckCollision.IsPointInTriangle(returnPos, _v0, _v1, _v2))
                    {
                        return j;
                    }
                }
            }
        }

        return COLLISION_NO;
    }

    /// <summary>
    /// Takes one interior sample point from each triangle of the moving piece and reports the first
    /// other piece that contains it.
    /// </summary>
    public int checkPointInside(PieceController controller)
    {
        TangramPieceData pd = controller.getPieceData();

        int[] trianglesArray = controller.getPieceData().getTriangles();
        for (int k = 0; k < trianglesArray.Length; k += 3)
        {

            Vector3 _v0 = pd.getVertexs()[trianglesArray[k]] * controller.gameObject.transform.localScale.x + controller.gameObject.transform.position;
            Vector3 _v1 = pd.getVertexs()[trianglesArray[k + 1]] * controller.gameObject.transform.localScale.x + controller.gameObject.transform.position;
            Vector3 _v2 = pd.getVertexs()[trianglesArray[k + 2]] * controller.gameObject.transform.localScale.x + controller.gameObject.transform.position;

            // For a triangle (0,0), (1,0), (0,1): the inner lerps give (0.7,0) and (0.75,0.25),
            // and the sample is (0.7175,0.0875). That point is inside because 0.7175 + 0.0875 < 1.
            Vector3 returnPos = Vector3.Lerp(Vector3.Lerp(_v0, _v1, 0.7f), Vector3.Lerp(_v1, _v2, 0.25f), 0.35f);

            for (int i = 0; i < controllers.Count; i++)
            {
                if (i == controller.getIndex())
                {
                    continue;
                }

                PieceController pc = controllers[i];
                TangramPieceData returnPd = pc.getPieceData();
                int[] returnTrianglesArray = returnPd.getTriangles();

                for (int j = 0; j < returnPd.getTriangles().Length; j += 3)
                {
                    Vector3 __v0 = returnPd.getVertexs()[returnTrianglesArray[j]] * pc.gameObject.transform.localScale.x + pc.gameObject.transform.position;
                    Vector3 __v1 = returnPd.getVertexs()[returnTrianglesArray[j + 1]] * pc.gameObject.transform.localScale.x + pc.gameObject.transform.position;
                    Vector3 __v2 = returnPd.getVertexs()[returnTrianglesArray[j + 2]] * pc.gameObject.transform.localScale.x + pc.gameObject.transform.position;

                    if (TangramCheckCollision.IsPointInTriangle(returnPos, __v0, __v1, __v2))
                    {
                        return i;
                    }
                }

            }
        }

        return COLLISION_NO;
    }

    /// <summary>
    /// Catches overlaps where no vertex or interior sample of either piece lies inside the other.
    /// For each pair of triangles it tests a point 35% along each edge of one triangle against the
    /// other triangle, in both directions.
    /// </summary>
    public int checkSideInside(PieceController controller)
    {
        TangramPieceData pd = controller.getPieceData();

        int[] trianglesArray = controller.getPieceData().getTriangles();
        for (int k = 0; k < trianglesArray.Length; k += 3)
        {

            Vector3 _v0 = pd.getVertexs()[trianglesArray[k]] * controller.gameObject.transform.localScale.x + controller.gameObject.transform.position;
            Vector3 _v1 = pd.getVertexs()[trianglesArray[k + 1]] * controller.gameObject.transform.localScale.x + controller.gameObject.transform.position;
            Vector3 _v2 = pd.getVertexs()[trianglesArray[k + 2]] * controller.gameObject.transform.localScale.x + controller.gameObject.transform.position;
            
            for (int i = 0; i < controllers.Count; i++)
            {
                if (i == controller.getIndex())
                {
                    continue;
                }

                PieceController pc = controllers[i];
                TangramPieceData returnPd = pc.getPieceData();
                int[] returnTrianglesArray = returnPd.getTriangles();

                for (int j = 0; j < returnPd.getTriangles().Length; j += 3)
                {
                    Vector3 __v0 = returnPd.getVertexs()[returnTrianglesArray[j]] * pc.gameObject.transform.localScale.x + pc.gameObject.transform.position;
                    Vector3 __v1 = returnPd.getVertexs()[returnTrianglesArray[j + 1]] * pc.gameObject.transform.localScale.x + pc.gameObject.transform.position;
                    Vector3 __v2 = returnPd.getVertexs()[returnTrianglesArray[j + 2]] * pc.gameObject.transform.localScale.x + pc.gameObject.transform.position;

                    // On an edge from (0,0) to (1,0), the 35% point is (0.35,0). It is just off
                    // the vertex, so it does not sit on a shared corner.
                    Vector3 returnPos = Vector3.Lerp(_v0, _v1, 0.35f);

                    if (TangramCheckCollision.IsPointInTriangle(returnPos, __v0, __v1, __v2))
                    {
                        return i;
                    }

                    returnPos = Vector3.Lerp(_v1, _v2, 0.35f);

                    if (TangramCheckCollision.IsPointInTriangle(returnPos, __v0, __v1, __v2))
                    {
                        return i;
                    }

                    returnPos = Vector3.Lerp(_v2, _v0, 0.35f);

                    if (TangramCheckCollision.IsPointInTriangle(returnPos, __v0, __v1, __v2))
                    {
                        return i;
                    }


                    returnPos = Vector3.Lerp(__v0, __v1, 0.35f);

                    if (TangramCheckCollision.IsPointInTriangle(returnPos, _v0, _v1, _v2))
                    {
                        return i;
                    }

                    returnPos = Vector3.Lerp(__v1, __v2, 0.35f);

                    if (TangramCheckCollision.IsPointInTriangle(returnPos, _v0, _v1, _v2))
                    {
                        return i;
                    }

                    returnPos = Vector3.Lerp(__v2, __v0, 0.35f);

                    if (TangramCheckCollision.IsPointInTriangle(returnPos, _v0, _v1, _v2))
                    {
                        return i;
                    }
                }

            }
        }

        return COLLISION_NO;
    }

    /// <summary>
    /// Checks all nine edge pairs of each triangle pair with IsIntersectingAlternative. Whether two
    /// edges that only touch count as a hit depends on that helper.
    /// </summary>
    public int checkTranglesCollision(PieceController controller)
    {
        TangramPieceData pd = controller.getPieceData();

        int[] trianglesArray = controller.getPieceData().getTriangles();
        for (int k = 0; k < trianglesArray.Length; k += 3)
        {
            Vector3 v0 = pd.getVertexs()[trianglesArray[k]] * controller.gameObject.transform.localScale.x + controller.gameObject.transform.position;
            Vector3 v1 = pd.getVertexs()[trianglesArray[k + 1]] * controller.gameObject.transform.localScale.x + controller.gameObject.transform.position;
            Vector3 v2 = pd.getVertexs()[trianglesArray[k + 2]] * controller.gameObject.transform.localScale.x + controller.gameObject.transform.position;

            for (int i = 0; i < controllers.Count; i++)
            {
                if (i == controller.getIndex())
                {
                    continue;
                }

                PieceController pc = controllers[i];
                TangramPieceData returnPd = pc.getPieceData();
                int[] returnTrianglesArray = returnPd.getTriangles();

                for (int j = 0; j < returnPd.getTriangles().Length; j += 3)
                {
                    Vector3 v0_ = returnPd.getVertexs()[returnTrianglesArray[j]] * pc.gameObject.transform.localScale.x + pc.gameObject.transform.position;
                    Vector3 v1_ = returnPd.getVertexs()[returnTrianglesArray[j + 1]] * pc.gameObject.transform.localScale.x + pc.gameObject.transform.position;
                    Vector3 v2_ = returnPd.getVertexs()[returnTrianglesArray[j + 2]] * pc.gameObject.transform.localScale.x + pc.gameObject.transform.position;

                    if (TangramCheckCollision.IsIntersectingAlternative(v0, v1, v0_, v1_) ||
                            TangramCheckCollision.IsIntersectingAlternative(v0, v1, v1_, v2_) ||
                            TangramCheckCollision.IsIntersectingAlternative(v0, v1, v2_, v0_) ||
                            TangramCheckCollision.IsIntersectingAlternative(v1, v2, v0_, v1_) ||
                              TangramCheckCollision.IsIntersectingAlternative(v1, v2, v1_, v2_) ||
                                TangramCheckCollision.IsIntersectingAlternative(v1, v2, v2_, v0_) ||
                                TangramCheckCollision.IsIntersectingAlternative(v2, v0, v0_, v1_) ||
                                TangramCheckCollision.IsIntersectingAlternative(v2, v0, v1_, v2_) ||
                                  TangramCheckCollision.IsIntersectingAlternative(v2, v0, v2_, v0_))
                    {
                        return i;
                    }
                    
                }

            }
        }

        return COLLISION_NO;
    }

    /// <summary>
    /// Returns true when point lies in any triangle of the given piece in world space. It is the
    /// inside test that checkCollision and checkOver rely on.
    /// </summary>
    public bool checkInside(Vector3 point, PieceController controller)
    {
        TangramPieceData pd = controller.getPieceData();
        int[] trianglesArray = pd.getTriangles();

        for (int k = 0; k < pd.getTriangles().Length; k += 3)
        {
            Vector3 __v0 = pd.getVertexs()[trianglesArray[k]] * controller.gameObject.transform.localScale.x + controller.gameObject.transform.position;
            Vector3 __v1 = pd.getVertexs()[trianglesArray[k + 1]] * controller.gameObject.transform.localScale.x + controller.gameObject.transform.position;
            Vector3 __v2 = pd.getVertexs()[trianglesArray[k + 2]] * controller.gameObject.transform.localScale.x + controller.gameObject.transform.position;

            if (TangramCheckCollision.IsPointInTriangle(point, __v0, __v1, __v2))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns true when any piece-data vertex lies beyond the board rectangle that starts at
    /// getGameMainStartXY.
    /// </summary>
    public bool checkOutSideEdge(PieceController controller)
    {
        List<Vector3> vertexs = controller.getPieceData().getVertexs();

        Vector2 startXY = TangramAreaUtils.Instance.getGameMainStartXY();

        float minX = startXY.x;
        float minY = startXY.y;

        float maxX = minX + TangramAreaUtils.Instance.getGameMainWidth();
        // Both extents come from getGameMainWidth, so the board is treated as a square.
        float maxY = minY + TangramAreaUtils.Instance.getGameMainWidth();

        for (int i = 0; i < vertexs.Count; i++)
        {
            Vector3 pos = vertexs[i] * controller.gameObject.transform.localScale.x + controller.gameObject.transform.position;

            // Since && binds tighter than ||, each clause means "beyond the limit and not
            // approximately equal to it". A vertex lying exactly on the border therefore still
            // counts as inside.
            if (!Mathf.Approximately(pos.x, minX) && pos.x < minX || !Mathf.Approximately(pos.x, maxX) && pos.x > maxX
                || !Mathf.Approximately(pos.y, minY) && pos.y < minY || !Mathf.Approximately(pos.y, maxY) && pos.y > maxY)
            {
                return true;
            }
        }

        return false;
    }

    //出界矩形是否在场景内（上一个检测场景内检测不了）
    public bool checkOutRectangleOutSideEdge(PieceController controller)
    {
        // Tests the piece's out-rectangle instead of its outline, placed from outRectangle's own
        // position. Each side allows a margin of half of the board width divided by CELL_COUNT.
        List<Vector3> vertexs = controller.getPieceData().getOutRectangleVertexs();

        Vector2 _gameMainSatrt = TangramAreaUtils.Instance.getGameMainStartXY();

        float minX = _gameMainSatrt.x;
        float minY = _gameMainSatrt.y;

        float maxX = minX + TangramAreaUtils.Instance.getGameMainWidth();
        float maxY = minY + TangramAreaUtils.Instance.getGameMainWidth();

        for (int i = 0; i < vertexs.Count; i++)
        {
            Vector3 pos = vertexs[i] * controller.gameObject.transform.localScale.x + controller.outRectangle.transform.position;

            float _pad = 0.5f * TangramAreaUtils.Instance.getGameMainWidth() / TangramAreaUtils.CELL_COUNT;

            if (pos.x < minX - _pad || pos.x > maxX + _pad || pos.y < minY - _pad || pos.y > maxY + _pad)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns as soon as any controller is still in the select area. Otherwise it clears the
    /// colour and texture slots so the next level picks new ones, stops the guide and reports
    /// completion.
    /// </summary>
    public void checkSuccess()
    {
        for (int i = 0; i < controllers.Count; i++)
        {
            if (controllers[i].isInSelectedArea())
            {
                return;
            }
        }

        colorsIndex.Clear();
        texturesIndex.Clear();

        TangramGuideManager.instance.skipGuide();

        LevelManager.levelComplete();
    }

    public void toHome()
    {
        SceneManager.LoadScene("Home");
    }

    /// <summary>
    /// Snaps only the first controller, in list order, whose position fails checkPositionCorrect.
    /// It records that index and pushes any overlapping pieces back to the tray. checkSuccess runs
    /// afterwards, so hinting the last piece can finish the level.
    /// </summary>
    public void hint(HUIEvent huiEvent)
    {
        for (int i = 0; i < controllers.Count; i++)
        {
            if (!TangramAreaUtils.Instance.checkPositionCorrect(controllers[i].gameObject.transform.position, controllers[i].getPieceData().getCenterIndex()))
            {
                controllers[i].setToCorrectPos();
                hintedIndex.Add(i);
                clearPieceArea(controllers[i]);
                break;
            }
        }

        checkSuccess();
    }

    private void clearPieceArea(PieceController pieceController)
    {
        // Keeps sending the piece that collides with the hinted piece back to the select area and
        // checks again, until checkCollision reports no piece index. A result of COLLISION_EDGE is
        // negative, so it ends the recursion without moving anything.
        int _index = checkCollision(pieceController);

        if(_index != COLLISION_NO && _index >= 0)
        {
            controllers[_index].setToSelectArea();
            clearPieceArea(pieceController);
        }
    }

    /// <summary>
    /// Every piece goes back to the normal render queue before this one is raised, so at most one
    /// piece is drawn on top.
    /// </summary>
    public void setPieceToTop(PieceController controller)
    {
        for (int i = 0; i < controllers.Count; i++)
        {
            controllers[i].setRenderQueueToNormal();
        }

        controller.setRenderQueueToTop();
    }

    public static Color parseColorStr(string hexColor)
    {
        Color color = new Color();
        // The bool result of TryParseHtmlString is ignored, and the returned colour is whatever
        // the out parameter holds. The strings above use '#' followed by eight hex digits, red,
        // green, blue and alpha.
        ColorUtility.TryParseHtmlString(hexColor, out color);
        return color;
    }

    public void reloadData()
    {
    }

    /// <summary>
    /// Returns the centre of the piece's vertex bounding box, with z set to 0. Min starts at
    /// CELL_COUNT and max at 0, so vertices within 0..CELL_COUNT give their true box. Vertices
    /// (1,1), (3,1) and (1,2) give a centre of (2,1.5).
    /// </summary>
    private Vector3 getCenterPointForPiece(TangramPieceData piece)
    {
        float minX = TangramAreaUtils.CELL_COUNT, maxX = 0;

        float minY = TangramAreaUtils.CELL_COUNT, maxY = 0;

        List<Vector3> _vts = piece.getVertexs();

        for (int i = 0; i < _vts.Count; i++)
        {
            minX = Mathf.Min(_vts[i].x, minX);
            maxX = Mathf.Max(_vts[i].x, maxX);

            minY = Mathf.Min(_vts[i].y, minY);
            maxY = Mathf.Max(_vts[i].y, maxY);
        }

        Vector3 start = new Vector3(minX, minY);
        Vector3 end = new Vector3(maxX, maxY);

        Vector3 returnVector = Vector3.Lerp(start, end, 0.5f);

        return new Vector3(returnVector.x, returnVector.y, 0f);
    }

    /// <summary>
    /// Picks one colour mode at random for the whole rebuild. Textures cycle through pieceTextures,
    /// so with three textures the fourth piece reuses the first.
    /// </summary>
    private void initColorsIndex(int pieceCount)
    {
        colorsIndex.Clear();
        texturesIndex.Clear();

        bool useColorMode1 = UnityEngine.Random.Range(0, 2) == 0;

        for (int i = 0; i < pieceCount; i++)
        {
            colorsIndex.Add(getColorIndex(useColorMode1 , pieceCount , i));
            texturesIndex.Add(i % pieceTextures.Length);
        }
    }

    private void clearColorsIndex()
    {
        colorsIndex.Clear();
        texturesIndex.Clear();
    }

    /// <summary>
    /// Returns a 0-based pieceColors key. With mode 1, 4 pieces and index 2, it gives 11 - 1 = 10.
    /// Counts that have no table wrap around, so with 25 pieces index 21 gives 21 % 20 = 1.
    /// </summary>
    private int getColorIndex(bool colorMode1, int pieceCount , int index)
    {
        Dictionary<int, List<int>> dic = null;

        if (colorMode1)
        {
            dic = instance.colorMode1;
        }
        else
        {
            dic = instance.colorMode2;
        }

        if (dic.ContainsKey(pieceCount))
        {
            // index is below pieceCount, and each list has pieceCount entries, so the lookup stays
            // in range.
            return dic[pieceCount][index] - 1;
        }
        else
        {
            return index % pieceColors.Count;
        }
    }
}
