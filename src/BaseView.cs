using Pelvavik;
using UnityEngine;

/// <summary>
/// A screen or pop-up driven by ContextManager: OnEnter when its context is pushed, OnPause and
/// OnResume while another context covers it, OnExit when its context is popped.
/// </summary>
public class BaseView : MonoBehaviour
{
    /// <summary>
    /// The context this view shows; ContextManager sets it before OnEnter.
    /// </summary>
    public BaseContext tw;

    public virtual void OnEnter(BaseContext context)
    {
    }

    public virtual void OnExit(BaseContext context)
    {
    }

    public virtual void OnPause(BaseContext context)
    {
    }

    public virtual void OnResume(BaseContext context)
    {
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    /// <summary>
    /// Pops this view's own context, wherever it is in the stack.
    /// </summary>
    public void UIPopSelf()
    {
        UIPopSelf(tw.ViewType);
    }

    public void UIPopSelf(UIType viewType)
    {
        ContextManager.Instance.Pop(viewType, true);
    }
}
