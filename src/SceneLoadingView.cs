/*
 * Loading view that only shows its object on enter and hides it on exit; the context is ignored.
 */
using Pelvavik;
using UnityEngine;

public class SceneLoadingView : BaseView
{
    public override void OnEnter(BaseContext context)
    {
        SetActive(true);
    }


    public override void OnExit(BaseContext context)
    {
        SetActive(false);
    }
}
