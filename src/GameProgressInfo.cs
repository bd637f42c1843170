/*
 * Fills a progress card for gameType once, at Start. It shows the game icon and title, completed
 * sections over total sections, and completed levels over total levels with a fill bar. It adds
 * one cup item per section, with as many cups lit as there are completed sections.
 */
using Pelvavik;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameProgressInfo : MonoBehaviour {

    public GameType gameType;
    public Image gameIcon;
    public Image progressImage;
    public Text gameTitle;
    public Text sectionDes;
    public Text levelProgressDes;
    public GameObject sectionsCupContent;
    public Sprite[] gameIcons;
    public GameObject sectionCupItemPrefb;
    // Use this for initialization
    void Start() {

        init();
    }

    // Update is called once per frame
    void Update() {

    }

    private void init() {
        int totalSectionCount = GameConfig.GetSections(gameType).Count;
        List<int> sections = GetAllCompletedSectionIndexs(gameType);
        // The icon is matched by name among gameIcons; GetSprite gives null when none matches.
        gameIcon.sprite = GetSprite(LocalGlobalSetting.UIGameInfo.TryGet(gameType).IcoName);
        gameTitle.text = GameConfig.GetLocalDisplayName(gameType);
        sectionDes.text = sections.Count + " / " + totalSectionCount;
        int completedLevel = GameData.GetAllCompletedLevelsCount(gameType);
        int totalLevel = GameConfig.GetLevelsCount(gameType);
        levelProgressDes.text = GameData.GetAllCompletedLevelsCount(gameType) + "/" + GameConfig.GetLevelsCount(gameType);
        // Float division: 30 of 120 levels gives a fill of 0.25.
        progressImage.fillAmount = (completedLevel / (totalLevel * 1.0f));
        for (int i = 0; i < totalSectionCount; i++) {
            GameObject cupObj = Instantiate(sectionCupItemPrefb);
            cupObj.transform.SetParent(sectionsCupContent.transform);
            // SetParent keeps the world transform, so scale and local z are reset to sit flat in
            // the content.
            cupObj.transform.localScale = new Vector3(1, 1, 1);
            var tempPos = cupObj.transform.localPosition;
            cupObj.transform.localPosition = new Vector3(tempPos.x, tempPos.y, 0);
            SectionCupItem sectionItem = cupObj.GetComponent<SectionCupItem>();
            // The first sections.Count cups are lit whichever sections were done; 3 of 5 lights
            // cups 0 to 2.
            sectionItem.setCup(i < sections.Count);
        }
    }

    public Sprite GetSprite(string spriteName) {
        foreach (var item in gameIcons) {
            if (item.name == spriteName) {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// 获取已经完成的Section
    /// </summary>
    private static List<int> GetAllCompletedSectionIndexs(GameType gameType) {
        // A section counts as complete when its config exists and its completed level count equals
        // the configured count; the index added is its position in its own list, not its Id, and
        // init uses only how many there are.
        List<int> completedSectionIndexes = new List<int>();
        List<GameSectionsData> gameSectionsDatas = GameData.Instance.mGameLevelData.mLevelProgress.FindAll(s => s.eGameType == gameType);
        foreach (GameSectionsData gameSectionsData in gameSectionsDatas) {
            for (int j = 0; j < gameSectionsData.gameSections.Count; j++) {
                GameSectionData section = gameSectionsData.gameSections[j];
                ResponseSection config = GameConfig.GetSection(gameType, section.Id);
                if (config != null && section.GetCompletedLevelCount() == GameConfig.GetLevelsCount(gameType, section.Id)) {
                    completedSectionIndexes.Add(j);
                }
            }
        }
        return completedSectionIndexes;
    }
}
