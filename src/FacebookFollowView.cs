/*
 * Pop-up view that turns itself on and sets its localised text key before the base enter animation
 * runs. Following logs an analytics event, opens the configured page and closes the view.
 */
using UnityEngine;
using UnityEngine.UI;
using Pelvavik;

/// <summary>
/// Asks the player to follow the game's Facebook page.
/// </summary>
public class FacebookFollowView : AnimateView
{
    public Text txtDesc;

    public override void OnEnter(BaseContext context)
    {
        SetActive(true);
        txtDesc.transform.GetOrAddComponent<MultiText>().SetKey("str_Followuson");
        base.OnEnter(context);
    }

    protected override void OnExitAnimateEnd(BaseContext context)
    {
        // Turned off only when the exit animation ends, so the pop-up animates out before it
        // hides.
        SetActive(false);
    }

    public void OnBtnFollowClicked()
    {
        PbAnalytics.LogAppEvent(enFirebase.facebookfanpage);
        Application.OpenURL(LocalGlobalSetting.FACEBOOK_URL);
        UIPopSelf();
    }

    public void OnBtnCloseClicked()
    {
        UIPopSelf();
    }
}
