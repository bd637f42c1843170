using System;
using UnityEngine;

public static class ColorUtil
{
    /// <summary>
    /// "RRGGBBAA" (or "RRGGBB", opaque) without '#', in either case: "26304bff".
    /// </summary>
    public static Color HexToColor(string hex)
    {
        float r = Convert.ToInt32(hex.Substring(0, 2), 16) / 255f;
        float g = Convert.ToInt32(hex.Substring(2, 2), 16) / 255f;
        float b = Convert.ToInt32(hex.Substring(4, 2), 16) / 255f;
        float a = hex.Length >= 8 ? Convert.ToInt32(hex.Substring(6, 2), 16) / 255f : 1f;
        return new Color(r, g, b, a);
    }
}
