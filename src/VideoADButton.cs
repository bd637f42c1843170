/*
 * Drives a reward-video button that shows today's remaining video count from GameData. While the
 * count is above zero, it polls ad readiness once a second to pick sprites. On click it shows the
 * reward video, or a toast when none is ready, logging analytics either way. It listens to
 * AdsManager's complete and close events. A reward is granted only when a close follows a
 * completion and names this button's videoFrom; a rewarded close from another listed source only
 * lowers this button's local count.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.UI;
using Pelvavik;
using System.Collections.Generic;

[System.Serializable]
public class OnVideoCountChangeEvent : UnityEvent {
}

public class VideoADButton : MonoBehaviour {
    public Sprite spriteOn;
    public Sprite spriteOff;
    public Sprite spriteNoReady;

    public Image imgVideoCount;
    public Text txtVideoCount;
    public Button videoButton;

    public VideoClickFrom videoFrom;

    /// <summary>
    /// Local copy of today's remaining videos, refreshed from GameData on enable and after this
    /// button's reward.
    /// </summary>
    private int videoADCount = 0;
    /// <summary>
    /// Set on completion and cleared on the next close, so closing an unfinished video grants
    /// nothing.
    /// </summary>
    private bool shouldAddCoinByAD = false;

    public Text txtFreeHint;

    private StatuImage statuImage;

    /// <summary>
    /// Coin delay in seconds for rewards outside the shop.
    /// </summary>
    public static float DEFAULT_DELAY_TIME = 0.5f;

    void Awake() {
        // Subscribed in Awake and removed in OnDestroy, so rewards still arrive while the object
        // is disabled.
        AdsManager.Instance.onRewardVideoComplete += OnRewardVideoComplete;
        AdsManager.Instance.onRewardVideoClose += OnRewardVideoClose;
    }

    void OnDestroy() {
        AdsManager.Instance.onRewardVideoComplete -= OnRewardVideoComplete;
        AdsManager.Instance.onRewardVideoClose -= OnRewardVideoClose;
    }

    // Use this for initialization
    void Start() {
        videoButton.onClick.AddListener(OnWatchVideoClick);
    }

    void OnEnable() {
        // Deactivating the object stops the polling coroutine, so each enable reloads the count
        // and starts a new poll.
        int videoCount = GameData.GetVideoADCountForToday();
        SetVideoCount(videoCount);
        if (videoCount > 0) {
            StartCoroutine(CheckVideoADStatus());
        }
    }

    /// <summary>
    /// At zero or below the badge is hidden and the off look applied; a positive count only updates
    /// the text.
    /// </summary>
    void SetVideoCount(int count) {
        videoADCount = count;
        if (count <= 0) {
            HideVideoText();
            SetButtonEnable(false);
        } else {
            txtVideoCount.text = count.ToString();
        }
    }

    void HideVideoText() {
        txtVideoCount.enabled = false;
        imgVideoCount.enabled = false;
    }

    /// <summary>
    /// The look comes from videoADCount, videoFrom and ad readiness rather than from the enable
    /// argument.
    /// </summary>
    void SetButtonEnable(bool enable) {
        Image image = videoButton.gameObject.GetComponent<Image>();
        if (image == null) {
            return;
        }
        if (videoFrom == VideoClickFrom.gamepage) {
            if (videoADCount > 0) {
                if (AdsManager.Instance.isRewardVideoReady()) {
                    image.sprite = spriteOn;
                } else {
                    image.sprite = spriteNoReady;
                }
                SetTxtFreeHint(true);
            } else {
                image.sprite = spriteOff;
                SetTxtFreeHint(false);
            }
        } else if (videoFrom == VideoClickFrom.shop) {
            image.sprite = spriteOn;
            if (statuImage == null) {
                // Looked up once under the child named video, then cached.
                statuImage = transform.Find("video").GetComponent<StatuImage>();
            }
            if (statuImage) {
                if (videoADCount > 0) {
                    if (AdsManager.Instance.isRewardVideoReady()) {
                        statuImage.SetSprite("icon-shopvideo");
                    } else {
                        statuImage.SetSprite("icon-shopvideo-stop");
                    }
                } else {
                    // When the status image exists and no videos remain, the on sprite set above
                    // is replaced with spriteOff.
                    image.sprite = spriteOff;
                }
            }
        }
        // The count badge shows only while videos remain and one is ready.
        bool isShowTxtCount = (videoADCount > 0 && AdsManager.Instance.isRewardVideoReady());
        imgVideoCount.gameObject.SetActive(isShowTxtCount);
    }

    /// <summary>
    /// Refreshes the look every second and ends, hiding the badge, once the count reaches zero.
    /// </summary>
    IEnumerator CheckVideoADStatus() {
        while (true) {
            if (videoADCount > 0) {
                SetButtonEnable(AdsManager.Instance.isRewardVideoReady());
                yield return new WaitForSeconds(1);
            } else {
                HideVideoText();
                SetButtonEnable(false);
                yield break;
            }
        }
    }

    public void OnWatchVideoClick() {
        if (videoADCount <= 0) {
            // The toast message is formatted with the server's daily video limit.
            Toast.showToast(string.Format(MultiUtils.GetString("str_Youcouldwatc"), MonoSingleton<ServerConfig>.Instance.ServerData.adsettings.videoTimes));
            return;
        }
        if (videoFrom == VideoClickFrom.shop) {
            ShopView.hasUserAction = true;
        }
        if (AdsManager.Instance.isRewardVideoReady()) {
            SetButtonEnable(false);
            AdsManager.Instance.showRewardVideo(videoFrom.ToString());
            if (videoFrom == VideoClickFrom.shop) {
                Dictionary<string, object> paramDic = new Dictionary<string, object>();
                paramDic.Add("From", VideoClickFrom.shop.ToString());
                paramDic.Add("State", "ready");
                PbAnalytics.LogAppEvent(enFirebase.video_click, paramDic);
            } else if (videoFrom == VideoClickFrom.gamepage) {
                Dictionary<string, object> paramDic = new Dictionary<string, object>();
                paramDic.Add("From", VideoClickFrom.gamepage.ToString());
                paramDic.Add("State", "ready");
                PbAnalytics.LogAppEvent(enFirebase.video_click, paramDic);
            }
        } else {
            Toast.showToast(MultiUtils.GetString("str_Videoisloadi"));
            Dictionary<string, object> paramDic = new Dictionary<string, object>();
            paramDic.Add("From", videoFrom.ToString());
            // The reason is 0 when the device has no network and 1 otherwise.
            paramDic.Add("reason", Application.internetReachability == NetworkReachability.NotReachable ? "0" : "1");
            PbAnalytics.LogAppEvent(enFirebase.ads_video_failed, paramDic);
            if (videoFrom == VideoClickFrom.shop) {
                Dictionary<string, object> clickParamDic = new Dictionary<string, object>();
                clickParamDic.Add("From", VideoClickFrom.shop.ToString());
                clickParamDic.Add("State", "not_ready");
                PbAnalytics.LogAppEvent(enFirebase.video_click, clickParamDic);
            } else if (videoFrom == VideoClickFrom.gamepage) {
                Dictionary<string, object> clickParamDic = new Dictionary<string, object>();
                clickParamDic.Add("From", VideoClickFrom.gamepage.ToString());
                clickParamDic.Add("State", "not_ready");
                PbAnalytics.LogAppEvent(enFirebase.video_click, clickParamDic);
            }
        }
    }

    private void OnRewardVideoComplete(string from) {
        shouldAddCoinByAD = true;
    }

    private void OnRewardVideoClose(string from) {
        if (shouldAddCoinByAD == true) {
            shouldAddCoinByAD = false;
            // Only the button whose videoFrom matches the source grants the reward. For example,
            // with a shop and a gamepage button both alive, a shop video makes the shop button
            // reward and reread the stored count, while the gamepage button just lowers its own
            // copy by one.
            if (string.Equals(from, videoFrom.ToString())) {
                TaskDataDailyVideo.update();
                AddCoinByVideoAD(from);
            } else {
                if (string.Equals(from, VideoClickFrom.gamepage.ToString()) ||
                    string.Equals(from, VideoClickFrom.shop.ToString()) ||
                    string.Equals(from, VideoClickFrom.promotion_shopclose.ToString())) {
                    videoADCount--;
                    SetVideoCount(videoADCount);
                }
            }
        }
    }

    void AddCoinByVideoAD(string from) {
        if (string.Equals(from, videoFrom.ToString())) {
            // Returns the remaining count after using one video.
            int videoCount = GameData.DecreaseVideoADCount();
            SetVideoCount(videoCount);
            float coinDelayTime = DEFAULT_DELAY_TIME;
            if (videoFrom == VideoClickFrom.shop) {
                coinDelayTime = IAPManager.GetCoinDelayTime(IAPPage.Shop);
            }
            int videoReward = MonoSingleton<ServerConfig>.Instance.ServerData.adsettings.videoReward;
            if (videoFrom == VideoClickFrom.gamepage) {
                // The game page pushes a FreeHintContext instead of adding coins; other sources
                // add videoReward coins.
                Pelvavik.Singleton<ContextManager>.Instance.Push(new FreeHintContext());
            } else {
                GameData.GetPlayerData().AddCoin(videoReward, Pelvavik.enCoinChangeType.video, true, coinDelayTime);
            }
            if (videoFrom == VideoClickFrom.shop) {
                Pelvavik.Singleton<HUIEventManager>.Instance.DispatchUIEvent(enUIEventID.UI_Close_Shop);
            }
        }
    }

    void SetTxtFreeHint(bool enable) {
        if (txtFreeHint != null) {
            // The outline switches between two hex colours depending on enable; nothing happens
            // without txtFreeHint.
            txtFreeHint.GetComponent<UnityEngine.UI.Extensions.NicerOutline>().effectColor = ColorUtil.HexToColor(enable ? "59afacff" : "848484ff");
        }
    }
}
