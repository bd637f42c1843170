/// <summary>
/// Where a rewarded video was asked for; the name is the ad's "from" tag.
/// </summary>
public enum VideoClickFrom
{
    gamepage,
    shop,
    promotion_shopclose,
    levelup_double,
    preview,
    trial_section
}
