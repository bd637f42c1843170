using UnityEngine;

/// <summary>
/// What CutoutImage shows in the screen's cut-out strips: a sprite by name and a colour.
/// </summary>
public class CutoutConfig
{
    public string imgCutout;
    public Color colorForCutout;
}
