/*
 * Plays one chapter to the end and leaves the next, then checks the session log scene's listing
 * and its clear button, which empties the list only on a second tap.
 */
using System.Linq;
using UnityEngine.UI;
using Xunit;

public class SessionLogTests : MenuTest
{
    private static string[] Texts()
    {
        return UnityEngine.Object.FindObjectsOfType<SceneSessionUIGroup>().SelectMany(g => g.GetComponentsInChildren<Text>()).Select(t => t.text).ToArray();
    }

    [Fact]
    public void TheLogListsEachPlaythroughsChaptersAndCanBeCleared()
    {
        OpenMenu();
        Tap("startButton");
        PlayUntil("scene_wakeup");
        Find<AbstractLevel>().CompleteLevel();
        PlayUntil("scene_adulthood3");
        Tap("buttonHome");
        Tap("DialogueBoxButton_general/yes");
        PlayUntil("scene_menu");

        LoadScene("scene_session_log");
        // Texts containing a colon are filtered out, so only labels such as names, states and the
        // total are compared.
        Assert.Equal(new[] { "Playthrough 1", "1", "Wake Up", "Complete", "2", "Adulthood", "Aborted", "", "Total", "1/30" }, Texts().Where(t => !t.Contains(':')));
        Tap("clearButton");
        Assert.Equal("Playthrough 1", Texts()[0]);
        Tap("clearButton");
        Play(0.1f);
        Assert.Empty(Texts());
        Tap("backButton");
        PlayUntil("scene_menu");
    }
}
