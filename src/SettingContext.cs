/*
 * Context that opens the settings view by passing UIType.SettingView to BaseContext.
 */
using Pelvavik;
using UnityEngine;
using UnityEngine.UI;

public class SettingContext : BaseContext
{
    public SettingContext() : base(UIType.SettingView)
    {

    }
}
