using UnityEngine;
using UnityEngine.UI;
using Pelvavik;

/// <summary>
/// Offered after the game page's video: a hint that costs no coins.
/// </summary>
public class FreeHintView : AnimateView
{
    public Text txtDesc;

    public override void OnEnter(BaseContext context)
    {
        SetActive(true);
        txtDesc.transform.GetOrAddComponent<MultiText>().SetKey("str_Youhaveafre");
        base.OnEnter(context);
    }

    protected override void OnExitAnimateEnd(BaseContext context)
    {
        SetActive(false);
    }

    public void OnBtnUseClicked()
    {
        UIPopSelf();
        Singleton<HUIEventManager>.Instance.DispatchUIEvent(enUIEventID.UI_Game_Hint);
    }

    public void OnBtnCloseClicked()
    {
        UIPopSelf();
    }
}
