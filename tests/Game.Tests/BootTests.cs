using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BootTests
{
    [Fact]
    public void BootFillsTheProgressLogsTheBootLinesAndShowsTheLogin()
    {
        using (var game = new GameScene())
        {
            Assert.Contains("Loading", game.Run("show"));
            game.Run("wait 5");
            string screen = game.Run("show");
            Assert.DoesNotContain("Loading", screen);
            Assert.Contains("LoginButton", screen);
            Assert.Contains("system booting", game.Find<Text>("LiveLog").text);
            Assert.Equal("Transition", game.Find<Animator>("Main Camera").state);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
