using Xunit;

public class GameStartTests : GameTest
{
    [Fact]
    public void StartButtonLoadsTheGameScene()
    {
        StartGame();
        Assert.NotNull(Find("Hero"));
        Assert.Contains("Hero_Start_Game startSource=MainScene startRoom=room1 hp=3", Log);
    }
}
