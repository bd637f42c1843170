/*
 * Creates and sends share content. ShareLevelSettleMent builds a share card from a prefab, renders
 * it off-screen, crops the centred card to a PNG in persistent data and passes it to
 * ShareUtil.ShareNative. ShareImage instead shares a full-screen JPG capture, and
 * ShareResourceImage shares a PNG copied once from a bundled texture. Each path logs a share
 * analytics event naming its source. Every share link comes from composeShareUrl, which combines
 * the test or live host, a platform code and the share type's number. The card prefab is loaded on
 * first use and kept in shareLevelGameObject.
 */
using System.IO;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class ShareManager : BaseMonoSingleton<ShareManager>
{
    public enum shareFrom
    {
        Share = 1,
        AskFriend = 2,
        InviteFrends = 3,
    }

    private const string SHARE_IMG_PATH = "share.png";
    private static readonly string shareLevelPrefabPath = "View/FacebookShareView";

    private GameObject shareLevelGameObject;

    /// <summary>
    /// Stays false when Resources.Load finds nothing, so the load is retried on each later call.
    /// </summary>
    bool isInitialized { get { return shareLevelGameObject != null; } }

    void InitializeRes()
    {
        if (!isInitialized)
        {
            shareLevelGameObject = Resources.Load<GameObject>(shareLevelPrefabPath);
        }
    }

    /// <summary>
    /// The analytics event is logged even if the capture never runs; its state depends on levelUp.
    /// The prefab must contain the child paths below, or Find returns null and GetComponent throws.
    /// </summary>
    public static void ShareLevelSettleMent(bool levelUp)
    {
        MonoSingleton<ShareManager>.Instance.InitializeRes();

        GameObject go = GameObject.Instantiate<GameObject>(MonoSingleton<ShareManager>.Instance.shareLevelGameObject);
        if (go != null)
        {
            Transform root = go.transform;
            //camera
            Camera camera = root.Find("Camera").GetComponent<Camera>();
            //canvas
            RectTransform rectCanvas = root.Find("Canvas").GetComponent<RectTransform>();
            //share root
            RectTransform rect = root.Find("Canvas/Image").GetComponent<RectTransform>();
            //game tittle
            Text txtGameName = root.Find("Canvas/Image/txtGameName").GetComponent<Text>();
            //current level description
            Text txtDiff = root.Find("Canvas/Image/txtDiff").GetComponent<Text>();

            txtGameName.text = LevelManager.gameName;
            // The difficulty goes on the first line and the level on the second, counted from one:
            // currentLevel 0 shows "LV 1".
            txtDiff.text = $"{LevelManager.getCurrentSection().difficulty}\r\nLV {LevelManager.currentLevel + 1}";

            string path = Path.Combine(Application.persistentDataPath, "levelsettlement_share.png");

            // The method is static, so the coroutine runs on the singleton instance; the rects are
            // read now and passed in by value.
            MonoSingleton<ShareManager>.Instance.StartCoroutine(CaptureAndShare(go, camera, rectCanvas.rect, rect.rect, path, ShareManager.GetShareText(enShareType.levelpass)));
        }
        var paras = new Dictionary<string, object>();
        paras.Add("from", enShareType.levelpass.ToString());
        paras.Add("state", levelUp?"lvup_levelpass":"normal_levelpass");
        PbAnalytics.LogAppEvent(enFirebase.share, paras);
    }

    /// <summary>
    /// Waits one frame so the new instance is rendered once. It then renders the camera into a
    /// texture the size of the canvas and reads the centred card area: a 1080×1920 canvas with a
    /// 900×1200 card reads from (90, 360). The textures and the instance are destroyed after the
    /// PNG is written and shared.
    /// </summary>
    static IEnumerator CaptureAndShare(GameObject gameObject, Camera camera, Rect canvasRect, Rect captureRect, string path, string shareText)
    {
        yield return 1;

        var canvasWidth = (int)canvasRect.width;
        var canvasHeight = (int)canvasRect.height;
        RenderTexture renderTexture = new RenderTexture(canvasWidth, canvasHeight, 0);
        camera.targetTexture = renderTexture;
        camera.Render();

        // ReadPixels reads from the active RenderTexture, so this must be set before the read and
        // cleared afterwards.
        RenderTexture.active = renderTexture;

        var width = (int)captureRect.width;
        var height = (int)captureRect.height;
        Texture2D texture = new Texture2D(width, height);

        int capturex = (canvasWidth - width) / 2;
        int capturey = (canvasHeight - height) / 2;

        texture.ReadPixels(new Rect(capturex, capturey, width, height), 0, 0);
        texture.Apply();

        byte[] bytes = texture.EncodeToPNG();
        Destroy(texture);

        camera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(renderTexture);

        File.WriteAllBytes(path, bytes);

        ShareUtil.ShareNative(shareText,
                path,
                ShareManager.composeShareUrl(enShareType.levelpass),
                string.Empty);

        Destroy(gameObject);
    }

    /// <summary>
    /// askfriend uses the str_Only10people text and every other type uses str_Ihavesolveda; both
    /// are followed by a newline and the share link.
    /// </summary>
    public static string GetShareText(enShareType enShareType)
    {
        switch (enShareType)
        {
            case enShareType.askfriend:
                return string.Format("{0}{1}{2}", MultiUtils.GetString("str_Only10people"), Environment.NewLine, ShareManager.composeShareUrl(enShareType));
            case enShareType.levelpass:
            case enShareType.setting:
            default:
                return string.Format("{0}{1}{2}", MultiUtils.GetString("str_Ihavesolveda"), Environment.NewLine, ShareManager.composeShareUrl(enShareType));
        }
    }



    public static void ShareImage(string shareText, enShareType enShareType)
    {
        PbAnalytics.LogAppEvent(enFirebase.share, new Dictionary<string, object>() { { "from", enShareType.ToString() }  });

        MonoSingleton<ShareManager>.Instance.StartCoroutine(CaptureScreenshot(shareText));
    }

    public static void ShareResourceImage(string shareText, enShareType enShareType)
    {
		PbAnalytics.LogAppEvent(enFirebase.share, "from", enShareType.ToString());

        ShareUtil.ShareNative(shareText,
                            getShareFilePath(SHARE_IMG_PATH),
                            ShareManager.composeShareUrl(enShareType),
                            string.Empty);
    }

    /// <summary>
    /// Writes the "share" texture as a PNG only when the file is missing, so later calls reuse the
    /// first file even if the texture changes.
    /// </summary>
    private static string getShareFilePath(string originPath)
    {
        var tex = Resources.Load<Texture2D>("share");

        string filePath = Path.Combine(Application.persistentDataPath, ShareManager.SHARE_IMG_PATH);

        if (!File.Exists(filePath))
        {
            byte[] bytes = tex.EncodeToPNG();
            File.WriteAllBytes(filePath, bytes);
        }

        return filePath;
    }

    static IEnumerator CaptureScreenshot(string shareText)
    {
        // Waiting for the end of the frame lets ReadPixels read the fully drawn screen; the
        // texture is RGB24 without mipmaps, so alpha is dropped.
        yield return new WaitForEndOfFrame();

        Texture2D screenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        screenShot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        screenShot.Apply();

        byte[] bytes = screenShot.EncodeToJPG();
        Destroy(screenShot);

        string filename = Application.persistentDataPath + "/level_share.jpg";
        File.WriteAllBytes(filename, bytes);

        ShareUtil.ShareNative(shareText,
            filename,
            ShareManager.composeShareUrl(enShareType.askfriend),
            string.Empty);
    }

    /// <summary>
    /// The platform code is 2 on Android and 1 everywhere else, and f is the enum's integer value.
    /// </summary>
    public static string composeShareUrl(enShareType from)
    {
        string shareHost = ClientVersion.IsTestClient
                           ? "http://test.puzzle-service.example/api/puzzlebox/link"
                           : "http://www.puzzle-service.example/api/puzzlebox/link";
        int platform = 1;
        if (Application.platform == RuntimePlatform.Android)
        {
            platform = 2;
        }

        return shareHost + "?p="
                          + platform
                          + "&f=" + (int)from;
    }


}
