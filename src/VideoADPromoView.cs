/*
 * Offers a coin reward for watching a reward video. It shows the server-configured amount, starts
 * the video when one is ready, and pays the coins when a completed video from its own source
 * closes. Its ad event handlers last for the whole life of the object, and the object destroys
 * itself when the exit animation ends.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Pelvavik;

public class VideoADPromoView : AnimateView {

	public Text textCoin;
    private bool shouldAddCoinByAD = false;
    VideoClickFrom videoFrom = VideoClickFrom.promotion_shopclose;

	protected override void OnAwake(){
		base.OnAwake ();

		// Subscribed on awake and removed in OnDestroy, which runs once OnExitAnimateEnd destroys
		// the object.
		AdsManager.Instance.onRewardVideoComplete += OnRewardVideoComplete;
        AdsManager.Instance.onRewardVideoClose += OnRewardVideoClose;
	}

    private void OnDestroy()
    {
        AdsManager.Instance.onRewardVideoComplete -= OnRewardVideoComplete;
        AdsManager.Instance.onRewardVideoClose -= OnRewardVideoClose;
    }

    void Start () {
		int coin = MonoSingleton<ServerConfig>.Instance.ServerData.adsettings.videoReward;

		// E.g. a reward of 50 is inserted as <color=#FFD437FF>50</color> into the localized
		// sentence.
		string orignStr = "<color=#FFD437FF>{0}</color>";
		string coinStr = string.Format (orignStr, coin);

		string str = MultiUtils.GetString ("str_Watchavideot1");
		textCoin.gameObject.GetOrAddComponent<MultiText> ().SetFixedText ("str_Watchavideot1",string.Format (str, coinStr));

	}

	public void Close()
	{
		ContextManager.Instance.Pop (UIType.VideoADPromoView,true);
	}

	public void WatchVideoAd()
	{
        if (AdsManager.Instance.isRewardVideoReady())
        {
            AdsManager.Instance.showRewardVideo(videoFrom.ToString());


            Dictionary<string, object> dicParam = new Dictionary<string, object>();
            dicParam.Add(AnalysisKey.From, videoFrom);
            dicParam.Add(AnalysisKey.State,"ready");
            PbAnalytics.LogAppEvent(enFirebase.video_click,dicParam);
        }
        else
        {

            Toast.showToast(MultiUtils.GetString("str_Videoisloadi"));

            Dictionary<string, object> dicParam = new Dictionary<string, object>();
            dicParam.Add(AnalysisKey.From,videoFrom.ToString());
            dicParam.Add(AnalysisKey.State, "not_ready");
            PbAnalytics.LogAppEvent(enFirebase.video_click, dicParam);
        }

    }

	protected override void OnExitAnimateEnd (BaseContext context)
	{
		GameObject.Destroy (gameObject);
	}

	private void OnRewardVideoComplete(string from)
	{
        shouldAddCoinByAD = true;
	}

    private void OnRewardVideoClose(string from)
    {
        // The complete flag is set for any source and cleared on every close, so paying out needs
        // a completed video whose source matches this view's.
        if (shouldAddCoinByAD)
        {
            shouldAddCoinByAD = false;
            if (string.Equals(from, videoFrom.ToString()))
            {
                TaskDataDailyVideo.update();
                GameData.DecreaseVideoADCount();
                // The coins are added, and the change announced, 0.1 s later.
                float coinDelayTime = 0.1f;
                int coinAdd = MonoSingleton<ServerConfig>.Instance.ServerData.adsettings.videoReward;
                GameData.GetPlayerData().AddCoin(coinAdd, enCoinChangeType.video, true, coinDelayTime);

            }
        }

        // Runs on every close event, whether or not coins were paid.
        Close();
    }
}
