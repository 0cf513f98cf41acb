using Xunit;
using static Play;

public class BattleTests
{
    [Fact]
    public void BattleStartsWithTheFastestPlayersTurn()
    {
        Assert.Equal("> Yonkers Dare's turn.\n", Battle());
    }
}
