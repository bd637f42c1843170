/*
 * Defines the context that opens the suggestion view and the view itself, which activates on enter
 * and deactivates only once its exit animation has finished; it holds four toggles and a text
 * field, and its initialisation and submit handler do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

using Pelvavik;

public class UserSuggestionContext : Pelvavik.BaseContext
{
	public UserSuggestionContext(): base(UIType.UserSuggestionView)
	{
	}
}

public class UserSuggestionView : AnimateView
{
    public Toggle sug1;
    public Toggle sug2;
    public Toggle sug3;
    public Toggle sug4;
    public Text suggestionText;

    private void InitUi()
    {
    }

    public override void OnEnter(BaseContext context)
    {
        SetActive(true);
        base.OnEnter(context);
        InitUi();
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
    }

    protected override void OnExitAnimateEnd(BaseContext context)
    {
        SetActive(false);
    }

    public void onSubmitClicked()
    {
    }
}
