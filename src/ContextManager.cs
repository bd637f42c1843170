using System.Collections.Generic;
using Pelvavik;

/// <summary>
/// The stack of contexts, one view shown per context. It outlives scene loads, as the views do.
/// </summary>
public class ContextManager : Singleton<ContextManager>
{
    private readonly List<BaseContext> contexts = new List<BaseContext>();

    /// <summary>
    /// Pauses the view on top, then shows the view of the new context (made when missing).
    /// </summary>
    public void Push(BaseContext nextContext)
    {
        if (contexts.Count > 0)
        {
            BaseContext topContext = contexts[contexts.Count - 1];
            BaseView topView = UIManager.Instance.GetView(topContext.ViewType);
            if (topView != null)
            {
                topView.OnPause(topContext);
            }
        }

        contexts.Add(nextContext);
        BaseView view = UIManager.Instance.GetSingleUI(nextContext.ViewType);
        view.tw = nextContext;
        view.OnEnter(nextContext);
    }

    /// <summary>
    /// Removes the last context of this type, on top or not, and exits its view (when exitView);
    /// the new top is resumed when the top was removed. Nothing happens when no such context is in
    /// the stack.
    /// </summary>
    public void Pop(UIType viewType, bool exitView)
    {
        int index = contexts.FindLastIndex(c => c.ViewType == viewType);
        if (index < 0)
        {
            return;
        }
        BaseContext context = contexts[index];
        contexts.RemoveAt(index);
        if (exitView)
        {
            Exit(context);
        }

        if (index == contexts.Count && contexts.Count > 0)
        {
            BaseContext topContext = contexts[contexts.Count - 1];
            BaseView topView = UIManager.Instance.GetView(topContext.ViewType);
            if (topView != null)
            {
                topView.OnResume(topContext);
            }
        }
    }

    public void PopAll()
    {
        PopAll(new List<UIType>());
    }

    /// <summary>
    /// Exits every context but those of the kept types, from the top down.
    /// </summary>
    public void PopAll(List<UIType> keepTypes)
    {
        List<BaseContext> removed = contexts.FindAll(c => !keepTypes.Contains(c.ViewType));
        contexts.RemoveAll(c => !keepTypes.Contains(c.ViewType));
        for (int i = removed.Count - 1; i >= 0; i--)
        {
            Exit(removed[i]);
        }
    }

    private static void Exit(BaseContext context)
    {
        // A view that destroyed itself on an earlier exit has nothing to exit.
        BaseView view = UIManager.Instance.GetView(context.ViewType);
        if (view != null)
        {
            view.OnExit(context);
        }
    }
}
