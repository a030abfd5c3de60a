/*
 * Plays the chapter's music, mural and phone stages and checks the hand-on. It asserts that the
 * screen is landscape while the music plays and portrait when the phone is answered.
 */
using Levels.Minigames.PhoneAnswering;
using Levels.Rediscovery;
using UnityEngine;
using Xunit;

public class RediscoveryLevelTests : LevelPlaythroughTest
{
    [Fact]
    public void MusicTappedOutTheMuralWalkedThePhoneAnsweredThenHandsOn()
    {
        EnterChapter(Scenes.scene_rediscovery);
        Assert.True(Screen.width > Screen.height, "the music is played in landscape");
        var level = Find<RediscoveryLevel>();
        TapWhenShown(Field<NavButton>(level, "_introButton"));
        var music = Field<RediscoveryMusicTimelineController>(level, "_musicController");
        var notes = Field<Levels.Shared.Discovery.MusicNote>(Field<Levels.Shared.Discovery.MusicSpawner>(music, "_musicSpawner"), "_notePrefab");
        var next = Field<NavButton>(level, "_uiNextButton");
        Play(2.5f);
        // Up to 30 rounds of tapping every shown note, half a second apart. The loop stops early
        // once the next button can be pressed, and TapWhenShown then waits for it in any case.
        for (int i = 0; i < 30 && !next.CanBePressed; i++)
        {
            foreach (var note in MusicSpawnerTests.ShownNotes(notes)) Tap(Field<Touchable>(note, "_touchable"));
            Play(0.5f);
        }
        TapWhenShown(next);

        var mural = Field<RediscoveryMuralTimelineController>(level, "_muralController");
        Play(2.5f);
        // Each mural node is tapped in array order, two seconds apart.
        foreach (var stop in Field<NavButton[]>(Field<RediscoveryMuralInput>(mural, "_input"), "_nodes"))
        {
            Tap(stop);
            Play(2f);
        }
        // The same next button is pressed three times, and the pauses between let each stage play
        // out.
        TapWhenShown(next);
        Play(6f);
        TapWhenShown(next);
        Play(4f);
        Assert.True(Screen.width < Screen.height, "the phone is answered in portrait");
        Tap(Field<UISimpleButton>(Field<PhoneAnsweringMinigame>(level, "_phone"), "_answerButton"));
        AssertHandedOn(Scenes.scene_rediscovery);
    }
}
