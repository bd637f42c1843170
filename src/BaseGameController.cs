/*
 * Base for scene game controllers. The live instance sits in a static field from Awake until
 * OnDestroy. Hint, reset, skip-guide and undo UI events are routed to abstract handlers that
 * subclasses implement.
 */
using UnityEngine;

public abstract class BaseGameController : MonoBehaviour
{
    //被使用时的实例
    private static BaseGameController instance;

    private void Awake()
    {
        instance = this;

        HUIEventHelper.AddHintListener(LevelHint);
        HUIEventHelper.AddResetListener(ResetLevel);
        HUIEventHelper.AddSkipGuideListener(SkipGuide);
        HUIEventHelper.AddUndoListener(Undo);
    }

    /// <summary>
    /// Unregisters the same four handlers so a destroyed controller receives no more events.
    /// </summary>
    private void OnDestroy()
    {
        instance = null;

        HUIEventHelper.RemoveHintListener(LevelHint);
        HUIEventHelper.RemoveResetListener(ResetLevel);
        HUIEventHelper.RemoveSkipGuideListener(SkipGuide);
        HUIEventHelper.RemoveUndoListener(Undo);
    }

    /// <returns>是否刷新成功功</returns>
    public static bool RefreshLevelData()
    {
        // With no live controller, nothing is re-initialised and false is returned.
        if (instance != null)
        {
            instance.InitLevel();
            return true;
        }
        return false;
    }

    protected abstract void ResetLevel(HUIEvent ev);

    protected abstract void LevelHint(HUIEvent ev);

    protected abstract void SkipGuide(HUIEvent ev);

    protected abstract void Undo(HUIEvent ev);

    protected abstract void InitLevel();
}
