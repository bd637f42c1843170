using UnityEngine;
using Pelvavik;
using System;

public class VideoLoadingContext : BaseContext {
    public Action onVideClosed;

    public VideoLoadingContext(Action onVideClosed) : base(UIType.VideoLoadingView)
    {
        // += on a new, empty field leaves exactly the given callback.
        this.onVideClosed += onVideClosed;
    }
}
