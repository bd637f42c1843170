using UnityEngine;

/// <summary>
/// How a mode looks: its icon, colour and cartoon icon.
/// </summary>
public class GameTypeVewData
{
    public string IcoName;
    public Color Color;
    public string KtIcoName;

    public GameTypeVewData(string icoName, Color color, string ktIcoName)
    {
        IcoName = icoName;
        Color = color;
        KtIcoName = ktIcoName;
    }
}
