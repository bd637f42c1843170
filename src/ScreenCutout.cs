/*
 * Detects one exact 1125×2436 screen size and supplies fixed top (90) and bottom (102) inset
 * heights.
 */
using UnityEngine;

public class ScreenCutout
{
    public static bool IsCutoutScreen()
    {
        return Screen.width == 1125 && Screen.height == 2436;
    }

    public static float GetTopHeight()
    {
        return 45 * 2;
    }


    public static float GetBottomHeight()
    {
        return 51 * 2;
    }
}
