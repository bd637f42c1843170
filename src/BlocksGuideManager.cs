/*
 * Drives the newbie guide's finger in the guide level. init hands over the level's pieces,
 * playAnim moves the finger from the first misplaced piece's selection slot to its correct spot,
 * and stopAnim halts it. Every public action does nothing outside the guide level or after
 * skipGuide. The static instance is set in Awake and cleared in OnDestroy, so callers need this
 * object alive in the scene.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 * 新手引导Manager (Blocks)
 */
public class BlocksGuideManager : MonoBehaviour
{
    public static BlocksGuideManager instance;

    public GameObject fingerIns;
    public GuideHand guideHand;

    private List<BlocksPieceController> controllers = new List<BlocksPieceController>();

    /// <summary>
    /// Once true, isInGuideLevel stays false for this object's life.
    /// </summary>
    private bool isSkipNewbie;//新手使用

    void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    /**
     * 进入关卡后初始化
     */
    public void init(List<BlocksPieceController> controllers)
    {
        this.controllers = controllers;
    }

    /// <summary>
    /// 播放动画: the finger moves from the first piece not yet in its place to that place.
    /// </summary>
    public void playAnim()
    {
        // A finger already moving is left alone rather than restarted.
        if (!isInGuideLevel() || guideHand.IsAnimRunning())
            return;

        foreach (BlocksPieceController controller in controllers)
        {
            if (!controller.checkPositionCorrect())
            {
                float z = fingerIns.transform.position.z;
                Vector3 sPos = controller.getSelectAreaPos();
                Vector3 ePos = controller.getCorrectPos();
                guideHand.StartMoveAnimCoroutine(new[] { new Vector3(sPos.x, sPos.y, z), new Vector3(ePos.x, ePos.y, z) }, 1, 1);
                return;
            }
        }
    }

    /**
     * 是否处于新手引导阶段
     * */
    public bool isInGuideLevel()
    {
        return LevelManager.isGuideLevel() && !isSkipNewbie;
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
     * */
    public void skipGuide()
    {
        if (!isInGuideLevel())
            return;

        // stopAnim runs before the flag is set, because afterwards isInGuideLevel is false and
        // stopAnim would return at once.
        stopAnim();
        isSkipNewbie = true;
    }
}
