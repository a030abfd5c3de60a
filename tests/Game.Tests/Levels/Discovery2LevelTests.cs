/*
 * Plays Discovery2. The play button starts the timeline puzzle, and phone cards are liked until
 * the dead battery's parent shows. The battery is tapped, and the music notes on screen are tapped
 * in rounds until the puzzle is solved. The next and end buttons then must hand the chapter on.
 */
using Levels.Discovery2;
using Levels.Minigames.Social;
using Levels.Shared.Discovery;
using Puzzles.Timeline;
using UnityEngine;
using Xunit;

public class Discovery2LevelTests : LevelPlaythroughTest
{
    [Fact]
    public void CardsLikedToTheDeadBatteryThenNotesTappedHandOnToTheNextChapter()
    {
        EnterChapter(Scenes.scene_discovery2);
        var level = Find<Discovery2Level>();
        var controller = Field<Discovery2LevelTimelineController>(level, "_controller");
        var puzzle = Field<TimelinePuzzle>(level, "_puzzle");
        var battery = Field<Discovery2LevelDeadBattery>(controller, "_deadBattery");
        Tap(Field<UISimpleButton>(level, "_playButton"));
        PlayUntil(() => puzzle.ContentNode.CurrentState == ContentNode.State.Started);
        Play(1.5f);
        // At most ten likes, one second apart; the loop moves on whether or not the battery has
        // appeared.
        for (int i = 0; i < 10 && !Field<GameObject>(battery, "_parent").activeSelf; i++)
        {
            Tap(Field<SocialMinigameCardButton>(Field<SocialMinigameCard>(Field<SocialMinigame>(controller, "_phoneGame"), "_currentCard"), "_buttonHeart"));
            Play(1f);
        }
        // After the likes, the level camera must have reached an x between 1.7 and 1.9.
        Assert.InRange(LevelCamera.Instance.transform.position.x, 1.7f, 1.9f);
        Play(0.5f);
        Tap(battery);
        var notes = Field<MusicNote>(Field<MusicSpawner>(controller, "_musicSpawner"), "_notePrefab");
        // Up to forty rounds half a second apart; each round taps every note MusicSpawnerTests
        // finds shown for this prefab, through the note's touchable.
        for (int i = 0; i < 40 && !puzzle.IsSolved; i++)
        {
            foreach (var note in MusicSpawnerTests.ShownNotes(notes)) Tap(Field<Touchable>(note, "_touchable"));
            Play(0.5f);
        }
        TapWhenShown(Field<NavButton>(level, "_nextButton"));
        TapWhenShown(Field<NavButton>(level, "_endButton"));
        AssertHandedOn(Scenes.scene_discovery2);
    }
}
