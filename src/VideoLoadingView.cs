/*
 * Shows a spinning loading indicator while a reward video loads. The view is destroyed on exit,
 * and its close button pops it and then runs the context's callback.
 */
using UnityEngine;
using Pelvavik;
using DG.Tweening;
using UnityEngine.UI;

public class VideoLoadingView : BaseView {
    public Image loadingImage;
    /// <summary>
    /// Number of one-second readiness polls the unlock views make before giving up, so about 10 s
    /// by default.
    /// </summary>
    public static int LOADING_TIMEOUT = 10;
    
    VideoLoadingContext mContext;

    public override void OnEnter(BaseContext context)
    {     
        mContext = (VideoLoadingContext)context;
        base.OnEnter (context);
        initUI();
    }

    public override void OnExit (BaseContext context)
    {
        base.OnExit (context);
        GameObject.Destroy(gameObject);
    }

    void initUI()
    {
        loadingImage.transform.DORotate(new Vector3(0, 0, 360), 2.0f,  RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
    }

    public void OnClose()
    {
        if(mContext.onVideoClosed != null)
        {
            ContextManager.Instance.Pop(UIType.VideoLoadingView, true);
            mContext.onVideoClosed();
        }
    }
}
