/*
 * Runs the level-result screen. On entry it subscribes to reward-video events, decides once
 * whether an interstitial fires early or only when the player moves on, and starts InitUi as a
 * coroutine. InitUi peeks the queued experience change to draw the level and coin bar, waits
 * briefly, then dequeues it and animates the slider. A level-up paying coins opens a reward panel
 * (OK only, or watch-video plus no-thanks); otherwise the close, share and next buttons pop in.
 * The next, no-thanks, video and loading-cancel paths all end in goToNext, and the context carries
 * added coins and video flags between handlers and ad callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Pelvavik;
using UnityEngine;
using UnityEngine.UI;

public class LevelSettleMentView : AnimateView {
	[SerializeField]
	private GameObject contObj;

	[SerializeField]
	private GameObject buttonAdd;

	[SerializeField]
	private Image imgMask;

	[SerializeField]
	private Slider sliderExp;

	[SerializeField]
	private Text txtPlayerLevel;

	[SerializeField]
	private GameObject contAd;

	// Level完成选关界面通知.
	[SerializeField]
	private GameObject contSectionCom;

	// Level完成选关界面通知.
	[SerializeField]
	private Animator animatorSectionCom;

	[SerializeField]
	private ParticleSystem particleSystem;

	public GameObject nativeAds;

	[SerializeField]
	private Image light;

	[SerializeField]
	private Image levelBg;

	[SerializeField]
	private Text textGold;

	[SerializeField]
	private GameObject goldPanel;

	[SerializeField]
	private GameObject glodEndPoint;

	[SerializeField]
	private GameObject glodSecondPoint;

	[SerializeField]
	private Button closeBtn;

	[SerializeField]
	private Button shareBtn;

	[SerializeField]
	private Button nextBtn;

	[SerializeField]
	private GoldInfoUI goldInfoUI;

	[SerializeField]
	private Text goldText;

	[SerializeField]
	private Animator rewardPanelAnimator;

	[SerializeField]
	private Transform goldJumpTransfrom;

	[SerializeField]
	private GameObject btnWatchVideo;

	[SerializeField]
	private GameObject btnOk;

	[SerializeField]
	private GameObject btnNoThanks;

	[SerializeField]
	private Text rewardBtnTxt;


	private Button btnNoThanksComp;

	private Button btnOkComp;

	private Button btnWatchVideoComp;

	/// <summary>
	/// Seconds each result button takes to grow from zero to full scale in DoButtonsAnim.
	/// </summary>
	private float btnDuration = 0.25f;

	/// <summary>
	/// Delay in seconds before the interstitial when the early mode was chosen.
	/// </summary>
	private static float AD_DELAY = 0.3f;

	/// <summary>
	/// Never assigned in the shown code, so it keeps the float default 0 and the after-click
	/// interstitial is invoked with no delay.
	/// </summary>
	private static float AD_DELAY_DEFAULT;

	/// <summary>
	/// Fallback early-ad probability, used when the server value lies outside 0..1.
	/// </summary>
	private static float AD_DELAY_CHANCE = 0.1f;

	/// <summary>
	/// Set by the slider animation's finish callback; it blocks the after-click interstitial, tags
	/// the Next click in analytics and is passed to sharing.
	/// </summary>
	public bool levelUp;

	/// <summary>
	/// Makes goToNext run at most once; reset clears it at the start of each InitUi.
	/// </summary>
	private bool goNext;

	/// <summary>
	/// True means the interstitial waits until the player moves on, false means it is shown early;
	/// initShowAdLogic decides it on each entry.
	/// </summary>
	private bool showAdAfterClick = true;

	/// <summary>
	/// Tag passed to showRewardVideo and compared in both video callbacks, so only videos started
	/// from this screen change its state.
	/// </summary>
	private string videoFrom = VideoClickFrom.levelup_double.ToString ();

	/// <summary>
	/// Holds CompletedNewLevel, addedCoin, canClickVideo and videoWatched across the button
	/// handlers and ad callbacks.
	/// </summary>
	private LevelSettlementContext mContext;


	void SetButtonAddActive(bool active) {
		buttonAdd.SetActive(active);
	}

	/// <summary>
	/// Does not toggle contObj itself; it plays the view's OnResume or OnPause animation.
	/// </summary>
	void SetContObjActive(bool active) {
		PlayAnimation((active ? "OnResume" : "OnPause"), -1, 0f);
	}

	/// <summary>
	/// Caches the three Button components so reset and the reward handlers can switch interactable;
	/// the video button is the child named "btnVideo".
	/// </summary>
	protected override void OnAwake()
	{
		btnNoThanksComp = btnNoThanks.GetComponent<Button>();
		btnOkComp = btnOk.GetComponent<Button>();
		btnWatchVideoComp = btnWatchVideo.transform.Find("btnVideo").GetComponent<Button>();
	}

	public override void OnEnter(BaseContext context) {
		// OnExit removes these same two handlers, keeping the subscriptions paired with each
		// entry.
		AdsManager.Instance.onRewardVideoComplete += OnVideoCompleted;
		AdsManager.Instance.onRewardVideoClose += OnVideoClosed;
		levelUp = false;

		// InitUi and the reward handlers read this context, so the screen must be entered with a
		// LevelSettlementContext.
		mContext = context as LevelSettlementContext;

		SetActive(true);
		base.OnEnter(context);

		SetButtonAddActive(false);

		// Must run before InitUi starts, because InitUi can call showAdDelay, which reads
		// showAdAfterClick.
		initShowAdLogic();

		StartCoroutine(InitUi());
	}

	public override void OnExit(BaseContext context) {
		AdsManager.Instance.onRewardVideoComplete -= OnVideoCompleted;
		AdsManager.Instance.onRewardVideoClose -= OnVideoClosed;
		base.OnExit(context);
	}

	public override void OnResume(BaseContext context)
	{
	}

	public override void OnPause(BaseContext context)
	{
	}


	/// <summary>
	/// Works in two phases around a 0.15-second wait: Peek leaves the change queued while the level
	/// text, old coin count and coin bar are drawn, then Dequeue consumes it for the slider. With
	/// an empty queue the result buttons show at once at full scale and the slider shows the stored
	/// level and experience.
	/// </summary>
	private IEnumerator InitUi() {
		this.reset();
		bool hasLevelUpCoin = false;
		if (UIQueueTempData.PlayerExpQueue.Count > 0) {
			PlayerExpValueChangee expChange = UIQueueTempData.PlayerExpQueue.Peek ();
			this.txtPlayerLevel.text = expChange.CurrentLevel.ToString();
			this.textGold.text = "" + expChange.OldCoin;
			int nextLevel = expChange.CurrentLevel + 1;
			if (nextLevel < GameData.GetPlayerData ().GetMaxLevel ()) {
				// Only the first step is checked: with CurrentLevel 4 it compares AfterValue to
				// GetLevelExp(5) and fades in the coin bar only if GetLevelUpCoin(5) is positive.
				if (expChange.AfterValue >= MonoSingleton<ServerConfig>.GetInstance ().ServerData.userLevel.GetLevelExp (nextLevel)) {//升级
					int giveCoin = MonoSingleton<ServerConfig>.GetInstance ().ServerData.userLevel.GetLevelUpCoin (nextLevel);
					if (giveCoin > 0) {
						hasLevelUpCoin = true;
						this.DoGoldBarAnim ();
					}
				}
			}
			// Hidden while a change is pending; DoButtonsAnim brings them back when no reward
			// panel is shown.
			this.closeBtn.gameObject.SetActive (false);
			this.shareBtn.gameObject.SetActive (false);
			this.nextBtn.gameObject.SetActive (false);
		} else {
			this.closeBtn.gameObject.SetActive (true);
			this.shareBtn.gameObject.SetActive (true);
			this.nextBtn.gameObject.SetActive (true);

			this.closeBtn.transform.localScale = Vector3.one;
			this.shareBtn.transform.localScale = Vector3.one;
			this.nextBtn.transform.localScale = Vector3.one;
			//提前触发inter ad
			showAdDelay();
		}

		// True only when the level was completed for the first time and is the last of its
		// section; then the section-complete container replaces the ad container. nativeAds is
		// hidden either way.
		bool isNew = mContext.CompletedNewLevel && GameConfig.IsLastLevelInSection(LevelManager.gameType, LevelManager.currentSection, LevelManager.currentLevel);
		if (isNew) {
			contAd.SetActive(false);
			contSectionCom.SetActive (true);
			nativeAds.SetActive (false);
			animatorSectionCom.Play ("star");
		} else {
			contAd.SetActive (true);
			nativeAds.SetActive (false);
			contSectionCom.SetActive (false);
		}
		WaitForSeconds startDelay = new WaitForSeconds (0.15f);
		yield return startDelay;
		if (UIQueueTempData.PlayerExpQueue.Count > 0) {
			// The Count check above guarantees an element, so this dequeues the change peeked
			// before the wait.
			PlayerExpValueChangee? queuedChange = UIQueueTempData.PlayerExpQueue.Dequeue ();
			int originLevel =queuedChange.Value.CurrentLevel;

			if (queuedChange != null) {
				float beforeValue = queuedChange.Value.BeforeValue;
				float afterValue = queuedChange.Value.AfterValue;
				int coinCount = 0;
				int levelResult = 0;
				// The first callback adds each reported coin amount to coinCount, shows the
				// reported level and plays the zoom; the second receives whether a level was
				// gained and chooses what to show.
				UIExtension.DoSliderLevelAndExp (this, this.sliderExp, this.txtPlayerLevel, beforeValue, afterValue, originLevel, delegate(int level, int coin) {
					this.txtPlayerLevel.text = level.ToString();
					coinCount += coin;
					this.DoLevelUpdateAnim ();
					levelResult = level;
				}, delegate(bool levelUp) {
					this.levelUp = levelUp;
					if (levelUp) {
						if (coinCount > 0) {
							this.goldText.text = "" + coinCount;
							// With levelUpVideo 5, reaching level 3 shows only OK, while reaching
							// level 5 or more offers the video and no-thanks.
							if (levelResult < MonoSingleton<ServerConfig>.GetInstance().ServerData.adsettings.levelUpVideo) {
								this.btnOk.SetActive (true);
								this.btnWatchVideo.SetActive (false);
								this.btnNoThanks.SetActive (false);
							} else {
								this.btnOk.SetActive (false);
								this.btnWatchVideo.SetActive (true);
								var txt_rewardTmpl = MultiUtils.GetString("str_Reward");
								var reward = MonoSingleton<ServerConfig>.GetInstance().ServerData.@global.levelUpReward;
								// Built from the localized template and the server multiplier,
								// e.g. a reward of 2 gives "<template> X 2".
								var txt_reward = $"{txt_rewardTmpl} X {reward}";
								this.rewardBtnTxt.gameObject.GetOrAddComponent<MultiText>().SetFixedText("str_Reward", txt_reward);
								this.btnNoThanks.SetActive (true);
							}
							this.rewardPanelAnimator.Play ("levelupReward", 0);
							this.rewardPanelAnimator.Play ("xuanguangdelay", 1);
							this.rewardPanelAnimator.Play ("xuanguangdelay" ,2);
							this.rewardPanelAnimator.Play ("xuanguangdelay", 3);
							// Stored for the no-thanks and video paths, which treat this amount as
							// already included in the player's coin total.
							this.mContext.addedCoin = coinCount;
						} else {
							// A level-up that pays no coins has no reward panel: the result
							// buttons appear as without a level-up.
							this.DoButtonsAnim ();
						}
						HonorManager.getUserExceed (null);
					} else {
						this.DoButtonsAnim ();
					}
				});
			}
		}
		else
		{
			//防止当前经验值已经满了，等级无法升级，经验条没有滚动而没有启动任何协程的情况
			var levelPlayer = GameData.GetPlayerData();
			// Slider maximum is the experience needed for the next level, and its value is the
			// current experience.
			int maxExp = MonoSingleton<ServerConfig>.GetInstance().ServerData.userLevel.GetLevelExp(levelPlayer.Level + 1);
			this.txtPlayerLevel.text = levelPlayer.Level.ToString();
			this.sliderExp.maxValue = maxExp;
			this.sliderExp.value = levelPlayer.Exp;
		}
	}

	/// <summary>
	/// Acts only in the early mode; InitUi's empty-queue branch and DoButtonsAnim call it on
	/// separate paths, so it fires at most once per entry.
	/// </summary>
	private void showAdDelay() {
		if(!showAdAfterClick)
		{
			Invoke ("showInterAd", AD_DELAY);
		}
	}

	/// <summary>
	/// Acts only in the after-click mode, and is skipped when a level was gained.
	/// </summary>
	private void showAdAfterClicked() {
		if(showAdAfterClick && !levelUp)
		{
			Invoke ("showInterAd", AD_DELAY_DEFAULT);
		}
	}

	/// <summary>
	/// A probability of 0 always waits for the click and 1 always shows early; otherwise, with 0.3,
	/// r = 0.2 gives the early mode and r = 0.5 the after-click mode. An out-of-range value such as
	/// 1.5 becomes 0.1.
	/// </summary>
	private void initShowAdLogic() {
		float showAdProbability = MonoSingleton<ServerConfig> .Instance.ServerData.adsettings.insertDelayProbability;
		if(showAdProbability < 0 || showAdProbability > 1)
		{
			showAdProbability = AD_DELAY_CHANCE;
		}
		if(showAdProbability == 0)
		{
			showAdAfterClick = true;
		}else if(showAdProbability == 1)
		{
			showAdAfterClick = false;
		}else {
			float r = UnityEngine.Random.Range( 0.0f, 1.0f );
			showAdAfterClick = !(r <= showAdProbability);
		}
	}


	//动画弹出设置界面三个按钮
	private void DoButtonsAnim ()
	{
		showAdDelay ();
		Sequence btnDoSeq = DOTween.Sequence ();
		btnDoSeq.Append (this.closeBtn.transform.DOScale (Vector3.one, this.btnDuration));
		btnDoSeq.Insert (0f, this.shareBtn.transform.DOScale (Vector3.one, this.btnDuration));
		btnDoSeq.Insert (0f, this.nextBtn.transform.DOScale (Vector3.one, this.btnDuration));
		// When the sequence starts, the buttons become active at zero scale, so all three grow
		// together to full size over btnDuration.
		TweenSettingsExtensions.OnStart<Sequence> (btnDoSeq, delegate
			{
				this.closeBtn.gameObject.SetActive (true);
				this.shareBtn.gameObject.SetActive (true);
				this.nextBtn.gameObject.SetActive (true);
				this.closeBtn.transform.localScale = Vector3.zero;
				this.shareBtn.transform.localScale = Vector3.zero;
				this.nextBtn.transform.localScale = Vector3.zero;
			});
	}

	private void reset ()
	{
		this.goldPanel.SetActive (false);
		// Puts the light image back at local x = -185 before each showing.
		this.light.GetComponent<Transform> ().localPosition = new Vector3 (-185f, 0f, 0f);
		this.btnNoThanksComp.interactable = true;
		this.btnOkComp.interactable = true;
		this.btnWatchVideoComp.interactable = true;
		// Clearing the guard lets this entry leave again through goToNext.
		this.goNext = false;
	}

	//金币条向上逐渐出现
	private void DoGoldBarAnim ()
	{
		this.goldPanel.SetActive (true);
		// Panel and coin text start fully transparent and fade in over one second.
		this.goldPanel.GetComponent<Image>().color = new Color(1f,1f,1f,0f);
		this.textGold.color = new Color(1f,1f,1f,0f);
		ShortcutExtensions46.DOFade (this.goldPanel.GetComponent<Image> (), 1f, 1f);
		ShortcutExtensions46.DOFade (this.textGold, 1f, 1f);
	}

	//等级的改变
	private void DoLevelUpdateAnim ()
	{
		// With a 0.04 unit the background grows to 1.6 in 0.16 s, holds 0.12 s, returns in 0.2 s
		// and idles 0.52 s, a 1.0 s sequence, tilting -8 degrees and back. The level text jumps to
		// zero, grows to 1.4 in 0.24 s, shrinks to 0.8 at 0.4 s and settles at 1 from 0.52 s.
		float _animSpeed = 0.04f;
		Sequence zoomSequence = DOTween.Sequence ();
		Transform bg = this.levelBg.GetComponent<Transform> ();
		zoomSequence.Append (bg.DOScale (new Vector3 (1.6f, 1.6f, 1.6f), _animSpeed * 4f));
		zoomSequence.AppendInterval (_animSpeed * 3f);
		zoomSequence.Append (bg.DOScale (new Vector3 (1f, 1f, 1f), _animSpeed * 5f));
		zoomSequence.AppendInterval (_animSpeed * 13f);
		zoomSequence.Insert (0f, bg.DORotate (new Vector3 (0f, 0f, -8f), _animSpeed * 4f, RotateMode.Fast));
		zoomSequence.Insert (_animSpeed * 4f, bg.DORotate (new Vector3 (0f, 0f, 0f), _animSpeed * 5f, RotateMode.Fast));
		Transform tf = this.txtPlayerLevel.GetComponent<Transform> ();
		tf.localScale = Vector3.zero;
		zoomSequence.Insert (0f, tf.DOScale (new Vector3 (1.4f, 1.4f, 1.4f), _animSpeed * 6f));
		zoomSequence.Insert (_animSpeed*10, tf.DOScale (new Vector3 (0.8f, 0.8f, 0.8f), _animSpeed * 3f));
		zoomSequence.Insert (_animSpeed*13, tf.DOScale (Vector3.one, _animSpeed * 3f));
	}

	void OnEnable() {
		// Particles start after 0.25 s and the win sound after 0.3 s each time the object is
		// enabled; the particle check skips a destroyed system.
		Timer.Register (0.25f, delegate() {
			if(this.particleSystem) {
				this.particleSystem.Play(true);
			}
		}, null, false, false, this);
		Invoke ("playWinSound", 0.3f);
	}

	void playWinSound(){
		AudioManager.PlayOneShot (eAudioId.win);
	}

	protected override void OnExitAnimateEnd (BaseContext context)
	{
		base.OnExitAnimateEnd (context);
		// The view destroys its own object once the exit animation ends.
		GameObject.Destroy(this.gameObject);
	}


	#region event method
	/// <summary>
	/// Close only pauses the content and reveals buttonAdd; OnBtnAddClicked reverses both steps.
	/// </summary>
	public void OnBtnCloseClicked() {
		SetContObjActive(false);
		SetButtonAddActive(true);
	}

	public void OnBtnNextClicked() {
		// Checked here too, so a repeated tap logs no second analytics event.
		if (goNext) {
			return;
		}
		if (this.levelUp) {
			Dictionary<string, object> logMap = new Dictionary<string, object>();
			logMap.Add("click", "Next");
			PbAnalytics.LogAppEvent(enFirebase.gameplay_lvup_popup, logMap);
		}

		goToNext ();
	}

	private void goToNext() {
		if (goNext) {
			return;
		}
		goNext = true;
		// DelayNext runs through a zero-delay timer, while showAdAfterClicked schedules the
		// interstitial in the same call.
		Timer.Register (0f, delegate() {
			DelayNext();
		});
		showAdAfterClicked ();
	}

	/// <summary>
	/// Replaying the last level of a section that is not the last goes straight to the next level.
	/// A first completion of a section's last level, or any finish of the last section's last
	/// level, returns home after 0.45 s and opens section select with the current section if new,
	/// -1 otherwise.
	/// </summary>
	void DelayNext() {
		bool isNew = mContext != null && mContext.CompletedNewLevel;
		
		if(GameConfig.IsLastLevelInSection(LevelManager.gameType, LevelManager.currentSection, LevelManager.currentLevel))
		{
			if(!isNew && !GameConfig.IsLastSection(LevelManager.gameType, LevelManager.currentSection))
			{
				goToNextLevel();
			}else {
				ContextManager.Instance.Pop (UIType.LevelSettleMentView, true);
				PelvavikSceneManager.DelayLoadToHome (0.45f, false, delegate {
					ContextManager.Instance.Push(new SectionSelectContext(isNew ? LevelManager.currentSection :-1, false));
				});
			}
		} else {
			goToNextLevel ();
		}
	}

	private void goToNextLevel() {
		ContextManager.Instance.Pop(UIType.LevelSettleMentView, true);
		LevelManager.playNextLevel ();
	}

	private void showInterAd() {
		if (needShowAd ()) {
			AdsManager.Instance.showInterstitial (InterstitialFrom.levelFinish, string.Empty);
		}
	}

	//是否需要弹出插屏广告
	private bool needShowAd() {
		// Needs no ad-free purchase, completed levels plus one at least interstitial_level_show (2
		// completed passes a threshold of 3), enough levels since the last ad or enough time since
		// it, and a non-guide level.
		return !GameData.HasBoughtNoAd () && (GameData.GetAllCompletedLevels() + 1 >= RemoteConfig.Instance.interstitial_level_show)
		       && (LevelManager.currentlevelCompleteCount >= RemoteConfig.Instance.interstitial_level_interval || (Util.GetCurrentTime () - AdsManager.Instance.lastInterstitialShowTime >= RemoteConfig.Instance.interstitial_time_interval))
		       && !LevelManager.isGuideLevel ();
	}

	public void OnBtnAddClicked() {
		SetButtonAddActive(false);
		SetContObjActive(true);
	}

	public void OnBtnShareClicked() {
		ShareManager.ShareLevelSettleMent (levelUp);
	}

	public void OnBtnCoinClicked() {
		ContextManager.Instance.Push(new ShopContext(IAPFrom.other));
	}


	public void OnBtnWatchVideoClicked() {
		// Cleared once a video starts, so repeated taps cannot launch a second one.
		if (!mContext.canClickVideo) {
			return;
		}
		Dictionary<string, object> logMap = new Dictionary<string, object>();
		logMap.Add("click", "More Reward");
		PbAnalytics.LogAppEvent(enFirebase.gameplay_lvup_popup, logMap);
		// A ready video plays at once; otherwise an offline device gets a toast, and an online one
		// gets a loading view while checkVideoReady polls.
		bool hasVideo = AdsManager.Instance.isRewardVideoReady ();

		if (hasVideo) {
			Dictionary<string, object> logMap1 = new Dictionary<string, object>();
			logMap1.Add("From", VideoClickFrom.levelup_double.ToString());
			logMap1.Add("State", "ready");
			PbAnalytics.LogAppEvent(enFirebase.video_click, logMap1);
			mContext.canClickVideo = false;
			AdsManager.Instance.showRewardVideo (videoFrom);
		} else {
			Dictionary<string, object> logMap1 = new Dictionary<string, object>();
			logMap1.Add("From", VideoClickFrom.levelup_double.ToString());
			logMap1.Add("State", "not_ready");
			PbAnalytics.LogAppEvent(enFirebase.video_click, logMap1);
			if(Application.internetReachability == NetworkReachability.NotReachable)
			{
				Toast.showToast(MultiUtils.GetString("str_Nonetworkcon"));
				return;
			}
			// 弹出Loading界面
			ContextManager.Instance.Push(new VideoLoadingContext(OnVideoLoadingClosed));
			StartCoroutine("checkVideoReady");
		}
	}

	private IEnumerator checkVideoReady() {
		// Polls once per second for up to LOADING_TIMEOUT seconds, then checks once more; the
		// loading view is popped whether the video plays or the failure toast shows.
		int count = VideoLoadingView.LOADING_TIMEOUT;
		while(count > 0) {
			bool hasVideo = AdsManager.Instance.isRewardVideoReady();
			if(hasVideo) {
				break;
			}
			yield return new WaitForSeconds(1);
			count--;
		}
		bool videoReady = AdsManager.Instance.isRewardVideoReady();
		if(videoReady) {
			ContextManager.Instance.Pop (UIType.VideoLoadingView, true);
			AdsManager.Instance.showRewardVideo (videoFrom);
			mContext.canClickVideo = false;
		} else {
			ContextManager.Instance.Pop (UIType.VideoLoadingView, true);
			Toast.showToast(MultiUtils.GetString("str_Loadingfaile"));
		}
	}

	/// <summary>
	/// Closing the loading view stops the polling and leaves without any extra reward.
	/// </summary>
	private void OnVideoLoadingClosed() {
		StopCoroutine ("checkVideoReady");
		goToNext ();
	}

	// Result Video first
	private void OnVideoClosed(string from) {
		LogUtil.Log ("levelSettleMentView: OnVideoClosed " + from);
		// A close without a completed video just moves on. After one, the buttons lock and the
		// gold text counts from addedCoin to levelUpReward times addedCoin, e.g. 50 to 100. With
		// Coin at 1050, oldCoin is 1000 and the total tweens to 1100, while AddCoin credits only
		// the extra 50.
		if (videoFrom.Equals (from)) {
            if (mContext.videoWatched) {
                this.btnNoThanksComp.interactable = false;
                this.btnOkComp.interactable = false;
                this.btnWatchVideoComp.interactable = false;
                TaskDataDailyVideo.update ();
                int watchVideoReward = (int)(MonoSingleton<ServerConfig>.Instance.ServerData.@global.levelUpReward * mContext.addedCoin);
                TweenSettingsExtensions.OnComplete (DOTween.To (delegate (float x) {
                    this.goldText.text = "" + (int)x;
                }, mContext.addedCoin, watchVideoReward, 0.5f), delegate
                {
                    int oldCoin = GameData.GetPlayerData ().Coin - mContext.addedCoin;
                    FlyPanelController.showFlyAnimInTargetPanel (this.contObj.transform, this.glodSecondPoint.transform.position, this.glodSecondPoint.transform.position, this.glodEndPoint.transform.position, watchVideoReward, delegate (FlyPanelController.CoinType coinType, float animTime)
                        {
                            if (coinType == FlyPanelController.CoinType.First)
                            {
                                if (this.textGold)
                                {
                                    UIExtension.DoIntValueTween (this.textGold, oldCoin, oldCoin + watchVideoReward, animTime);
                                }
                                this.goldInfoUI.showCoinReachAnim (animTime);
                            }
                            if (coinType == FlyPanelController.CoinType.Last)
                            {
                                goToNext ();
                            }
                        });
                    GameData.GetPlayerData ().AddCoin (watchVideoReward - mContext.addedCoin, enCoinChangeType.levelup_double);
                });
            } else {
                goToNext ();
            }
		}
	}

	/// <summary>
	/// OnVideoClosed reads the videoWatched flag set here, so the extra reward depends on this
	/// callback arriving before the close callback.
	/// </summary>
	private void OnVideoCompleted(string from) {
		LogUtil.Log ("levelSettleMentView: OnVideoCompleted " + from);
		if (videoFrom.Equals (from)) {
			mContext.videoWatched = true;
		}
	}

	/// <summary>
	/// Locks all three buttons so the reward is taken once. Coins fly from the reward panel; the
	/// first arrival counts the total from Coin minus addedCoin up to Coin, since the coins are
	/// already credited, and the last leaves through goToNext.
	/// </summary>
	public void OnNoThanksClicked() {
		
		this.btnNoThanksComp.interactable = false;
		this.btnOkComp.interactable = false;
		this.btnWatchVideoComp.interactable = false;

		FlyPanelController.showFlyAnimInTargetPanel (contObj.transform, goldJumpTransfrom.position, glodSecondPoint.transform.position, glodEndPoint.transform.position, mContext.addedCoin, (coinType, animTime) =>
			{
				if (coinType == FlyPanelController.CoinType.First)
				{
					if (this.textGold)
					{
						UIExtension.DoIntValueTween (this.textGold, GameData.GetPlayerData ().Coin - mContext.addedCoin, GameData.GetPlayerData ().Coin, animTime);
					}
					this.goldInfoUI.showCoinReachAnim (animTime);
				}
				if (coinType == FlyPanelController.CoinType.Last)
				{
					goToNext ();
				}
			});
	}
	#endregion
}
