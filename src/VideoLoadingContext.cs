/*
 * Opens the video loading view, carrying the callback to run when the user closes it.
 */
using UnityEngine;
using Pelvavik;
using System;

public class VideoLoadingContext : BaseContext {
    public Action onVideoClosed;

    public VideoLoadingContext(Action onVideoClosed) : base(UIType.VideoLoadingView)
    {
        this.onVideoClosed += onVideoClosed;
    }
}
