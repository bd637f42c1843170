using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 图块: 托盘里或棋盘上的一块. 拖动它; 放下时吸附到格子中心, 放不下就回到托盘.
/// Sits on the piece prefab with a MeshFilter and a MeshRenderer.
/// </summary>
public class PieceController : MonoBehaviour
{
    // Position in the loader's controller list.
    public int index;

    // Child at the piece's origin; the out-rectangle vertices are relative to it.
    [NonSerialized]
    public GameObject outRectangle;

    private TangramPieceData pieceData;
    private TangramLevelLoader loader;
    private bool isObstacle;
    private bool inSelectedArea;

    private Vector3 selectAreaPos, selectAreaScale, correctPos;

    private bool dragging;
    // The touched point in the piece's own units, kept under the finger while dragging.
    private Vector3 grabPoint;

    public void setPieceData(bool isObstacle, int pieceCount, TangramPieceData pieceData, int index, TangramLevelLoader loader, bool showOutRectangle, List<Vector2> colliders, float centerX)
    {
        this.isObstacle = isObstacle;
        this.pieceData = pieceData;
        this.index = index;
        this.loader = loader;
        inSelectedArea = !isObstacle;

        Mesh mesh = new Mesh();
        mesh.vertices = pieceData.getVertexs().ToArray();
        mesh.triangles = pieceData.getTriangles();
        GetComponent<MeshFilter>().mesh = mesh;

        // Obstacles are grey and take no slot in the colour lists.
        Material material = GetComponent<MeshRenderer>().material;
        if (isObstacle)
        {
            material.color = new Color(0.5f, 0.5f, 0.5f);
        }
        else
        {
            material.color = loader.pieceColors[loader.colorsIndex[index]];
            material.mainTexture = loader.pieceTextures[loader.texturesIndex[index]];
        }

        outRectangle = new GameObject("outRectangle");
        outRectangle.transform.SetParent(transform);
        outRectangle.transform.localPosition = Vector3.zero;
    }

    public void setSelectAreaPosition(Vector3 selectAreaPos, Vector3 selectAreaScale, Vector3 correctPos)
    {
        this.selectAreaPos = selectAreaPos;
        this.selectAreaScale = selectAreaScale;
        this.correctPos = correctPos;
    }

    public void setAsObstaclePieces()
    {
        isObstacle = true;
        inSelectedArea = false;
        transform.localScale = TangramAreaUtils.Instance.getGameMainScale();
    }

    public TangramPieceData getPieceData()
    {
        return pieceData;
    }

    public int getIndex()
    {
        return index;
    }

    public bool isInSelectedArea()
    {
        return inSelectedArea;
    }

    public Vector3 getSelectAreaPos()
    {
        return selectAreaPos;
    }

    public Vector3 getCorrectPos()
    {
        return correctPos;
    }

    /// <summary>
    /// 提示: 放到正确位置, 换上提示贴图. The guide counts it as placed by hand and moves on.
    /// </summary>
    public void setToCorrectPos()
    {
        transform.position = correctPos;
        transform.localScale = TangramAreaUtils.Instance.getGameMainScale();
        inSelectedArea = false;
        GetComponent<MeshRenderer>().material.mainTexture = loader.hintTexture;
        TangramGuideManager guide = TangramGuideManager.instance;
        if (guide.isInGuideLevel() && guide.isCurrentPiece(index))
        {
            guide.stopAnim();
            guide.increaseIndex();
            guide.playAnim();
        }
    }

    public void setToSelectArea()
    {
        transform.position = selectAreaPos;
        transform.localScale = selectAreaScale;
        inSelectedArea = true;
    }

    // Draw order by depth: the piece on top is pulled towards the camera. The collision checks
    // use x and y only.
    public void setRenderQueueToNormal()
    {
        setZ(0);
    }

    public void setRenderQueueToTop()
    {
        setZ(-0.1f);
    }

    private void setZ(float z)
    {
        Vector3 pos = transform.position;
        transform.position = new Vector3(pos.x, pos.y, z);
    }

    private Vector3 mouseWorldPos()
    {
        return Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

    void OnMouseDown()
    {
        // In the guide level only the piece the guide points at can be moved.
        TangramGuideManager guide = TangramGuideManager.instance;
        if (isObstacle || guide.isInGuideLevel() && !guide.isCurrentPiece(index))
        {
            return;
        }

        dragging = true;
        guide.stopAnim();
        loader.setPieceToTop(this);

        // A piece lifted from the tray grows to board size around the touched point.
        grabPoint = (mouseWorldPos() - transform.position) / transform.localScale.x;
        transform.localScale = TangramAreaUtils.Instance.getGameMainScale();
        OnMouseDrag();
    }

    void OnMouseDrag()
    {
        if (!dragging)
        {
            return;
        }

        Vector3 pos = mouseWorldPos() - grabPoint * transform.localScale.x;
        transform.position = new Vector3(pos.x, pos.y, transform.position.z);
    }

    void OnMouseUp()
    {
        if (!dragging)
        {
            return;
        }
        dragging = false;

        transform.position = TangramAreaUtils.Instance.adjustPosition(transform.position);

        // It stays only inside the board without overlapping; in the guide level, only on its
        // own place.
        TangramGuideManager guide = TangramGuideManager.instance;
        bool fits = !loader.checkOutRectangleOutSideEdge(this) && loader.checkCollision(this) == TangramLevelLoader.COLLISION_NO;
        if (guide.isInGuideLevel())
        {
            fits = fits && TangramAreaUtils.Instance.checkPositionCorrect(transform.position, pieceData.getCenterIndex());
        }

        if (fits)
        {
            inSelectedArea = false;
            if (guide.isInGuideLevel())
            {
                guide.increaseIndex();
            }
        }
        else
        {
            setToSelectArea();
        }

        guide.playAnim();
        loader.checkSuccess();
    }
}
