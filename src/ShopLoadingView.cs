using UnityEngine;

/// <summary>
/// Overlay shown while a purchase is in progress. Hide does nothing when it is not shown.
/// </summary>
public class ShopLoadingView : MonoBehaviour
{
    static GameObject instance;

    public static void Show()
    {
        if (!instance)
        {
            instance = GameObject.Instantiate(Resources.Load<GameObject>("View/ShopLoadingView"));
            DontDestroyOnLoad(instance);
        }
        instance.SetActive(true);
    }

    public static void Hide()
    {
        if (instance)
        {
            instance.SetActive(false);
        }
    }
}
