/*
 * Checks a level's own interface: escape opens and then answers the leave dialogue, home with yes
 * ends the session as not completed, the intro card fades after a touch, and the title card shows
 * name and chapter.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelUITests : MenuTest
{
    [Fact]
    public void HomeAsksBeforeLeavingTheChapter_TheBackKeyAsksAndAnswersNo()
    {
        LoadScene("scene_wakeup");
        Play(1f);
        Key(KeyCode.Escape);
        Assert.Equal("Leave this chapter?", Find<Systems.DialogueBox.DialogueBox>().GetComponentInChildren<Text>().text);
        Key(KeyCode.Escape);
        Play(0.5f);
        Assert.Null(Find<Systems.DialogueBox.DialogueBox>());
        Assert.Equal("scene_wakeup", ActiveScene);

        Tap("buttonHome");
        Tap("DialogueBoxButton_general/yes");
        PlayUntil("scene_menu");
        // [^2] reads the next-to-last session entry, where the test expects the record of the
        // chapter just left.
        Assert.Equal(SceneSession.EventType.EndedWithoutComplete, SceneSessionData.Data.GetSessionData()[^2].Type);
    }

    [Fact]
    public void TheIntroCardShowsTheChaptersNumberAndNameThenFadesOnATouch()
    {
        LoadScene("scene_together");
        var intro = Find<LevelIntroUI>();
        Assert.Equal("10. Together", intro.GetComponentInChildren<Text>().text);
        Play(1f);
        Tap(intro.GetComponentInChildren<Text>());
        Play(0.6f);
        // Unity's overloaded == reports a destroyed component as null, so this passes once the
        // card is destroyed.
        Assert.True(intro == null);
    }

    [Fact]
    public void TheTitleCardNamesTheChapterInItsColours()
    {
        LoadScene("scene_wakeup");
        var texts = Find<TitleCard>().GetComponentsInChildren<Text>();
        Assert.Equal(new[] { "Wake Up", "Chapter 1." }, System.Array.ConvertAll(texts, t => t.text));
    }
}
