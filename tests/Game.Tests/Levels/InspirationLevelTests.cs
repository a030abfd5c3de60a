using Levels.Inspiration;
using UnityEngine;
using Xunit;

public class InspirationLevelTests : LevelPlaythroughTest
{
    [Fact]
    public void ScrollsHelpsTidiesDrawsUpThePaperAndDrawsThenHandsOn()
    {
        EnterChapter(Scenes.scene_inspiration);
        var title = Reach<InspirationLevelTitlePanel>();
        ScrollUntil(() => Field<bool>(Field<ContentScroller>(title, "_scroller"), "_isAtEnd"));
        TapWhenShown(Field<NavButton>(title, "_navButton"));

        var helping = Reach<InspirationLevelHelpingPanel>();
        ScrollUntil(() => Field<bool>(Field<ContentScroller>(helping, "_scroller"), "_isAtEnd"));
        Play(2f);
        var button = Field<Component>(Field<object>(helping, "_pushPuzzle"), "_button");
        for (int i = 0; i < 12; i++) Tap(button);
        TapWhenShown(Field<NavButton>(helping, "_navButton"));

        var room = Reach<InspirationLevelRoomPanel>();
        Play(2.5f);
        foreach (var thing in room.GetComponentsInChildren<InspirationLevelRoomObject>()) Tap(Field<GameObject[]>(thing, "_messy")[0].transform);
        TapWhenShown(Field<NavButton>(room, "_navButton"));
        TapWhenShown(Field<NavButton>(Reach<InspirationLevelInspiredPanel>(), "_navButton"));

        var florence = Reach<InspirationLevelFlorencePanel>();
        ScrollUntil(() => Field<bool>(Field<ContentScroller>(florence, "_scroller"), "_isAtEnd"));
        Play(2f);
        var paper = Field<object>(florence, "_paper");
        PlayerInput.Drag(Field<Component>(paper, "_touchableSmall").gameObject, new Vector2(0f, 400f), 4);
        Play(2.5f);
        Tap(Field<Component>(paper, "_touchableBig"));

        var drawing = Reach<InspirationLevelDrawingPanel>();
        Paint(Field<Puzzles.Dream.DreamPuzzle>(drawing, "_notepadPuzzle"));
        TapWhenShown(Field<NavButton>(drawing, "_navButton"));
        AssertHandedOn(Scenes.scene_inspiration);
    }
}
