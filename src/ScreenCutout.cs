using UnityEngine;

public class ScreenCutout
{
    public static bool IsCutoutScreen()
    {
        return Screen.width == 1125 && Screen.height == 2436;
    }

    public static float GetTopHeight()
    {
        float height = 45 * 2;

        return height;
    }


    public static float GetBottomHeight()
    {
        float height = 51 * 2;
        return height;
    }
}
