/*
 * Plays coin-reward animations on a prefab instantiated from Resources, which is destroyed when
 * its animation ends. The static entry points pick one of three coin panels by reward amount and
 * call showAnim. showAnim jumps each coin child out from the start point. Once all jumps end,
 * flyAnim sends the coins in turn to endPoint and reports each arrival through the coin callback.
 * A looping collect sound plays from the first arrival until a fade after the last. showAnim
 * stores endPoint for flyAnim, and audioSource is shared by flyAnim, stopLoopAudio and OnDestroy.
 * The one-sprite methods bounce a single Image instead.
 */
using DG.Tweening;
using Pelvavik;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FlyPanelController : MonoBehaviour {
    /// <summary>
    /// Which coin reached endPoint: the level panel's first child, its last child, or one between
    /// them.
    /// </summary>
    public enum CoinType {
        First,
        Normal,
        Last
    }

    public enum FlyLevel {
        Level_1,
        Level_2,
        Level_3
    }

    public delegate void FlyPanelCallback();
    /// <summary>
    /// Called once per arriving coin; animTime is the spread between the first and last coin's
    /// start, equal in every call.
    /// </summary>
    public delegate void FlyPanelCoinCallback(CoinType coinType, float animTime);

    public static float JUMP_DURATION = 0.5f;
    public static float STAY_DURATION = 2f;
    public static float FADEOUT_DURATION = 0.5f;
    public static float FLY_DELAY = 0.02f;
    public static float FLY_DURATION = 0.6f;

    public GameObject panelLevel1;
    public GameObject panelLevel2;
    public GameObject panelLevel3;
    public GameObject goldEndPos;
    public GameObject goldTabPanel;
    public Text goldText;
    public Image oneSprite;

    [SerializeField]
    private GoldInfoUI goldInfoUI;

    private AudioSource audioSource;

    private static int count;

    /// <summary>
    /// Saved by showAnim because flyAnim only runs later, from the jump sequence's completion.
    /// </summary>
    private Vector3 endPoint;

    private void Start() {
    }

    private void Update() {
    }

    private void OnDestroy() {
        // Stops the looping sound if the panel is destroyed before its fade-out runs.
        stopLoopAudio();
    }

    private void stopLoopAudio() {
        if(audioSource != null)
            AudioManager.Stop(audioSource);
    }

    /// <summary>
    /// 飞金币动画
    /// </summary>
    public void showAnim(Vector3 startPoint , Vector3 secondPoint , Vector3 endPoint , FlyLevel level , FlyPanelCoinCallback coinCallback = null) {
        this.endPoint = endPoint;
        Sequence mySequence = DOTween.Sequence();
        int index = 0;
        // Coin k starts its jump at k * 0.02 s.
        float interval = 0.02f;

        GameObject panel = getLevelPanel(level);
        panel.transform.position = startPoint;

        LogUtil.Log("world position" + startPoint);
        List<Vector3> posList = new List<Vector3>();

        // Layout positions, read before each child is moved, shift by this offset: startPoint
        // (0,0,0), secondPoint (2,1,0) and a child at (0.3,0,0) land that child at (2.3,1,0).
        Vector3 offset = secondPoint - startPoint;
        foreach (RectTransform child in panel.GetComponent<RectTransform>()) {
            Vector3 childEndPos = child.position;
            child.gameObject.SetActive(true);
            child.position = new Vector3(startPoint.x, startPoint.y, 0);
            // One unit high, two bounces, JUMP_DURATION long; with 10 coins the last starts at
            // 0.18 s and lands at 0.68 s.
            mySequence.Insert(index * interval, child.DOJump(childEndPos + offset, 1, 2, JUMP_DURATION));
            index++;
        }

        // The extra 0.1 s runs after the last landing; OnStart plays the drop sound as the
        // sequence starts and OnComplete hands over to flyAnim.
        mySequence.AppendInterval(0.1f)
        .OnStart(() => {
            AudioManager.PlayOneShot(eAudioId.coin_drop);
        })
        .OnComplete(() => {
            flyAnim(level, coinCallback);
        });
    }

    public void showAnimWithGold(Vector3 startPoint , int oriGold , int number , FlyPanelCoinCallback coinCallback = null) {
        goldTabPanel.SetActive(true);
        goldText.text = string.Empty + oriGold;
        // secondPoint equals startPoint, so there is no offset; the coins fly to goldEndPos and
        // their count follows the reward size.
        showAnim(startPoint, startPoint, goldEndPos.transform.position, getFlyLevelByNumber(number), (coinType, animTime) => {
            // The counter tween starts once, when the first coin arrives, and runs from oriGold to
            // oriGold + number.
            if (coinType == CoinType.First) {
                goldText.DoIntValueTween(oriGold, oriGold + number);
                goldInfoUI.showCoinReachAnim(animTime);
            }
            if (coinCallback != null) {
                coinCallback(coinType, animTime);
            }
        });
    }

    /// <summary>
    /// Bounces oneSprite twice in place at point, waits 0.2 s, then calls lastFlyReach and destroys
    /// the panel; firstFlyReach fires when the sequence starts, after the sprite is set.
    /// </summary>
    public void showOneSprite(Sprite sprite , Vector3 point , FlyPanelCallback firstFlyReach = null , FlyPanelCallback lastFlyReach = null) {
        Sequence mySequence = DOTween.Sequence();
        oneSprite.transform.position = point;
        mySequence.Append(oneSprite.transform.DOJump(point, 1, 2, JUMP_DURATION))
        .AppendInterval(0.2f)
        .OnStart(() => {
            oneSprite.enabled = true;
            oneSprite.sprite = sprite;
            oneSprite.SetNativeSize();
            if (firstFlyReach != null) {
                firstFlyReach();
            }
        })
        .OnComplete(() => {
            if (lastFlyReach != null) {
                lastFlyReach();
            }
            Destroy(this.gameObject);
        });
    }

    /// <summary>
    /// 精灵弹跳动画以及淡出
    /// </summary>
    public void showOneSpriteJumpAndFadeOut(Sprite sprite , Vector3 point , Vector3 endPoint , FlyPanelCallback onStart = null , FlyPanelCallback onFinish = null) {
        Sequence mySequence = DOTween.Sequence();
        oneSprite.transform.position = point;
        mySequence.Append(oneSprite.transform.DOJump(point, 1, 1, JUMP_DURATION))
        .AppendInterval(STAY_DURATION)
        .Append(oneSprite.DOFade(0 , FADEOUT_DURATION))
        .Insert(JUMP_DURATION + STAY_DURATION, oneSprite.transform.DOMoveY(endPoint.y , FADEOUT_DURATION))
        .OnStart(() => {
            oneSprite.enabled = true;
            oneSprite.sprite = sprite;
            oneSprite.SetNativeSize();
            if (onStart != null) {
                onStart();
            }
        })
        .OnComplete(() => {
            if (onFinish != null) {
                onFinish();
            }
            Destroy(this.gameObject);
        });
    }

    /// <summary>
    /// Flies every coin of the level panel to the stored endPoint, starting one FLY_DELAY apart,
    /// then fades the loop sound out and destroys the panel.
    /// </summary>
    private void flyAnim(FlyLevel level, FlyPanelCoinCallback coinCallback = null) {
        Vector3 tempEndPoint = new Vector3(endPoint.x, endPoint.y, 0);
        Sequence mySequence = DOTween.Sequence();
        int index = 0;

        GameObject panel = getLevelPanel(level);
        int count = panel.transform.childCount;

        // For example, 10 coins give (10 - 1) * 0.02 = 0.18 s; a single coin gives 0.
        float animTime = (count - 1) * FLY_DELAY;

        foreach (Transform child in panel.transform) {
            Tweener tweener = null;
            // With a single coin, index 0 is also count - 1 and this first branch wins, so only
            // First is reported.
            if (index == 0) {
                tweener = child.DOMove(tempEndPoint, FLY_DURATION).OnComplete(() => {
                    // Exceptions from the caller's callback or the audio call are logged here
                    // rather than thrown out of the tween callback.
                    try {
                        child.gameObject.SetActive(false);

                        if (coinCallback != null) {
                            coinCallback(CoinType.First, animTime);
                        }

                        // Started after the callback, so the collect loop begins with the first
                        // arrival.
                        audioSource = AudioManager.PlayLoop(eAudioId.coin_collect);
                    } catch (System.Exception e) {
                        LogUtil.LogError("FlyPanelAnim: " + (e == null ? "error" : string.Empty + e));
                    }
                });
            } else if (index == count - 1) {
                tweener = child.DOMove(tempEndPoint, FLY_DURATION).OnComplete(() => {
                    try {
                        child.gameObject.SetActive(false);
                        if (coinCallback != null) {
                            coinCallback(CoinType.Last, animTime);
                        }
                    } catch (System.Exception e) {
                        LogUtil.LogError("FlyPanelAnim: " + (e == null ? "error" : string.Empty + e));
                    }
                });
            } else {
                tweener = child.DOMove(tempEndPoint, FLY_DURATION).OnComplete(() => {
                    try {
                        child.gameObject.SetActive(false);
                        if (coinCallback != null) {
                            coinCallback(CoinType.Normal, animTime);
                        }
                    } catch (System.Exception e) {
                        LogUtil.LogError("FlyPanelAnim: " + (e == null ? "error" : string.Empty + e));
                    }
                });
            }

            // Each flight lasts FLY_DURATION with OutFlash easing; with 10 coins the last lands at
            // 0.18 + 0.6 = 0.78 s.
            mySequence.Insert(index * FLY_DELAY, tweener.SetEase(Ease.OutFlash));
            index++;
        }


        // Appended after the last flight: volume falls from 1 to 0 over 0.2 s, the loop stops,
        // then the panel is destroyed, about 0.98 s in for 10 coins.
        mySequence
        .Append(DOTween.To(x => audioSource.volume = x, 1, 0, 0.2f).OnComplete(() => {
            try {
                stopLoopAudio();
            } catch (System.Exception e) {
                LogUtil.LogError("FlyPanelAnim: " + (e == null ? "error" : string.Empty + e));
            }
        }))
        .OnComplete(() => {
            Destroy(this.gameObject);
        });
    }

    public static void showFlyAnim(Vector3 startPoint, Vector3 secondPoint, Vector3 endPoint, int number, FlyPanelCoinCallback coinCallback = null) {
        GameObject prefab = (GameObject)Resources.Load("Prefabs/FlyPanel");
        GameObject obj = Instantiate(prefab);
        obj.GetComponent<Canvas>().worldCamera = Singleton<UIManager>.Instance.GetUICamera();//设置摄像机，让它未来能拥有在世界坐标中的正确比例大小
        obj.transform.position = Vector3.zero;
        obj.GetComponent<FlyPanelController>().showAnim(
            startPoint,
            secondPoint,
            endPoint,
            getFlyLevelByNumber(number),
            coinCallback
        );
    }

    /// <summary>
    /// Uses the FlyLevelsPanel prefab under the given parent and sets no Canvas camera.
    /// </summary>
    public static void showFlyAnimInTargetPanel(Transform parentPanel, Vector3 startPoint, Vector3 secondPoint, Vector3 endPoint, int number, FlyPanelCoinCallback coinCallback = null) {
        GameObject prefab = (GameObject)Resources.Load("Prefabs/FlyLevelsPanel");
        GameObject obj = Instantiate(prefab);
        // The parent setter keeps world placement, so position and scale are reset afterwards.
        obj.transform.parent = parentPanel;
        obj.transform.position = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        obj.GetComponent<FlyPanelController>().showAnim(
            startPoint,
            secondPoint,
            endPoint,
            getFlyLevelByNumber(number),
            coinCallback
        );
    }

    /// <summary>
    /// 单个精灵弹跳动画以及淡出
    /// </summary>
    public static void showOneSpriteJumpAndFadeOutAnim(Sprite sprite , Vector3 point , Vector3 endPoint , FlyPanelCallback onStart = null , FlyPanelCallback onFinish = null) {
        GameObject prefab = (GameObject)Resources.Load("Prefabs/FlyPanel");
        GameObject obj = Instantiate(prefab);
        obj.GetComponent<Canvas>().worldCamera = Singleton<UIManager>.Instance.GetUICamera();//设置摄像机，让它未来能拥有在世界坐标中的正确比例大小
        obj.transform.position = Vector3.zero;
        obj.GetComponent<FlyPanelController>().showOneSpriteJumpAndFadeOut(sprite, point, endPoint, onStart, onFinish);
    }

    public static void showFlyAnimWithGold(Vector3 startPoint, int oriGold, int number, FlyPanelCoinCallback coinCallback = null) {
        GameObject prefab = (GameObject)Resources.Load("Prefabs/FlyPanel");
        GameObject obj = Instantiate(prefab);
        obj.GetComponent<Canvas>().worldCamera = Singleton<UIManager>.Instance.GetUICamera();//设置摄像机，让它未来能拥有在世界坐标中的正确比例大小
        obj.transform.position = Vector3.zero;
        obj.GetComponent<FlyPanelController>().showAnimWithGold(startPoint, oriGold, number, coinCallback);
    }

    /// <summary>
    /// Any level other than Level_1 or Level_2 gives panelLevel3.
    /// </summary>
    public GameObject getLevelPanel(FlyLevel level) {
        GameObject obj = null;
        if (level == FlyLevel.Level_1) {
            obj = panelLevel1;
        } else if (level == FlyLevel.Level_2) {
            obj = panelLevel2;
        } else {
            obj = panelLevel3;
        }
        return obj;
    }

    private int getFlyObjectCount(FlyLevel level) {
        var panel = getLevelPanel(level);
        int count = 0;
        foreach (Transform child in panel.transform) {
            count++;
        }
        return count;
    }

    private int get(FlyLevel level) {
        GameObject panel = getLevelPanel(level);
        int count = 0;
        foreach (Transform child in panel.transform) {
            count++;
        }
        return count;
    }

    /// <summary>
    /// Amounts up to 100, zero and negatives included, give Level_1; 101 to 1000 give Level_2; 1001
    /// and above give Level_3.
    /// </summary>
    public static FlyLevel getFlyLevelByNumber(int number) {
        if (number <= 100) {
            return FlyLevel.Level_1;
        } else if (number > 100 && number <= 1000) {
            return FlyLevel.Level_2;
        } else {
            return FlyLevel.Level_3;
        }
    }
}
