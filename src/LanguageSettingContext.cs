/*
 * Pushed on ContextManager's stack, it opens LanguageSettingView and carries no data.
 */
using Pelvavik;

public class LanguageSettingContext : BaseContext
{
    public LanguageSettingContext() : base(UIType.LanguageSettingView)
    {
    }
}
