/*
 * Drives the newbie tutorial for a guide level by pointing at one piece at a time, in the order of
 * the list passed to init. playAnim moves the hand from the current piece's selection-area
 * position to its correct position. generatePieceAnim draws that piece's mesh as a flashing
 * outline at the target. increaseIndex advances to the next piece after one is placed. skipGuide
 * sets isSkipNewbie, which turns off every later guide action on this instance.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/**
 * 新手引导Manager
 */
public class TangramGuideManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so callers see null once this object is destroyed.
    /// </summary>
    public static TangramGuideManager instance;

    public MeshFilter meshFilter;
    public MeshRenderer meshRenderer;
    public GameObject GuidePiecePanel;

    private int currentIndex = 0;

    public TangramLevelLoader levelLoader;

    public GameObject fingerIns;
    public GuideHand guideHand;
    
    private Sequence tweenSequence;
    private Sequence shineSequence;

    //底部图块

    private List<PieceController> controllers = new List<PieceController>();

    private bool isSkipNewbie;//新手使用

    /// <summary>
    /// Runs before Start, so instance is available to other scripts' Start methods.
    /// </summary>
    void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    private void OnDestroy()
    {
        instance = null;
    }

    // Update is called once per frame
    void Update()
    {
    }

    /**
     * 进入关卡后初始化
     */
    public void init(List<PieceController> controllers)
    {
        this.controllers = controllers;
        // A reset starts the guide again from the first piece.
        currentIndex = 0;
        stopAnim();
        if (shineSequence != null)
            shineSequence.Kill();
        shineSequence = null;
    }

    /// <summary>
    /// 播放动画
    /// </summary>
    public void playAnim()
    {
        // Does nothing outside the guide, after the last piece, or after a skip.
        if (!isInGuideLevel() || currentIndex >= controllers.Count || isSkipNewbie)
            return;

        PieceController controller = controllers[currentIndex];
        Vector3 startPos = controller.getSelectAreaPos();

        // Ignores the request while the hand is already moving, so repeated calls do not restart
        // the motion.
        if (guideHand.IsAnimRunning())
        {
            return;
        }

        //设置点击的依赖
        var sPos =new Vector3(startPos.x, startPos.y, fingerIns.transform.position.z);
        var ePos = controller.getCorrectPos();
        ePos = new Vector3(ePos.x, ePos.y, fingerIns.transform.position.z);
        guideHand.StartMoveAnimCoroutine(new []{sPos, ePos}, 1, 1);

        // The outline is built on the first call only; afterwards increaseIndex rebuilds it.
        if (shineSequence == null)
            generatePieceAnim();
    }

    /**
     * 当前图形拼合完毕后，开启下一个图形动画提示
     */
    public void increaseIndex()
    {
        currentIndex++;

        if (!isInGuideLevel() || isSkipNewbie)
            return;

        // After the last piece generatePieceAnim only clears the outline, so its flash ends here.
        if (currentIndex >= controllers.Count && shineSequence != null)
            shineSequence.Kill();
        generatePieceAnim();
    }

    /**
     * 显示当前图形动画
     * */
    private void generatePieceAnim()
    {
        Mesh mesh = meshFilter.mesh;
        // The mesh is cleared before the bounds check, so once every piece is placed the outline
        // disappears.
        mesh.Clear();

        if (currentIndex >= controllers.Count)
            return;

        PieceController controller = controllers[currentIndex];
        TangramPieceData pieceData = controller.getPieceData();
        mesh.vertices = pieceData.getVertexs().ToArray();
        mesh.triangles = pieceData.getTriangles();

        // Scale and position match the game area, so the outline covers the place where the piece
        // must go.
        GuidePiecePanel.transform.localScale = TangramAreaUtils.Instance.getGameMainScale();
        GuidePiecePanel.transform.position = controller.getCorrectPos();

        if (shineSequence != null)
        {
            shineSequence.Kill();
        }

        shineSequence = DOTween.Sequence();

        //设置颜色并闪动

        var color = levelLoader.shadowColors[levelLoader.colorsIndex[currentIndex]];
        meshRenderer.material.color = new Color(color.r, color.g, color.b, 1);

        // DOFade runs from alpha 1 to 0 over one second and yoyos with infinite loops, making a
        // continuous flash until the sequence is killed.
        shineSequence
            .Append(meshRenderer.material.DOFade(0, 1).SetLoops(-1, LoopType.Yoyo))
            .SetLoops(-1, LoopType.Yoyo);
    }

    /**
     * 是否处于新手引导阶段
     * */
    public bool isInGuideLevel() {
        return LevelManager.isGuideLevel() && !isSkipNewbie;
    }

    /**
     * 是不是指定图形
     * */
    public bool isCurrentPiece(int pieceIndex) {
        if (currentIndex >= controllers.Count) {
            return false;
        }
        PieceController controller = controllers [currentIndex];
        // Compares piece indices, so callers pass getIndex() of the piece being placed.
        return controller.getIndex () == pieceIndex;
    }

    /// <summary>
    /// 停止动画
    /// </summary>
    public void stopAnim()
    {
        if (!isInGuideLevel())
            return;

        guideHand.StopGuideAnim();
    }

    /**
     * 跳过新手引导
     * 立刻停止引导动画，并且显示底部不可见
     * */
    public void skipGuide()
    {
        if (!isInGuideLevel())
            return;

        // stopAnim must run before isSkipNewbie is set, because isInGuideLevel turns false after
        // that and stopAnim would then return without stopping the hand.
        stopAnim();
        isSkipNewbie = true;

        if (shineSequence != null)
            shineSequence.Kill();
        // Alpha 0 hides the outline, while its mesh is left in place.
        meshRenderer.material.color = new Color(1, 1, 1, 0);
    }
}
