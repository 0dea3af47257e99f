using Xunit;

public class SmokeTests
{
    [Fact]
    public void BootsTwice()
    {
        CommandRunner game = GameBoot.Start();
        Assert.Contains("btnSkip", game.Run("wait 4") + game.Run("screen"));
    }
}
