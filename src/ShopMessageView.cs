using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A message from the shop, shown over everything until its OK button is tapped.
/// </summary>
public class ShopMessageView : MonoBehaviour
{
    public Text txtMessage;

    public static void ShowMessage(string message)
    {
        var go = GameObject.Instantiate(Resources.Load<GameObject>("View/ShopMessageView"));
        DontDestroyOnLoad(go);
        go.GetComponent<ShopMessageView>().txtMessage.text = message;
    }

    public void OnBtnOkClicked()
    {
        Destroy(gameObject);
    }
}
