using UnityEngine;
using Xunit;

public class BuildTests
{
    [Fact]
    public void MenuLoads()
    {
        using var run = new Run();
        Assert.Contains("MainMenu", run.Do("wait 0.1"));
    }
}
