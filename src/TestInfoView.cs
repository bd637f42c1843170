/*
 * Fills one text field when the context stack enters it, hides itself on exit, and its back button
 * pops it off the stack.
 */
using UnityEngine;
using UnityEngine.UI;
using Pelvavik;

/// <summary>
/// Test screen: device id, version and test flags.
/// </summary>
public class TestInfoView : BaseView
{
    public Text txtInfo;

    public override void OnEnter(BaseContext context)
    {
        SetActive(true);
        // Each value goes on its own line, and the two flags print as True or False.
        txtInfo.text = string.Format("DeviceID:{0}\nVersion:{1}\nTestClient:{2}\nDebugBuild:{3}",
            SystemInfo.deviceUniqueIdentifier, Application.version, ClientVersion.IsTestClient, Debug.isDebugBuild);
    }

    public override void OnExit(BaseContext context)
    {
        SetActive(false);
    }

    public void OnBtnBackClicked()
    {
        Singleton<ContextManager>.Instance.Pop(UIType.TestInfoView, true);
    }
}
