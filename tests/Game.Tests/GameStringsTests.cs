/*
 * Checks BaGameStrings.GetString after a harness boot: it fills every marker from its arguments,
 * ignores extra arguments, reports a missing key by its name, and picks a plural ending from the
 * word just before it.
 */
using Xunit;

public class GameStringsTests : GameTest
{
    [Fact]
    public void GetStringFillsEveryMarkerOfEachArgumentAndLeavesTheOthers()
    {
        GameHarness.Boot();
        Assert.Equal("Ann has achieved a high score of 120 points in Besieged! Think you can beat Ann? Play Besieged for FREE on your Android today!",
            BaGameStrings.GetString("FacebookWallPost:Content", "Ann", 120, "unused"));
        // With only one argument, the marker for a second argument stays in the text exactly as
        // written.
        Assert.Equal("You have received 3 [1].", BaGameStrings.GetString("LvlUp:Content", 3));
        Assert.Equal("Missing String: NoSuchKey", BaGameStrings.GetString("NoSuchKey"));
    }

    [Theory]
    [InlineData("1", "diamond(s)", "You have received 1 diamond.")]
    [InlineData("3", "box(es)", "You have received 3 boxes.")]
    [InlineData("some", "diamond(s)", "You have received some diamonds.")]
    public void PluralEndingFollowsTheWordBeforeIt(string count, string noun, string expected)
    {
        GameHarness.Boot();
        Assert.Equal(expected, BaGameStrings.GetString("LvlUp:Content", count, noun));
    }
}
