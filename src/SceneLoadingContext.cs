/*
 * Context that opens the scene loading view by passing UIType.SceneLoadingView to BaseContext.
 */
using Pelvavik;
using UnityEngine;

public class SceneLoadingContext : BaseContext
{
    public SceneLoadingContext() : base(UIType.SceneLoadingView)
    {

    }
}
