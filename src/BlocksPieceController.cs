using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One draggable piece (pivot at its bottom-centre): its cells, its drop shadow on the board and
/// its slot in the selection area.
/// </summary>
public class BlocksPieceController : MonoBehaviour
{
    public GameObject cellPrefab;

    private BlocksPieceData pieceData;
    private BlocksLevelLoader loader;
    private float pieceWidth;
    private GameObject shadow;
    private List<List<GameObject>> shadowCells = new List<List<GameObject>>();
    private Vector3 selectAreaPos;
    private Vector3 selectAreaScale;
    private Vector3 dragOffset;
    private bool inGameArea;

    /// <summary>
    /// Builds the piece's cells in its colour, and the shadow cells (hidden) under a child object.
    /// </summary>
    public void setPieceData(BlocksPieceData pieceData, BlocksLevelLoader loader, float pieceWidth, int layoutIndex)
    {
        this.pieceData = pieceData;
        this.loader = loader;
        this.pieceWidth = pieceWidth;
        Color color = loader.pieceColors[layoutIndex % loader.pieceColors.Count];
        Color shadowColor = new Color(color.r, color.g, color.b, 0.5f);
        shadow = new GameObject("shadow");
        shadow.transform.SetParent(transform);
        float cellWidth = BlocksAreaUtils.CELL_ORI_WIDTH_PIXEL;
        float left = -pieceData.getColumnCount() * cellWidth / 2;
        List<List<int>> cells = pieceData.getCellsStatus();
        for (int i = 0; i < pieceData.getRowCount(); i++)
        {
            List<GameObject> row = new List<GameObject>();
            for (int j = 0; j < pieceData.getColumnCount(); j++)
            {
                GameObject shadowCell = null;
                if (cells[i][j] == pieceData.getPieceIndex())
                {
                    addCell(transform, new Vector3(left + j * cellWidth, i * cellWidth, 0), color);
                    shadowCell = addCell(shadow.transform, new Vector3(j * cellWidth, i * cellWidth, 0), shadowColor);
                    shadowCell.SetActive(false);
                }
                row.Add(shadowCell);
            }
            shadowCells.Add(row);
        }
    }

    private GameObject addCell(Transform parent, Vector3 localPos, Color color)
    {
        GameObject cell = Instantiate(cellPrefab, parent);
        cell.transform.localPosition = localPos;
        cell.GetComponent<BlocksCellController>().setColor(color);
        return cell;
    }

    public BlocksPieceData getPieceData()
    {
        return pieceData;
    }

    public float getPieceWidth()
    {
        return pieceWidth;
    }

    public List<List<GameObject>> getShadowCells()
    {
        return shadowCells;
    }

    /// <summary>
    /// Remembers the slot in the selection area and puts the piece there.
    /// </summary>
    public void setToSelectArea(Vector3 localPos, Vector3 localScale, Vector2 slotSize, Vector2 posOffset)
    {
        selectAreaPos = localPos;
        selectAreaScale = localScale;
        setToSelectArea();
    }

    public void setToSelectArea()
    {
        transform.localPosition = selectAreaPos;
        transform.localScale = selectAreaScale;
        inGameArea = false;
    }

    private Vector3 getCellPiecePos(int row, int col)
    {
        Vector3 pos = BlocksAreaUtils.instance.getCellPosition(new Vector2(row, col));
        return new Vector3(pos.x + pieceWidth / 2, pos.y, transform.localPosition.z);
    }

    /// <summary>
    /// Snaps at once (no tween): the loader reads the position right after.
    /// </summary>
    private void moveToCell(int row, int col)
    {
        transform.localPosition = getCellPiecePos(row, col);
        transform.localScale = Vector3.one * BlocksAreaUtils.instance.getGameAreaCellScale();
        inGameArea = true;
    }

    /// <summary>
    /// 提示: the guide counts the piece as placed by hand, and its finger moves on.
    /// </summary>
    public void setToCorrectPos()
    {
        moveToCell(pieceData.getCorrectRow(), pieceData.getCorrectColumn());
        BlocksGuideManager.instance.stopAnim();
        BlocksGuideManager.instance.playAnim();
    }

    public bool checkPositionCorrect()
    {
        if (!inGameArea)
            return false;
        Vector2 cell = BlocksAreaUtils.instance.getPositionCellIndex(transform.localPosition, pieceWidth);
        return (int)cell.x == pieceData.getCorrectRow() && (int)cell.y == pieceData.getCorrectColumn();
    }

    // World positions for the guide's finger.
    public Vector3 getSelectAreaPos()
    {
        return transform.parent.TransformPoint(selectAreaPos);
    }

    public Vector3 getCorrectPos()
    {
        return transform.parent.TransformPoint(getCellPiecePos(pieceData.getCorrectRow(), pieceData.getCorrectColumn()));
    }

    // Drawing order follows z: the piece on top sits nearer the camera.
    public void setRenderQueueToTop()
    {
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3(pos.x, pos.y, -1);
    }

    public void setRenderQueueToNormal()
    {
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3(pos.x, pos.y, 0);
    }

    private Vector3 getMouseWorldPos()
    {
        return Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

    void OnMouseDown()
    {
        BlocksGuideManager.instance.stopAnim();
        loader.setPieceToTop(this);
        // Picked up, the piece takes the board's size.
        transform.localScale = Vector3.one * BlocksAreaUtils.instance.getGameAreaCellScale();
        dragOffset = transform.position - getMouseWorldPos();
    }

    void OnMouseDrag()
    {
        transform.position = getMouseWorldPos() + dragOffset;
        Vector2 cell = BlocksAreaUtils.instance.getPositionCellIndex(transform.localPosition, pieceWidth);
        Vector3 offset = BlocksAreaUtils.instance.getCellPosition(cell) - transform.localPosition;
        shadow.transform.localPosition = new Vector3(offset.x, offset.y, 0) / transform.localScale.x;
        shadow.SetActive(true);
        loader.resetShadow(this, cell);
    }

    void OnMouseUp()
    {
        shadow.SetActive(false);
        if (loader.placeInGameArea(this))
        {
            Vector2 cell = BlocksAreaUtils.instance.getPositionCellIndex(transform.localPosition, pieceWidth);
            moveToCell((int)cell.x, (int)cell.y);
            loader.checkSuccess();
        }
        else
        {
            // A piece taken off the board gives its cells back.
            loader.clearCellStatus(pieceData.getPieceIndex());
            setToSelectArea();
        }
        BlocksGuideManager.instance.playAnim();
    }
}
