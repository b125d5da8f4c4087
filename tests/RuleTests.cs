using Xunit;

public class RuleTests
{
    [Fact]
    public void ScoreKShowsThousandsWithOneTruncatedDecimal()
    {
        Assert.Equal("1000", LeaderBoardManager.ScoreK(1000));
        Assert.Equal("1.5k", LeaderBoardManager.ScoreK(1500));
        Assert.Equal("12.3k", LeaderBoardManager.ScoreK(12345));
    }
}
