/*
 * Plays level 1-1 to completion from a fresh scene, then checks that the reloaded score for level
 * 1 is 3.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void LevelPlaysToItsEndAndSavesTheScore()
    {
        TestScene.Fresh();
        Assert.Equal("complete", Scenes.PlayLevel("1-1", 120));
        LevelManager.Load();
        Assert.Equal(3, LevelManager.GetScore(1));
    }
}
