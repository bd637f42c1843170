using System.Collections.Generic;
using UnityEngine;
using Pelvavik;

/// <summary>
/// A view that lists rows made from a prefab under content; the rows go when the view closes.
/// </summary>
public class ItemListView : AnimateView
{
    public Transform content;

    List<GameObject> caches = new List<GameObject>();

    /// <summary>
    /// A new row under content, kept until the view closes or lists again.
    /// </summary>
    protected GameObject AddItem(GameObject prefab, string name)
    {
        var go = GameObject.Instantiate(prefab);
        caches.Add(go);
        go.name = name;
        go.transform.SetParent(content);
        go.transform.localScale = Vector3.one;
        return go;
    }

    protected void Clear()
    {
        foreach (var item in caches)
        {
            GameObject.Destroy(item);
        }
        caches.Clear();
    }

    protected override void OnExitAnimateEnd(BaseContext context)
    {
        Clear();
        SetActive(false);
    }
}
