/*
 * Settings screen that sets its sound, notification and night mode toggles from stored state, and
 * writes changes back when a toggle is changed. It shows the current language, device id and app
 * version, and links to rating, feedback, sharing and a fan page. It subscribes to language
 * changes on enter and unsubscribes on exit. Two counters open debug tools: ten sound toggle
 * changes toggle a Reporter object, and a fixed sequence of onOpenTest calls opens a test info
 * screen.
 */
using UnityEngine;
using Pelvavik;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SettingView : BaseView
{
    [SerializeField]
    Image toggleBackground;

    [SerializeField]
    Toggle toggleSound;

    [SerializeField]
    Toggle toggleNotification;

    [SerializeField]
    Toggle toggleNightMode;

	[SerializeField]
	Text txtLanguageType;

    public Text deviceID;
    public Text version;

    public void OnBtnBackClicked()
    {
        Singleton<ContextManager>.Instance.Pop(UIType.SettingView, true);
    }

    /// <summary>
    /// clickedCount restarts at zero on each enter. reporterObj is static, so one Reporter instance
    /// is kept across openings.
    /// </summary>
    int clickedCount;
    static GameObject reporterObj;
    public override void OnEnter(BaseContext context)
	{
		SetActive(true);
        UpdateSoundToggleBackground();
        toggleNightMode.isOn = SkinManager.isNightMode();
        UpdateNotificationToggleBackground();
		refreshLanguageText();
		// Paired with the removal in OnExit, so the handler runs only while the view is open.
		MonoSingleton<LanguagesManager>.Instance.OnLanguageChangedEvent += Instance_OnLanguageChangedEvent;
        clickedCount = 0;
        deviceID.text = SystemInfo.deviceUniqueIdentifier;
        version.text = "谜题王者 V" + Application.version;
    }

    void Instance_OnLanguageChangedEvent (enLanguage arg1, enLanguage arg2)
	{
		refreshLanguageText();
	}

    public override void OnExit(BaseContext context)
    {
        SetActive(false);

		MonoSingleton<LanguagesManager>.Instance.OnLanguageChangedEvent -= Instance_OnLanguageChangedEvent;
    }

    public override void OnResume(BaseContext context)
    {
        base.OnResume(context);
        // Reads the stored sound and notification state again, so the toggles match it when this
        // view is back on top.
        UpdateSoundToggleBackground();
        UpdateNotificationToggleBackground();
    }

    void UpdateSoundToggleBackground()
    {
        toggleSound.isOn = !AudioManager.IsMuted;
    }

    void UpdateNotificationToggleBackground()
    {
        // Notifications count as on when nothing has been stored yet.
        toggleNotification.isOn = HPrefs.GetValue<bool>("PUZZLEBOX_NOTIFICATION_SWITCH", true);
    }

    public void OnSoundToggleChanged(bool value)
    {
        AudioManager.IsMuted = !value;
        UpdateSoundToggleBackground();

        // Every sound toggle change counts toward opening the reporter.
        OnBtnReporter();
    }

    public void OnBtnRateusClicked()
    {
        PbAnalytics.LogAppEvent (enFirebase.setting_rateus);

        MonoSingleton<GamePlayTimeLogic>.Instance.DoRateUs();
    }

    public void OnBtnSendFeedbackClicked()
    {
        EmailUtil.ContactUs(EmailUtil.getDefaultContent ());
    }

    public void OnLikeFacebookFanPageClicked()
    {
        PbAnalytics.LogAppEvent (enFirebase.facebookfanpage);

        Application.OpenURL(LocalGlobalSetting.FACEBOOK_URL);
    }

    //邀请好友
    public void OnBtnInviteFriendClicked()
    {
        ShareManager.ShareResourceImage(ShareManager.GetShareText(enShareType.setting), enShareType.setting);
    }

    public void OnNotificationToggleChanged(bool value)
    {
        HPrefs.SetValue<bool>("PUZZLEBOX_NOTIFICATION_SWITCH", value);
        // The value that was just stored is read back and passed on to the notification manager.
        MonoSingleton<LocalNotificationManager>.Instance.UpdateNotification(HPrefs.GetValue<bool>("PUZZLEBOX_NOTIFICATION_SWITCH", true));
    }

    public void OnNightModeToggleChanged(bool value)
    {
        MonoSingleton<SkinManager>.Instance.changeNightMode(value);
    }

	public void OnBtnLanguageClicked()
	{
		Singleton<ContextManager>.Instance.Push(new LanguageSettingContext());
	}

	void refreshLanguageText()
	{
        txtLanguageType.text = Localization.GetLocalDisplayName( MonoSingleton<LanguagesManager>.Instance.GetLanguageType (MonoSingleton<LanguagesManager>.Instance.LanguageType) );
	}

    public void OnBtnCopyClicked()
    {
        UniClipboard.SetText(deviceID.text);
    }

    void OnBtnReporter()
    {
        clickedCount++;
        // On the tenth change, CreateReporter runs and the count starts again.
        if (clickedCount >= 10)
        {
            CreateReporter();
            clickedCount = 0;
        }
    }
    public void CreateReporter()
    {
        var test = 0 ;
        // The first call creates the Reporter from Resources. Later calls switch its active state,
        // and doShow runs only when it ends up active.
        if (!reporterObj)
        {
            reporterObj = GameObject.Instantiate(Resources.Load("View/Reporter")) as GameObject;
            reporterObj.name = "Reporter";
            // test only records which branch ran: 1 when the Reporter was created, 2 when it was
            // toggled.
            test = 1;
        }
        else
        {
            reporterObj.SetActive(!reporterObj.activeSelf);
            test = 2;
        }

        if (reporterObj.activeSelf)
        {
            reporterObj.GetComponent<Reporter>().doShow();
        }
        LogUtil.LogError("report:" + test);
    }

    int[] testOrder = new int[] { 0, 0, 2, 2, 1, 1, 3, 3 };
    int orderIndex = 0;
    public void onOpenTest(int order)
    {
        // Each matching order moves one step forward; all eight open the test screen. On a
        // mismatch, an order equal to the first step counts as step one. For example, 0, 0, 2, 0
        // leaves orderIndex at 1.
        if (order == testOrder[orderIndex])
        {
            orderIndex++;
            if (orderIndex == testOrder.Length)
            {
                Singleton<ContextManager>.Instance.Push(new TestInfoContext());
                orderIndex = 0;
            }
        }
        else if (order == testOrder[0])
        {
            orderIndex = 1;
        }
        else {
            orderIndex = 0;
        }
    }

}
