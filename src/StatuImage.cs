using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An Image whose sprite is chosen by name (Resources "&lt;name&gt;").
/// </summary>
public class StatuImage : MonoBehaviour
{
    public void SetSprite(string spriteName)
    {
        GetComponent<Image>().sprite = Resources.Load<Sprite>(spriteName);
    }
}
