using UnityEngine;
using Xunit;

public class GameTests
{
    [Fact]
    public void MenuPlayLoadsTheLevelAndExitQuits()
    {
        Game.Start();
        Assert.EndsWith("| [Play] | [Exit]", Game.View());
        var view = Game.Play("Play");
        Assert.StartsWith("Level_1 ", view);
        Assert.Contains("Player (0.00, 0.50)", view);
        Assert.Contains("| 100 / 100 | 100 / 100", Game.Play("25 RightArrow"));

        Game.Start();
        Game.Play("Exit");
        Assert.True(Application.quitting);
    }
}
