using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public static class UIExtension
{
    private const float SliderFillTime = 0.5f;

    /// <summary>
    /// Fills the exp slider from beforeExp to afterExp (exp within startLevel), on the host's
    /// coroutine. Each level reached empties the bar, sets its max to the next level's exp and calls
    /// onLevelUp(level, level-up coins); at the end onDone(whether any level was reached). No level
    /// is reached at the level cap.
    /// </summary>
    public static void DoSliderLevelAndExp(MonoBehaviour host, Slider slider, Text levelText, float beforeExp, float afterExp, int startLevel, Action<int, int> onLevelUp, Action<bool> onDone)
    {
        host.StartCoroutine(sliderLevelAndExp(slider, levelText, beforeExp, afterExp, startLevel, onLevelUp, onDone));
    }

    private static IEnumerator sliderLevelAndExp(Slider slider, Text levelText, float fromExp, float toExp, int level, Action<int, int> onLevelUp, Action<bool> onDone)
    {
        ServerData serverData = MonoSingleton<ServerConfig>.GetInstance().ServerData;
        int maxLevel = GameData.GetPlayerData().GetMaxLevel();
        bool leveledUp = false;
        while (true)
        {
            int needExp = serverData.userLevel.GetLevelExp(level + 1);
            bool levelUp = level + 1 < maxLevel && needExp > 0 && toExp >= needExp;
            float endExp = levelUp ? needExp : toExp;
            slider.maxValue = needExp;
            for (float t = 0f; t < SliderFillTime; t += Time.deltaTime)
            {
                slider.value = Mathf.Lerp(fromExp, endExp, t / SliderFillTime);
                yield return null;
            }
            slider.value = endExp;
            if (!levelUp)
            {
                break;
            }
            level++;
            toExp -= needExp;
            fromExp = 0f;
            leveledUp = true;
            levelText.text = level.ToString();
            onLevelUp(level, serverData.userLevel.GetLevelUpCoin(level));
        }
        onDone(leveledUp);
    }

    /// <summary>
    /// Counts the text's number from one value to the other.
    /// </summary>
    public static Tween DoIntValueTween(this Text text, int from, int to, float duration = 0.5f)
    {
        text.text = from.ToString();
        return DOTween.To(x => text.text = ((int)x).ToString(), from, to, duration);
    }

    /// <summary>
    /// Y of the item at index in a top-down list: start, then one item height plus spacing per
    /// item above it (downwards values are negative).
    /// </summary>
    public static float GetItemPosition<T>(List<T> list, int index, float start, float itemHeight, float spacing)
    {
        return start + index * (itemHeight + spacing);
    }

    public static void SetAnchoredPosition3D_Y(Transform transform, float y)
    {
        RectTransform rect = (RectTransform)transform;
        Vector3 position = rect.anchoredPosition3D;
        position.y = y;
        rect.anchoredPosition3D = position;
    }

    public static void SetHeight(Transform transform, float height)
    {
        RectTransform rect = (RectTransform)transform;
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, height);
    }
}
