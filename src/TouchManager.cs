/*
 * Handles editor mouse input by working directly on the shared lists of
 * TangramLevelGenerator2.instance. Outside obstacle mode, releasing the right button undoes the
 * last picked grid point. Undo deselects that point's node, removes the point and the last line
 * object, and trims pieceIndex and pieceDatas when the new last point falls inside an unfinished
 * piece. In obstacle mode, releasing the left button converts the mouse position to board cell
 * units. Every piece with a triangle containing that point is marked as an obstacle, and its line
 * objects turn blue. The piece-boundary helpers treat a point that repeats its piece's start point
 * as that piece's end.
 */
using System.Collections.Generic;
using UnityEngine;

public class TouchManager : MonoBehaviour
{
    public GameObject cellAreaPanel;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Both input checks run every frame; the mode decides which of the two can act.
        if (Input.GetMouseButtonUp(1) && !TangramLevelGenerator2.instance.isZhangAiMode())
        {

            Debug.LogError("================OnPointerDown");
            undo();
        }

        if (TangramLevelGenerator2.instance.isZhangAiMode() && Input.GetMouseButtonUp(0))
        {
            Debug.LogError("================xxxxxxx");
            Vector3 mousePos = Input.mousePosition;
            Debug.LogError("================mousePosition: " + mousePos);
            Vector3 worldMousPos = Camera.main.ScreenToWorldPoint(mousePos);
            Debug.LogError("================worldMousPosition: " + worldMousPos);
            RectTransform rectTransform = cellAreaPanel.GetComponent<RectTransform>();
            Vector3[] corners = new Vector3[4];
            rectTransform.GetWorldCorners(corners);
            Debug.LogError("================corners: " + corners[0] + " " + corners[1] + " " + corners[2] + " " + corners[3]);
            // Width is bottom-right x minus bottom-left x. Both axes are divided by this one cell
            // width.
            float width = corners[3].x - corners[0].x;
            float cellWidth = width / TangramAreaUtils.CELL_COUNT;
            // Example: bottom-left corner at (−5, −5), width 10 and 10 cells give a cell width of
            // 1, so a mouse at (−2.3, 1.4) becomes (2.7, 6.4, 0).
            Vector3 worldMousePositionInArea = new Vector3((worldMousPos.x - corners[0].x) / cellWidth, (worldMousPos.y - corners[0].y) / cellWidth, 0);
            // Clicks off the board, outside 0..CELL_COUNT on either axis, do nothing; clicks
            // exactly on the edges count as on the board.
            if (worldMousePositionInArea.x < 0 || worldMousePositionInArea.x > TangramAreaUtils.CELL_COUNT 
                                               || worldMousePositionInArea.y < 0 || worldMousePositionInArea.y > TangramAreaUtils.CELL_COUNT)
            {
                return;
            }
            List<TangramPieceData> pieceDatas = TangramLevelGenerator2.instance.pieceDatas;
            for (int j = 0; j < pieceDatas.Count; j++)
            {
                TangramPieceData pieceData = pieceDatas[j];
                int[] triangles = pieceData.getTriangles();
                // Triangles hold vertex indices in threes, and the loops do not stop at a hit, so
                // every piece and every triangle that contains the point is processed.
                for (int idx = 0; idx < pieceData.getTriangles().Length;idx += 3)
                {
                    Vector3 p1 = pieceData.getVertexs()[triangles[idx]];
                    Vector3 p2 = pieceData.getVertexs()[triangles[idx + 1]];
                    Vector3 p3 = pieceData.getVertexs()[triangles[idx + 2]];
                    if (TangramCheckCollision.IsPointInTriangle(worldMousePositionInArea, p1, p2, p3))
                    {
                        Debug.Log("============" + j);
                        pieceData.setIsObstacle(true);
                        List<GameObject> lines = TangramLevelGenerator2.instance.lineRenders;
                        // Piece j's line objects run from its start in pieceIndex to one before
                        // the next piece's start, or to the last line for the final piece. With
                        // pieceIndex [0, 4] and 7 lines, piece 0 gets 0..3 and piece 1 gets 4..6.
                        int start = TangramLevelGenerator2.instance.pieceIndex[j];
                        int end = j == (pieceDatas.Count - 1)
                            ? TangramLevelGenerator2.instance.lineRenders.Count - 1
                            : TangramLevelGenerator2.instance.pieceIndex[j + 1] - 1;
                        for (int i = start; i <= end; i++)
                        {
                            // Unity's overloaded equality makes a destroyed object compare equal
                            // to null, so lines already destroyed are skipped.
                            if (lines[i] != null)
                            {
                            
                                Debug.Log("???????????" + i);
                                // Reading materials gives the renderer its own material instances,
                                // so only this line changes colour.
                                lines[i].GetComponent<LineRenderer>().materials[0].color = Color.blue;
                            }
                        
                        }
                    }
                }
                
            }
        }
    }

    private void undo()
    {

        List<Vector3> selectPoints = TangramLevelGenerator2.instance.selectPoints;
        // Nothing to undo when no point has been picked.
        if (selectPoints.Count == 0)
        {
            return;
        }

        if (TangramLevelGenerator2.instance.selectPoints.Count == 0 ||
            (TangramLevelGenerator2.instance.selectPoints.Count == 1 && selectPoints.Count == 0))
        {
            return;
        }

        // Points hold grid x and y; nodes is indexed row first here, so y comes first.
        int y = (int)selectPoints[selectPoints.Count - 1].y;
        int x = (int)selectPoints[selectPoints.Count - 1].x;

        TangramLevelGenerator2.instance.nodes[y][x].setAsCurrentSelected(false);
        selectPoints.RemoveAt(selectPoints.Count - 1);

        List<int> pieceIndex = TangramLevelGenerator2.instance.pieceIndex;
        int beforePieceStartIndex = pieceIndex[pieceIndex.Count - 1];

        List<TangramPieceData> pieceDatas = TangramLevelGenerator2.instance.pieceDatas;

        // After the removal, if the new last point does not close its piece, the start entries
        // after that piece are dropped. For example, pieceIndex [0, 5] with a new last index of 4
        // (not matching point 0) becomes [0].
        if (selectPoints.Count > 0 && !isPieceEndIndex(selectPoints.Count - 1))
        {
            int pieceStartIndex = getPieceStartIndex(selectPoints.Count - 1);
            int removeCount = pieceIndex.RemoveAll(startIndex => startIndex > pieceStartIndex);
            if (removeCount > 0) {
                LogUtil.Log("清掉下一个节点的开始信息" + pieceIndex.Count );
            }
        }

        if (selectPoints.Count > 0 && !isPieceEndIndex(selectPoints.Count - 1))
        {
            // Drops the last piece data when there are at least as many pieces as starts. In the
            // example above, pieceIndex [0] with one piece leaves none.
            if (pieceDatas.Count >= pieceIndex.Count) 
            {
                pieceDatas.RemoveAt(pieceDatas.Count - 1);
                LogUtil.Log("去掉图形数据" + pieceDatas.Count);
            }
        }

        if (selectPoints.Count > 0)
        {
            int beforeY = (int)selectPoints[selectPoints.Count - 1].y;
            int beforeX = (int)selectPoints[selectPoints.Count - 1].x;
            // The new last point is highlighted as the current one, unless it closes a piece, in
            // which case no node stays highlighted.
            if (isPieceEndIndex(selectPoints.Count - 1))
            {
                TangramLevelGenerator2.instance.nodes[beforeY][beforeX].setAsCurrentSelected(false);
            }
            else
            {
                TangramLevelGenerator2.instance.nodes[beforeY][beforeX].setAsCurrentSelected(true);
            }
        }

        List<GameObject> lineRenders = TangramLevelGenerator2.instance.lineRenders;
        // One line object goes with each removed point; lineRenders must not be empty here, or the
        // index −1 throws.
        GameObject go = lineRenders[lineRenders.Count - 1];
        if (go != null)
        {
            Destroy(go);
        }
        lineRenders.RemoveAt(lineRenders.Count - 1);

    }

    /**
     * 获取当前某个节点应该的图形开始的索引
     */ 
    private int getPieceStartIndex(int selectPointsIndex)
    {
        // Scans pieceIndex from the end and returns the largest start not after the given index,
        // or 0 if none: with [0, 5, 9], index 7 gives 5.
        List<int> pieceIndex = TangramLevelGenerator2.instance.pieceIndex;
        List<Vector3> selectPoints = TangramLevelGenerator2.instance.selectPoints;
        for (int i = pieceIndex.Count - 1; i >= 0; i--)
        {
            if (selectPointsIndex >= pieceIndex[i])
            {
                return pieceIndex[i];
            }
        }

        return 0;

    }

    /**
     * 判断当前节点是否是某个图形的最后一个节点
     */ 
    private bool isPieceEndIndex(int selectPointsIndex)
    {
        // True when the point is not a piece start itself but has the same x and y as its piece's
        // start point. With points (1,1), (2,1), (2,2), (1,1) and start 0, index 3 is an end and
        // index 0 is not.
        List<Vector3> selectPoints = TangramLevelGenerator2.instance.selectPoints;
        int pieceStartIndex = getPieceStartIndex(selectPointsIndex);
        if (pieceStartIndex != selectPointsIndex)
        {
            if (selectPoints[selectPointsIndex].x == selectPoints[pieceStartIndex].x)
            {
                if (selectPoints[selectPointsIndex].y == selectPoints[pieceStartIndex].y)
                {
                    return true;
                }
            }
        }

        return false;

    }
}
