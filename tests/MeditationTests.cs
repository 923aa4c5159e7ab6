using Xunit;

public class MeditationTests
{
    [Fact]
    public void ThrowTurnsAndLandingPayTheStreak()
    {
        Play.Start();
        Play.FirstRun();
        Play.Do(Play.Throw, "wait 1.5", "hit Stump blade");
        Assert.Equal(100, Play.Game.Coins);
        Play.Do("wait 3.5");
        Assert.Equal(103, Play.Game.Coins);
        Assert.Equal(3, Play.Game.playerData.meditationMaxThrust);
    }
}
