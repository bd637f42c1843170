using System;

public static class Util
{
    /// <summary>
    /// The time now in Unix seconds.
    /// </summary>
    public static int GetCurrentTime()
    {
        return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }
}
