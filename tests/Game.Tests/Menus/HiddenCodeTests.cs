/*
 * Types hidden codes by tapping named menu objects one letter at a time: a code on the title
 * letters opens the debug scene, one on the corners turns exhibition mode off.
 */
using Xunit;

public class HiddenCodeTests : MenuTest
{
    /// <summary>
    /// Each letter becomes a tap on the prefix plus its upper case, e.g. "lo" with "letter" taps
    /// letterL then letterO.
    /// </summary>
    private static void Type(string prefix, string letters)
    {
        foreach (var letter in letters) Tap(prefix + char.ToUpper(letter));
    }

    [Fact]
    public void FreecornTappedOnTheTitlesLettersOpensTheDebugScene()
    {
        OpenMenu();
        Type("letter", "lofreeco");
        Play(1f);
        Assert.Equal("scene_menu", ActiveScene);
        Type("letter", "rn");
        PlayUntil("scene_debug");
        AssertNoExceptions();
    }

    [Fact]
    public void AadaabTappedOnTheCornersTurnsExhibitionModeOff()
    {
        PlayerData.Data.ExhibitionModeActive = true;
        OpenMenu();
        Type("corner", "aadaa");
        Assert.True(PlayerData.Data.ExhibitionModeActive);
        Type("corner", "b");
        Assert.False(PlayerData.Data.ExhibitionModeActive);
        AssertNoExceptions();
    }
}
