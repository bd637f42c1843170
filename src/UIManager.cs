using System.Collections.Generic;
using Pelvavik;
using UnityEngine;

/// <summary>
/// One view per UIType, made from the prefab "View/&lt;UIType&gt;" under a kept "UIRoot" canvas, and
/// made again when it was destroyed.
/// </summary>
public class UIManager : Singleton<UIManager>
{
    private readonly Dictionary<UIType, BaseView> views = new Dictionary<UIType, BaseView>();
    private Transform uiRoot;
    private Camera uiCamera;

    /// <summary>
    /// The view of this type if it exists, else null; nothing is made.
    /// </summary>
    public BaseView GetView(UIType viewType)
    {
        BaseView view;
        views.TryGetValue(viewType, out view);
        return view;
    }

    public BaseView GetSingleUI(UIType viewType)
    {
        BaseView view = GetView(viewType);
        if (view == null)
        {
            GameObject go = Object.Instantiate(Resources.Load<GameObject>("View/" + viewType));
            go.name = viewType.ToString();
            go.transform.SetParent(GetUIRoot());
            view = go.GetComponent<BaseView>();
            views[viewType] = view;
        }
        return view;
    }

    public Camera GetUICamera()
    {
        GetUIRoot();
        return uiCamera;
    }

    private Transform GetUIRoot()
    {
        if (uiRoot == null)
        {
            GameObject root = new GameObject("UIRoot");
            Object.DontDestroyOnLoad(root);
            GameObject cameraObject = new GameObject("UICamera");
            cameraObject.transform.SetParent(root.transform);
            uiCamera = cameraObject.AddComponent<Camera>();
            root.AddComponent<Canvas>().worldCamera = uiCamera;
            uiRoot = root.transform;
        }
        return uiRoot;
    }
}
