/*
 * Shows the Facebook follow popup once, in the game scene, after more than 90 completed levels (so
 * 91 or more). Show saves its flag before pushing the popup, so NeedShow is false afterwards.
 */
using Pelvavik;

public class FacebookFollowLogic : BaseMonoSingleton<FacebookFollowLogic>, IDiaplayDialog
{
    public static string KEY_FACEBOOK_FOLLOW_SHOWN = "KEY_FACEBOOK_FOLLOW_SHOWN";

    public FacebookFollowLogic()
    {
    }

    /**
     * Facebook关注弹框，通关了90关后弹出
     */

    public bool NeedShow()
    {
        var allLevelsCount = GameData.GetAllCompletedLevels();
        var isShown = HPrefs.GetValue<bool>(KEY_FACEBOOK_FOLLOW_SHOWN);
		if (allLevelsCount > 90 && !isShown && PelvavikSceneManager.IsGame()) {
			return true;
        }
        else
            return false;
    }


    public bool Show()
    {
		HPrefs.SetValue<bool>(KEY_FACEBOOK_FOLLOW_SHOWN, true);
        Singleton<ContextManager>.Instance.Push(new FaceboolFollowContext());

        return true;
    }
}
