namespace Pelvavik
{
    /// <summary>
    /// One value per view. The name is the view's class and its prefab, Resources "View/&lt;name&gt;".
    /// </summary>
    public enum UIType
    {
        HomeView,
        SectionSelectView,
        LevelSelectView,
        GameView,
        LevelSettleMentView,
        SettingView,
        LanguageSettingView,
        ShopView,
        UnLockGameView,
        UnLockNewGameView,
        UnLockSectionView,
        SceneLoadingView,
        VideoLoadingView,
        VideoADPromoView,
        UserSuggestionView,
        TestInfoView,
        DiscountView,
        FacebookFollowView,
        FreeHintView,
    }
}
