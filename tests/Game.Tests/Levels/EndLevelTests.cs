/*
 * Drives the final chapter by two routes. Both tests start with Enter, which taps the year card
 * and stores the level in _level, and both reach panels through Panel, which waits for each
 * panel's node to start. The first test plays the polaroids, the art, the store, the desk, the box
 * and the art show, then expects the credits and the end level saved as complete. The second
 * presses the skip key to reach the new boy's jigsaw and expects the chapter to stay.
 */
using Levels.End;
using Levels.Minigames.Shelf;
using Puzzles.Jigsaw;
using Puzzles.Photo;
using UnityEngine;
using Xunit;

public class EndLevelTests : LevelPlaythroughTest
{
    private EndLevel _level;

    /// <summary>
    /// Must run first in each test, since Panel and every field read go through _level.
    /// </summary>
    private void Enter()
    {
        EnterChapter(Scenes.scene_end);
        _level = Find<EndLevel>();
        Play(1.5f);
        Tap(Field<EndLevelYearPanel>(_level, "_nodeYearCard"));
    }

    /// <summary>
    /// The named panel must carry a ContentNode. It is returned only after that node has started
    /// and 1.5 more seconds have played.
    /// </summary>
    private T Panel<T>(string field) where T : Component
    {
        var panel = Field<T>(_level, field);
        PlayUntil(() => panel.GetComponent<ContentNode>().CurrentState == ContentNode.State.Started);
        Play(1.5f);
        return panel;
    }

    // A tap in the middle of the screen, on whatever lies there.
    private static void TapScreen()
    {
        PlayerInput.Touch(new Vector2(Screen.width, Screen.height) * 0.5f);
    }

    [Fact]
    public void PolaroidsPaintingStoreDeskBoxAndArtShowPlayedThenTheCredits()
    {
        Enter();
        TapWhenShown(Field<NavButton>(_level, "_buttonToPolaroids"));
        foreach (var photo in Field<PhotoPuzzle[]>(Panel<EndLevelPanelPolaroids>("_puzzlePolaroids"), "_puzzles"))
        {
            PlayUntil(() => photo.Dot.gameObject.activeInHierarchy);
            Tap(photo.Dot);
            Play(1f);
            // Twenty drags of 200 pixels on the photo's touchable, upward on even turns and
            // downward on odd ones.
            for (int i = 0; i < 20; i++) PlayerInput.Drag(Field<Touchable>(photo, "_touchable").gameObject, new Vector2(0f, i % 2 == 0 ? 200f : -200f));
            Play(1f);
            TapScreen();
        }
        var art = Field<Puzzles.Dream.DreamPuzzle>(_level, "_puzzleMakeArt");
        // Painting is given its own stop test: a collider under the art puzzle being enabled.
        Paint(art, () => art.GetComponentInChildren<Collider>().enabled);
        TapWhenShown(Field<NavButton>(_level, "_buttonMakeArt"));
        var scroller = Field<ContentScroller>(_level, "_scrollerToOnlineStore");
        PlayUntil(() => scroller.IsInputEnabled);
        ScrollUntil(() => Field<bool>(scroller, "_isAtEnd"));
        Play(0.5f);
        // Once the store scroll has ended, the number scroller's text must read 999.
        Assert.Equal("999", Field<UnityEngine.UI.Text>(Find<EndLevelNumberScroller>(), "_text").text);
        TapWhenShown(Field<NavButton>(_level, "_buttonOnlineStore"));

        var desk = Panel<EndLevelPanelClearDesk>("_puzzleClearDesk");
        // The drop point is the world-space centre of the storage shelf's 2D collider bounds; each
        // of her items is dragged there.
        var storage = Find<ShelfMinigameTrayStorageShelf>().GetComponent<BoxCollider2D>().bounds.center;
        foreach (var item in Field<ShelfMinigameItem[]>(desk, "_herItems")) DragTo(item.transform, storage);
        Play(2.5f);
        Tap(Field<Touchable>(desk, "_polaroid"));
        Play(6f);
        TapScreen();
        Play(2.5f);
        TapScreen();
        var box = Panel<EndLevelPanelBox>("_puzzleClearDeskBox");
        DragTo(Field<ShelfMinigameItem>(box, "_polaroid").transform, Field<ShelfMinigame>(box, "_shelfBottom").GetComponent<BoxCollider2D>().bounds.center);
        // Each flap field is paired with its drag: the right flap goes 400 pixels right and the
        // left flap 400 pixels left.
        foreach (var (flap, dx) in new[] { ("_right", 400f), ("_left", -400f) }) PlayerInput.Drag(Field<Component>(Field<Puzzles.Box.BoxPuzzle>(box, "_boxPuzzle"), flap).gameObject, new Vector2(dx, 0f));
        TapWhenShown(Field<NavButton>(_level, "_buttonClearDesk"));

        var show = Panel<EndLevelPanelArtShow>("_puzzleArtShow");
        Tap(Field<UISimpleButton>(show, "_cameraButton"));
        foreach (var frame in Field<EndLevelPanelArtShowFrame[]>(show, "_frames"))
        {
            var button = Field<UISimpleButton>(frame, "_button");
            // A frame's button is tapped only once its collider is enabled and two more seconds
            // have passed.
            PlayUntil(() => button.GetComponent<Collider2D>().enabled);
            Play(2f);
            Tap(button);
        }
        TapWhenShown(Field<NavButton>(show, "_endButton"));
        PlayUntil(() => ActiveScene == "scene_credits");
        Assert.True(PlayerData.Data.IsLevelComplete("end"));
        AssertNoExceptions();
    }

    // Nothing but the developers' skip key S (each press completing the part under way) reaches the new
    // boy's panel, and nothing listens for its end: his jigsaw put together, her bubble pops up and the chapter stays.
    [Fact]
    public void TheSkipKeyLeadsToTheNewBoysJigsawWhichHandsOnToNothing()
    {
        Enter();
        Play(3f);
        // Five presses, each held for 0.1 seconds with a second of play after release.
        for (int i = 0; i < 5; i++)
        {
            EngineHost.SetKey(KeyCode.S, true);
            Play(0.1f);
            EngineHost.SetKey(KeyCode.S, false);
            Play(1f);
        }
        // This wait only ends if the five presses brought the level to the new boy's panel.
        var boy = Panel<EndLevelPanelNewBoy>("_puzzleNewBoy");
        var jigsaw = Field<JigsawPuzzle>(boy, "_jigsaw");
        PlayUntil(() => jigsaw.Started);
        SolveJigsaw(jigsaw);
        PlayUntil(() => Field<Transform>(boy, "_herBubble").gameObject.activeSelf);
        Play(5f);
        Assert.Equal("scene_end", ActiveScene);
        AssertNoExceptions();
    }
}
