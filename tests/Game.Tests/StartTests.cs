using System;
using System.IO;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartsToHomeWithTheBundledCatalogueWhenOffline()
    {
        string data = Path.Combine(Path.GetTempPath(), "game-offline-" + Guid.NewGuid().ToString("N"));
        string output = GameRun.Program(data, true, "show");
        Assert.Contains("scene: Home", output);
        Assert.Contains("TANGRAM/levelProgressDes: 0/6", output);
    }
}
