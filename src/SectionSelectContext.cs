/// <summary>
/// Carries the options for opening the section select view: which section was just completed, and
/// an extend flag.
/// </summary>
public class SectionSelectContext : Pelvavik.BaseContext
{
    public bool isExtend = false;

    /// <summary>
    /// PlayFire reads this after the items animate in and sets it back to -1, so the fireworks play
    /// only once.
    /// </summary>
    public int newAchSectionId = -1;//如果 != -1 需要在进入页面有播放烟火的动画,播放完成后需要清除掉

    public SectionSelectContext(int _newAchSectionId = -1, bool _isExtend = false) : base(Pelvavik.UIType.SectionSelectView)
    {
        newAchSectionId = _newAchSectionId;
        isExtend = _isExtend;
    }
}
