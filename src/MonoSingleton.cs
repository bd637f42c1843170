using UnityEngine;

/// <summary>
/// A component singleton. Instance (or GetInstance) gives the live component; when there is none it
/// makes a kept object "T" holding one. Once the application quits, nothing is made again.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    /// <summary>
    /// Set when the application quits, so that OnDestroy handlers running at shutdown do not make
    /// a new instance.
    /// </summary>
    public static bool isQuit;

    public static T Instance
    {
        get { return GetInstance(); }
    }

    public static T GetInstance()
    {
        if (instance == null && !isQuit)
        {
            GameObject go = new GameObject(typeof(T).Name);
            DontDestroyOnLoad(go);
            // Awake runs inside AddComponent and registers the component.
            instance = go.AddComponent<T>();
        }
        return instance;
    }

    /// <summary>
    /// A component placed in a scene becomes the instance when none exists yet.
    /// </summary>
    protected virtual void Awake()
    {
        if (instance == null)
        {
            instance = this as T;
        }
    }

    private void OnApplicationQuit()
    {
        isQuit = true;
    }
}
