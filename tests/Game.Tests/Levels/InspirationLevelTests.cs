using Levels.Inspiration;
using UnityEngine;
using Xunit;

public class InspirationLevelTests : LevelTest
{
    [Fact]
    public void ScrollsHelpsTidiesDrawsUpThePaperAndDrawsThenHandsOn()
    {
        Open<InspirationLevel>("inspiration");
        var title = AwaitPanel(Find<InspirationLevelTitlePanel>());
        Swipe(new Vector2(0f, 600f));
        Press((NavButton)SceneFile.Get(title, "_navButton"));

        var helping = AwaitPanel(Find<InspirationLevelHelpingPanel>());
        Swipe(new Vector2(0f, 600f));
        var button = (Component)SceneFile.Get(SceneFile.Get(helping, "_pushPuzzle"), "_button");
        for (int i = 0; i < 12; i++) Tap(button);
        Press((NavButton)SceneFile.Get(helping, "_navButton"));

        var room = AwaitPanel(Find<InspirationLevelRoomPanel>());
        Play(2.5f);
        foreach (var thing in room.GetComponentsInChildren<InspirationLevelRoomObject>()) Tap(((GameObject[])SceneFile.Get(thing, "_messy"))[0].transform);
        Press((NavButton)SceneFile.Get(room, "_navButton"));
        Press((NavButton)SceneFile.Get(AwaitPanel(Find<InspirationLevelInspiredPanel>()), "_navButton"));

        var florence = AwaitPanel(Find<InspirationLevelFlorencePanel>());
        Swipe(new Vector2(0f, 600f));
        var paper = SceneFile.Get(florence, "_paper");
        DragBy((Component)SceneFile.Get(paper, "_touchableSmall"), new Vector2(0f, 400f));
        Play(2.5f);
        Tap((Component)SceneFile.Get(paper, "_touchableBig"));

        var drawing = AwaitPanel(Find<InspirationLevelDrawingPanel>());
        Play(1f);
        var notepad = (Component)SceneFile.Get(drawing, "_notepadPuzzle");
        DragBy(notepad.GetComponentInChildren<Levels.Minigames.Painting.PaintingMinigameInputBridge>(), new Vector2(200f, 200f));
        Press((NavButton)SceneFile.Get(drawing, "_navButton"));
        AssertHandedOn();
    }
}
