/*
 * Builds a scrollable list of the current game's sections, with one prefab instance for each
 * section, and shows its name, progress, badge, lock state, last-played marker and difficulty
 * color. initUI clears the old items, builds new ones in order and positions them by index.
 * PlayItemAnimation then reveals the items one by one, and when it finishes, PlayFire can
 * celebrate a newly completed section. A toggle pair switches between the normal and extended
 * lists, and each switch rebuilds the list. Clicking an item either opens an unlock screen, or
 * plays the exit animation and then starts the section or opens level selection.
 */
using Pelvavik;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SectionSelectView : AnimateView
{
    public VerticalLayoutGroup group;
    public GameObject sectionPrefab;
    public Text title;

    [SerializeField]
    ScrollRect scrollRect;

    [SerializeField]
    ParticleSystem p1;

    [SerializeField]
    ParticleSystem p2;

    SectionSelectContext mContext;
    public Sprite lockImage;
    public Sprite unlockImage;

    /// <summary>
    /// Section items in list order. Each one is named after its section Id, so refreshUI and
    /// PlayFire can find it by name. While the list is not empty, OnEnter returns early.
    /// </summary>
    List<GameObject> caches = new List<GameObject>();

    /// <summary>
    /// 列表的第一项距离头部的位置
    /// </summary>
    [SerializeField]
    float startPosition = 75;

    /// <summary>
    /// 单个item的高度
    /// </summary>
    [SerializeField]
    float itemHeight = 240;

    /// <summary>
    /// 单个item的 itembottom 的偏移量
    /// </summary>
    [SerializeField]
    float spacingBottom = 68;

    /// <summary>
    /// 列表item动画播放的间隔时间
    /// </summary>
    [SerializeField]
    float itemAnimationIntervalTime = 0.01f;

    [SerializeField]
    ToggleGroup toggleGroup;

    [SerializeField]
    Toggle toggleNormal;

    [SerializeField]
    Toggle toggleExtend;

    Toggle currentSelectToggle;

    [SerializeField]
    RectTransform trans;

    [SerializeField]
    Image imgFlagNew;

    /// <summary>
    /// Read from the temporary game unlock data in initUI. While it is true, every item after the
    /// first is masked. OnUnLockSection sets it back to false.
    /// </summary>
    bool IsTempGameUnlock;

    public override void OnEnter(Pelvavik.BaseContext context)
    {
        // A second OnEnter without an exit in between does not rebuild the items or register the
        // listener again.
        if (caches.Count > 0) return;
        mContext = context as SectionSelectContext;
        SetActive(true);

		// initUI reads the active toggle to choose between the normal and extended lists, so the
		// standard toggle is selected first.
		toggleNormal.isOn = true;//ToggleStandard

        initUI();

        // Removed again in OnExit. While it is registered, an unlock event refreshes the lock
        // visuals on the existing items without rebuilding them.
        Pelvavik.Singleton<HUIEventManager>.Instance.AddUIEventListener(enUIEventID.Data_UnLockSection, OnUnLockSection);

        base.OnEnter(context);
        MonoSingleton<DialogLogic>.Instance.DisplayDialog();
    }

    public override void OnExit(Pelvavik.BaseContext context)
    {
        Pelvavik.Singleton<HUIEventManager>.Instance.RemoveUIEventListener(enUIEventID.Data_UnLockSection, OnUnLockSection);

        Clear();
        PlayFlyOutAudioDelay(0.1f);
        SetActive(false);
        // Calling OnExitAnimateEnd directly completes the exit without waiting for any animation.
        OnExitAnimateEnd(context);
    }

    protected override void OnExitAnimateEnd(BaseContext context)
    {
        Clear();
        SetActive(false);
    }

    public void onToggleValueChanged(bool v)
    {
        // A toggle turning on rebuilds the list only when the active toggle differs from the last
        // one handled. A toggle turning off hides any fireworks.
        if (v)
        {
            Toggle toggle = getActiveToggle();
            if (currentSelectToggle == toggle) return;
            currentSelectToggle = toggle;
            initUI();
        }
        else
        {
            p1.gameObject.SetActive(false);
            p2.gameObject.SetActive(false);
        }
    }

    Toggle getActiveToggle()
    {
        IEnumerable<Toggle> toggles = toggleGroup.ActiveToggles();
        foreach (var item in toggles)
        {
            if (item.isOn)
            {
                return item;
            }
        }
        // Falls back to the standard toggle when the group reports no toggle that is on.
        return toggleNormal;
    }

    void initUI()
    {
        title.text = Pelvavik.GameConfig.GetLocalDisplayName(LevelManager.gameType);
        p1.gameObject.SetActive(false);
        p2.gameObject.SetActive(false);
        // Stops any item animation or firework sequence from the previous build before its items
        // are destroyed.
        StopAllCoroutines();
        bool hasExtSections = Pelvavik.GameConfig.HasExtendSections(LevelManager.gameType);
        toggleGroup.gameObject.SetActive(hasExtSections);

        Clear();
        // The list type is chosen by the toggle object's name. Any toggle not named
        // "ToggleStandard" selects the extended sections.
        bool isExtend = getActiveToggle().name != "ToggleStandard";
        if (hasExtSections && isExtend)
        {
            // Viewing the extended list stores the flag, and getExtSectionFlag then stops showing
            // the "new" marker for this game.
            setExtSectionFlag(true);
        }
        InitNewFlag();

        // Moves the list's top edge down 260 units when the toggle bar is visible, and 140
        // otherwise.
        trans.offsetMax = hasExtSections ? new Vector2(0, -260) : new Vector2(0, -140);

        List<ResponseSection> sections = isExtend ? GameConfig.GetExtendSections(LevelManager.gameType) : GameConfig.GetNormalSections(LevelManager.gameType);

        IsTempGameUnlock = GameData.GetTempGameUnlockData().IsUnlock(LevelManager.gameType.ToString());

        for (int i = 0; i < sections.Count; i++)
        {
            var item = sections[i];
            // sameDifficultyIndex is the item's place among sections of the same difficulty. For
            // example, difficulties easy, easy, hard give the color keys "EASY 0", "EASY 1" and
            // "HARD 0" at the color step below.
            var sameDifficultySection = sections.FindAll(s => s.difficulty == item.difficulty);
            var sameDifficultyIndex = sameDifficultySection.IndexOf(item);
            var go = GameObject.Instantiate(sectionPrefab);
            // Items start inactive. PlayItemAnimation activates them one at a time.
            go.SetActive(false);
            caches.Add(go);
            go.name = item.Id.ToString();
            go.transform.SetParent(group.transform);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            go.transform.Find("name").GetComponent<Text>().text = item.Name;
            var progress = LevelManager.getProgress(item.Id);
            go.transform.Find("progress").GetComponent<Text>().text = progress + "/" + item.Count;

            //如果当前关卡已完成并且不是新完成的关卡才播放真正的动画
            bool imgBadgeShow = false;
            // A completed section shows its badge at once, except for the newly completed one;
            // PlayFire animates that badge later.
            if (mContext.newAchSectionId == -1)
            {
                imgBadgeShow = progress == item.Count;
            }
            else
            {
                imgBadgeShow = progress == item.Count && mContext.newAchSectionId != item.Id;
            }
            go.transform.Find("imgBadge/Image").gameObject.SetActive(imgBadgeShow);

            bool lockIsShow = false;
            // Under the temporary game unlock, every section except the first is masked and shows
            // its unlock cost. The lock icon appears only on sections that need unlocking.
            if (i != 0 && IsTempGameUnlock)
            {
                go.transform.Find("mask").gameObject.SetActive(true);
                if (item.NeedUnlock)
                    go.transform.Find("lock").gameObject.SetActive(true);
                lockIsShow = true;
            }
            else if (item.NeedUnlock && MonoSingleton<GameLockData>.Instance.IsLock(LevelManager.gameType, item.Id, true))
            {
                var lockGo = go.transform.Find("lock").gameObject;
                lockGo.SetActive(true);
                // A locked section that was unlocked temporarily shows the unlock sprite with no
                // mask. Otherwise it keeps its current lock sprite and is masked.
                if (GameData.GetTempSectionUnlockData().IsUnlock(item.Id + string.Empty))
                {
                    lockGo.GetComponent<Image>().sprite = unlockImage;
                }
                else
                {
                    go.transform.Find("mask").gameObject.SetActive(true);
                }
                lockIsShow = true;
            }
            else
            {
                go.transform.Find("mask").gameObject.SetActive(false);
                lockIsShow = false;
            }

            Transform unlock = go.transform.Find("unlock");
            // The cost text is filled, and the unlock panel shown, only when one of the branches
            // above showed a lock.
            if (lockIsShow)
            {
                Text txt = unlock.Find("Text").GetComponent<Text>();
                txt.text = item.UnlockCoins.ToString();
            }

            unlock.gameObject.SetActive(lockIsShow);

            bool lastPlay = GameData.GetLastPlaySection(LevelManager.gameType) == item.Id;
            go.transform.Find("Image_lastPlay").gameObject.SetActive(lastPlay);

            // A for loop variable is shared by all its iterations, so without this copy every
            // button's lambda would see the final value of i.
            int localIndex = i;
            go.GetComponent<Button>().onClick.AddListener(() =>
            {
                onItemClick(localIndex, item);
            });
            go.GetComponent<Image>().color = LocalGlobalSetting.sectionItemColor.TryGet(item.difficulty.ToUpper() + " " + sameDifficultyIndex);

            //根据在列表中的位置 设置Y坐标
            var posY = UIExtension.GetItemPosition(sections, i, -startPosition, -itemHeight, -spacingBottom);
            UIExtension.SetAnchoredPosition3D_Y(go.transform, posY);
        }

        //设置content的高度
        var groupHeight = startPosition + itemHeight * sections.Count + (sections.Count - 1) * spacingBottom;
        UIExtension.SetHeight(group.transform, groupHeight);
        // Fireworks start only after the item entry animation and its wait have finished.
        StartCoroutine(PlayItemAnimation(false, () =>
        {
            StartCoroutine(PlayFire());
        }));
    }

    void refreshUI()
    {
        IEnumerable<Toggle> toggles = toggleGroup.ActiveToggles();
        // Unlike getActiveToggle, this takes the first active toggle without checking isOn, and
        // uses the normal list when there is none.
        var isExtend = toggles.Select((toggle) => toggle.name != "ToggleStandard").FirstOrDefault();

        List<ResponseSection> sections = isExtend ? GameConfig.GetExtendSections(LevelManager.gameType) : GameConfig.GetNormalSections(LevelManager.gameType);

        sections.ForEach(item =>
        {
            // Items are found by their Id name, so this relies on initUI having built the same
            // list.
            var go = caches.Find(c => c.name == item.Id.ToString());
            var unlock = go.transform.Find("unlock");

            // This branch also applies to the first item, and unmasks every item with its lock
            // hidden and its unlock panel shown.
            if (IsTempGameUnlock)
            {
                go.transform.Find("mask").gameObject.SetActive(false);
                go.transform.Find("lock").gameObject.SetActive(false);
                unlock.gameObject.SetActive(true);
            }
            else if (item.NeedUnlock && MonoSingleton<GameLockData>.Instance.IsLock(LevelManager.gameType, item.Id))
            {
                var lockGo = go.transform.Find("lock").gameObject;
                lockGo.SetActive(true);
                if (GameData.GetTempSectionUnlockData().IsUnlock(item.Id + string.Empty)) //如果已经解锁了 则显示解锁的图片
                {
                    lockGo.GetComponent<Image>().sprite = unlockImage;
                    go.transform.Find("mask").gameObject.SetActive(false);
                    unlock.gameObject.SetActive(true);
                }
                else  //如果未解锁 显示上锁的图片
                {
                    // Both lock sprites are set explicitly here, so a section that loses its
                    // temporary unlock goes back to lockImage.
                    lockGo.GetComponent<Image>().sprite = lockImage;
                    go.transform.Find("mask").gameObject.SetActive(true);
                    unlock.gameObject.SetActive(true);
                }
            }
            else
            {
                //如果已经解锁 则显示正常的图片
                go.transform.Find("mask").gameObject.SetActive(false);
                go.transform.Find("lock").gameObject.SetActive(false);
                unlock.gameObject.SetActive(false);
            }

        });
    }

    IEnumerator PlayFire()
    {
        // Plays the two firework systems 0.3 s apart, waits another 0.3 s, and then plays the
        // "AchStar" badge state on the completed section's item.
        if (mContext.newAchSectionId != -1)
        {
            p1.gameObject.SetActive(true);
            p1.Play();
            AudioManager.PlayOneShot(eAudioId.firework);
            yield return new WaitForSeconds(0.3f);

            p2.gameObject.SetActive(true);
            p2.Play();
            AudioManager.PlayOneShot(eAudioId.firework);
            yield return new WaitForSeconds(0.3f);

            var go = caches.Find(s => s.name == mContext.newAchSectionId.ToString());
            // go is null when that section is not in the current list, and then the badge
            // animation is skipped.
            if (go)
                go.transform.Find("imgBadge").GetComponent<Animator>().Play("AchStar", -1, 0);

            // Reset so that a later rebuild neither replays the fireworks nor hides this section's
            // badge.
            mContext.newAchSectionId = -1;
        }

    }

    void onItemClick(int index, ResponseSection section)
    {
        int sectionId = section.Id;

        var isUnlockGame = GameData.GetTempGameUnlockData().IsUnlock(LevelManager.gameType.ToString());
        // Under the temporary game unlock, any section except the first opens the game unlock
        // screen instead of starting.
        if (isUnlockGame && index != 0)
        {
            Singleton<ContextManager>.Instance.Push(new UnLockGameContext(true));
            return;
        }

        bool sectionHasLock = section.NeedUnlock && MonoSingleton<GameLockData>.Instance.IsLock(LevelManager.gameType, sectionId);
        // A locked section without a temporary unlock opens the section unlock screen for its Id.
        if (sectionHasLock && !GameData.GetTempSectionUnlockData().IsUnlock(sectionId + string.Empty))
        {
            Singleton<ContextManager>.Instance.Push(new UnLockSectionContext(sectionId));
            return;
        }

        // With the listeners removed, further clicks cannot start a second exit while the
        // animation plays.
        caches.ForEach((g) => { g.GetComponent<Button>().onClick.RemoveAllListeners(); });

        // Set before the animation because the callback reads it.
        LevelManager.currentSection = sectionId;
        StartCoroutine(PlayItemAnimation(true, () =>
        {
            Singleton<ContextManager>.Instance.Pop(UIType.SectionSelectView, true);
            var progress = LevelManager.getProgress(LevelManager.currentSection);
            // At 12/12 progress, level selection opens. At 5/12, the game starts at progress 5.
            if (progress >= section.Count)
            {
                Singleton<ContextManager>.Instance.Push(new LevelSelectContext());
            }
            else
            {
                LevelManager.playGame(LevelManager.gameType, LevelManager.currentSection, progress);
            }

        }));
    }

    public void OnBackClicked()
    {
        PlayAnimation("OnExit", -1, 0);
        StartCoroutine(PlayItemAnimation(true));
        // The context switch to Home waits for the length of the view's "OnExit" state, while the
        // items play their own exit animation at the same time.
        Timer.Register(GetAnimationStateLenght("OnExit"), () =>
        {
            Singleton<ContextManager>.Instance.Pop(UIType.SectionSelectView, true);
            Singleton<ContextManager>.Instance.Push(new HomeContext());
        }, null, false);
    }

    IEnumerator PlayItemAnimation(bool isExit = false, System.Action callback = null)
    {
        var animationName = isExit ? "OnExit" : "OnEnter";
        float lastWaitTime = 0;
        float totalTime = 0;

        //如果有记录并且当前是进入页面
        if (!isExit && mContext.newAchSectionId != -1)
        {
            var sections = LevelManager.getSectionList();
            //设置 scrollview 的垂直比例，让解锁的关卡显示在屏幕中间
            var newSectionIndex = sections.FindIndex(s => s.Id == mContext.newAchSectionId);
            // Scrolls so the new section is in view. For index 2 of 10 the position is 1 - 2/10 =
            // 0.8, and the last section goes to 0, the bottom.
            scrollRect.verticalNormalizedPosition = (newSectionIndex + 1) == sections.Count ? 0 : 1 - (float)newSectionIndex / sections.Count;
        }

        //循环每个贴图播放动画
        for (int i = 0; i < caches.Count; i++)
        {
            var item = caches[i];
            // Item i waits i * interval after the previous one, so the waits add up. With 0.01 s
            // and four items, the last item appears after 0 + 0.01 + 0.02 + 0.03 = 0.06 s, which
            // is also totalTime.
            lastWaitTime = i * itemAnimationIntervalTime;
            totalTime += lastWaitTime;
            yield return new WaitForSeconds(lastWaitTime);
            item.SetActive(true);
            item.GetComponent<Animator>().Play(animationName, -1, 0);
        }

        //如果有回调
        if (callback != null)
        {
            // The callback waits for the rest of the state length after the staggering. This wait
            // uses unscaled real time.
            yield return new WaitForSecondsRealtime(GetAnimationStateLenght(animationName) - totalTime);
            callback();
        }

        yield return 0;
    }

    void Clear()
    {
        // Destroy runs at the end of the frame, but the list is emptied at once so a rebuild can
        // start right away.
        foreach (var item in caches)
        {
            GameObject.Destroy(item);
        }

        caches.Clear();
    }

    void OnUnLockSection(HUIEvent hUIEvent)
    {
        // A section unlock event ends the temporary game unlock and updates the existing items in
        // place.
        IsTempGameUnlock = false;
        refreshUI();
    }

    string extSectionFlagKey()
    {
        // The key includes the game type, so each game keeps its own flag.
        return "ExtSectionFlag-" + LevelManager.gameType.ToString();
    }

    void setExtSectionFlag(bool value)
    {
        HPrefs.SetValue(extSectionFlagKey(), value);
    }

    bool getExtSectionFlag()
    {
        // The "new" marker shows only while the game has extended sections and its stored flag is
        // not true.
        return Pelvavik.GameConfig.HasExtendSections(LevelManager.gameType) && !HPrefs.GetValue<bool>(extSectionFlagKey());
    }

    void InitNewFlag()
    {
        imgFlagNew.gameObject.SetActive(getExtSectionFlag());
    }
}
