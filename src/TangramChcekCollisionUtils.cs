/*
 * Decides whether a tangram piece overlaps another piece or leaves the play area. checkCollision
 * maps each triangle of the piece's mesh into world space (scale by localScale.x, then rotate,
 * then add position). It tests each one against every triangle of the other pieces with
 * checkTrangleCollision. Only if no piece overlaps does it run checkOutSideEdge against the square
 * game area from TangramAreaUtils. So a piece collision takes precedence over an edge result.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/**
 * 碰撞判定相关工具包
 * */
public class TangramChcekCollisionUtils {
    
    /**
     * 计算controller的图形和controllers中其他controller是否碰撞
     * return 代表碰撞的index，否则-1
     * */
    public static int checkCollision (PieceController controller, List<PieceController> controllers) {
        // The triangle array lists vertex indices in groups of three, so index steps by 3 and each
        // group forms one triangle.
        TangramPieceData pieceData = controller.getPieceData();
        int[] controllerTriangles = controller.getPieceData ().getTriangles ();
        int index;
        for (index = 0; index < controllerTriangles.Length; index += 3) {
            // 获取第一个三角形的所有顶点
            Vector3 circle_A1 = pieceData.getVertexs () [controllerTriangles [index]] * controller.gameObject.transform.localScale.x;
            Vector3 circle_A2 = pieceData.getVertexs () [controllerTriangles [index + 1]] * controller.gameObject.transform.localScale.x;
            Vector3 circle_A3 = pieceData.getVertexs () [controllerTriangles [index + 2]] * controller.gameObject.transform.localScale.x;
            
            // The same rotation applies to every triangle of this piece, so the transformed points
            // stay in the piece's world placement.
            Quaternion selfRotation = controller.gameObject.GetComponent<Transform> ().rotation;
            circle_A1 = selfRotation * circle_A1 + controller.gameObject.transform.position;
            circle_A2 = selfRotation * circle_A2 + controller.gameObject.transform.position;
            circle_A3 = selfRotation * circle_A3 + controller.gameObject.transform.position;
            
            LogUtil.LogError("============" + controller.getIndex() + " rotation:" + selfRotation.eulerAngles + " A1:" + circle_A1 + " A2:" + circle_A2 + " A3:" + circle_A3);
            // The result is the position i in controllers, not the other piece's getIndex().
            // Comparing i with controller.getIndex() assumes list position and piece index match.
            for (int i = 0; i < controllers.Count; i++) {
                if (i == controller.getIndex()) {
                    continue;
                }
                // Pieces still in the selection area are not on the board, so they cannot block
                // placement.
                if (controllers[i].isInSelectedArea()) {
                    continue;
                }
                PieceController other = controllers [i]; 
                TangramPieceData otherData = other.getPieceData ();
                int[] otherTriangles = otherData.getTriangles ();
                for (int j = 0; j < otherData.getTriangles().Length; j += 3) {
                    // 获取第二个三角形的所有顶点
                    Vector3 circle_B1 = otherData.getVertexs () [otherTriangles [j]] * other.gameObject.transform.localScale.x;
                    Vector3 circle_B2 = otherData.getVertexs () [otherTriangles [j + 1]] * other.gameObject.transform.localScale.x;
                    Vector3 circle_B3 = otherData.getVertexs () [otherTriangles [j + 2]] * other.gameObject.transform.localScale.x;
                    Quaternion rotation = controllers[i].gameObject.GetComponent<Transform> ().rotation;
                    circle_B1 = rotation * circle_B1 + other.gameObject.transform.position;
                    circle_B2 = rotation * circle_B2 + other.gameObject.transform.position;
                    circle_B3 = rotation * circle_B3 + other.gameObject.transform.position;
                    
                    LogUtil.LogError("============" + controllers[i].getIndex() + " rotation:" + rotation.eulerAngles + " B1:" + circle_B1 + " B2:" + circle_B2 + " B3:" + circle_B3);
                    // 判断当前碰撞堆里的两个三角形是否碰撞,发生碰撞
                    if (checkTrangleCollision(new Vector3[]{circle_A1, circle_A2, circle_A3}, new Vector3[]{circle_B1, circle_B2, circle_B3})) {
                        // The first overlapping triangle ends the search, so at most one colliding
                        // piece is reported even if several overlap.
                        return i;
                    }
                }
            }
        }
        // 边缘碰撞
        if (checkOutSideEdge(controller)) {
            // Reached only when no board piece overlaps.
            return TangramLevelLoader.COLLISION_EDGE;
        }
        return TangramLevelLoader.COLLISION_NO;
    }

    /**
     * 判定两个三角形是否重叠
     * */
    public static bool checkTrangleCollision (Vector3[] A, Vector3[] B) {
        // A missing or non-triangle input counts as no overlap.
        if (A == null || B == null || A.Length != 3 || B.Length != 3) {
            return false;
        }
        // A所有顶点都在线段B上
        int a = 0;
        for (int i = 0; i < A.Length; i++) {
            if (TangramCheckCollision.IsPointOnLine(A[i], B[0], B[1]) ||
                TangramCheckCollision.IsPointOnLine(A[i], B[1], B[2]) ||
                TangramCheckCollision.IsPointOnLine(A[i], B[2], B[0])) {
                ++a;
            }
        }
        if (a == 3) {
            LogUtil.LogError("============== A同时在三条线段上");
             return true;
        }
        // B所有顶点都在线段A上
        int b = 0;
        for (int i = 0; i < B.Length; i++) {
            if (TangramCheckCollision.IsPointOnLine (B [i], A [0], A [1]) ||
                TangramCheckCollision.IsPointOnLine (B [i], A [1], A [2]) ||
                TangramCheckCollision.IsPointOnLine (B [i], A [2], A [0])) {
                ++b;
            }
        }
        if (b == 3) {
            LogUtil.LogError("============== B同时在三条线段上");
            return true;
        }
        
        // Vertex containment catches the case where one triangle pokes into the other without all
        // of its vertices lying on edges.
        for (var i = 0; i < A.Length; i++) {
            // A有顶点在B内
            if (TangramCheckCollision.IsPointInTriangle(A[i], B[0], B[1], B[2])) {
                LogUtil.LogError("============== A顶点" + i + "在B内");
                return true;
            }
        }

        for (var i = 0; i < B.Length; i++) {
            // B有顶点在A内
            if (TangramCheckCollision.IsPointInTriangle(B[i], A[0], A[1], A[2])) {
                LogUtil.LogError("============== B顶点" + i + "在A内");
                return true;
            }
        }

        // 边相交
        for (int i = 0; i < A.Length; i++) {
            Vector3 circle_A1 = A [i];
            Vector3 circle_A2 = i == 2 ? A [0] : A [i + 1];
            for (int j = 0; j < B.Length; j++) {
                Vector3 circle_B1 = B [j];
                Vector3 circle_B2 = j == 2 ? B [0] : B [j + 1];

                if (TangramCheckCollision.IsIntersectingAlternative(circle_A1, circle_A2, circle_B1, circle_B2)) {
                    LogUtil.LogError ("============== 相交：" + i + " : " + j);
                    return true;
                }
            }
        }

        return false;
    }

    /**
     * 检验图形是否超过边界
     * */
    public static bool checkOutSideEdge (PieceController controller) {
        // Uses every vertex rather than the triangle list, since any vertex beyond the bounds
        // means the piece sticks out.
        List<Vector3> vertexs = controller.getPieceData ().getVertexs ();

        Vector2 vector2 = TangramAreaUtils.Instance.getGameMainStartXY();
        float gameMainStartX = vector2.x;
        float gameMainStartY = vector2.y;
        
        float gameMainEndX = gameMainStartX + TangramAreaUtils.Instance.getGameMainWidth();
        // The area is a square: both the end X and the end Y add getGameMainWidth to the start.
        float gameMainEndY = gameMainStartY + TangramAreaUtils.Instance.getGameMainWidth();
        // 超过左右边界
        for (int i = 0; i < vertexs.Count; i++) {
            // As in checkCollision, the vertex is scaled, then rotated, then offset by world position.
            Vector3 pos = controller.gameObject.transform.rotation * (vertexs [i] * controller.gameObject.transform.localScale.x) + controller.gameObject.transform.position;
            // Mathf.Approximately lets a vertex lying on a boundary count as inside. For example,
            // pos.x equal to gameMainStartX up to float error is not a crossing.
            if ((!Mathf.Approximately(pos.x, gameMainStartX) && pos.x < gameMainStartX) ||
                (!Mathf.Approximately(pos.x, gameMainEndX) && pos.x > gameMainEndX) ||
                (!Mathf.Approximately(pos.y, gameMainStartY) && pos.y < gameMainStartY) ||
                (!Mathf.Approximately(pos.y, gameMainEndY) && pos.y > gameMainEndY)) {
                return true;
            }
        }

        return false;
    }
}
