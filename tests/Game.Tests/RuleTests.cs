/*
 * Checks GameLogic.FormatLevel's level, exp into it and span, where level n spans n × 200: 650 =
 * 200 + 400 + 50 into level 3.
 */
using Xunit;

public class LevelRuleTests
{
    [Theory]
    [InlineData(199, 1, 199, 200)]
    [InlineData(200, 2, 0, 400)]
    [InlineData(650, 3, 50, 600)]
    public void FormatLevelSpendsLevelTimes200ExpPerLevel(int exp, int level, int into, int span)
    {
        Assert.Equal(new[] { level, into, span }, GameLogic.FormatLevel(exp));
    }
}
