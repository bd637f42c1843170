using System;
using System.Collections;
using Pelvavik;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene changes of the game. A load may show the loading view (SceneLoadingView) until the new
/// scene is active; the context stack and the views outlive the change.
/// </summary>
public class PelvavikSceneManager : BaseMonoSingleton<PelvavikSceneManager>
{
    /// <summary>
    /// True while a game-play scene is active, i.e. any scene but home, launcher and loading.
    /// </summary>
    public static bool IsGame()
    {
        string sceneName = SceneManager.GetActiveScene().name;
        return sceneName != LocalGlobalSetting.SCENE_HOME
            && sceneName != LocalGlobalSetting.SCENE_LAUNCHER
            && sceneName != LocalGlobalSetting.SCENE_LOADING;
    }

    public static void LoadSceneAsync(string sceneName, bool showLoading)
    {
        Instance.StartCoroutine(Instance.loadScene(sceneName, showLoading));
    }

    /// <summary>
    /// After the delay: pops every context, loads Home, shows the Home view when openHome, then
    /// calls onLoaded.
    /// </summary>
    public static void DelayLoadToHome(float delay, bool openHome, Action onLoaded = null)
    {
        Instance.StartCoroutine(Instance.delayLoadToHome(delay, openHome, onLoaded));
    }

    private IEnumerator delayLoadToHome(float delay, bool openHome, Action onLoaded)
    {
        yield return new WaitForSeconds(delay);
        ContextManager.Instance.PopAll();
        IEnumerator load = loadScene(LocalGlobalSetting.SCENE_HOME, true);
        while (load.MoveNext())
        {
            yield return load.Current;
        }
        if (openHome)
        {
            ContextManager.Instance.Push(new HomeContext());
        }
        if (onLoaded != null)
        {
            onLoaded();
        }
    }

    private IEnumerator loadScene(string sceneName, bool showLoading)
    {
        if (showLoading)
        {
            ContextManager.Instance.Push(new SceneLoadingContext());
        }
        yield return SceneManager.LoadSceneAsync(sceneName);
        if (showLoading)
        {
            ContextManager.Instance.Pop(UIType.SceneLoadingView, true);
        }
    }
}
