using Levels.Inspiration;
using UnityEngine;
using Xunit;

public class InspirationLevelTests : LevelTest
{
    [Fact]
    public void ScrollsHelpsTidiesDrawsUpThePaperAndDrawsThenHandsOn()
    {
        EnterChapter(Scenes.scene_inspiration);
        var title = AwaitPanel(Find<InspirationLevelTitlePanel>());
        Swipe(new Vector2(0f, 600f));
        TapWhenShown((NavButton)SceneFile.Get(title, "_navButton"));

        var helping = AwaitPanel(Find<InspirationLevelHelpingPanel>());
        Swipe(new Vector2(0f, 600f));
        var button = (Component)SceneFile.Get(SceneFile.Get(helping, "_pushPuzzle"), "_button");
        for (int i = 0; i < 12; i++) Tap(button);
        TapWhenShown((NavButton)SceneFile.Get(helping, "_navButton"));

        var room = AwaitPanel(Find<InspirationLevelRoomPanel>());
        Play(2.5f);
        foreach (var thing in room.GetComponentsInChildren<InspirationLevelRoomObject>()) Tap(((GameObject[])SceneFile.Get(thing, "_messy"))[0].transform);
        TapWhenShown((NavButton)SceneFile.Get(room, "_navButton"));
        TapWhenShown((NavButton)SceneFile.Get(AwaitPanel(Find<InspirationLevelInspiredPanel>()), "_navButton"));

        var florence = AwaitPanel(Find<InspirationLevelFlorencePanel>());
        Swipe(new Vector2(0f, 600f));
        var paper = SceneFile.Get(florence, "_paper");
        DragBy((Component)SceneFile.Get(paper, "_touchableSmall"), new Vector2(0f, 400f));
        Play(2.5f);
        Tap((Component)SceneFile.Get(paper, "_touchableBig"));

        var drawing = AwaitPanel(Find<InspirationLevelDrawingPanel>());
        Paint((Puzzles.Dream.DreamPuzzle)SceneFile.Get(drawing, "_notepadPuzzle"));
        TapWhenShown((NavButton)SceneFile.Get(drawing, "_navButton"));
        AssertHandedOn(Scenes.scene_inspiration);
    }
}
