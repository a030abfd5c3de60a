/*
 * Plays the chapter panel by panel. It scrolls two text panels to their end, presses the push
 * puzzle's button, tidies two room objects while panning and pinching the camera, draws up the
 * paper and taps it, paints the drawing and checks the hand-on. Each panel comes from Reach, which
 * waits for its content node to reach Started before anything touches it.
 */
using Levels.Inspiration;
using UnityEngine;
using Xunit;

public class InspirationLevelTests : LevelPlaythroughTest
{
    [Fact]
    public void ScrollsHelpsPansAndZoomsOutToTidyDrawsUpThePaperAndDrawsThenHandsOn()
    {
        EnterChapter(Scenes.scene_inspiration);
        var title = Reach<InspirationLevelTitlePanel>();
        ScrollUntil(() => Field<bool>(Field<ContentScroller>(title, "_scroller"), "_isAtEnd"));
        TapWhenShown(Field<NavButton>(title, "_navButton"));

        var helping = Reach<InspirationLevelHelpingPanel>();
        ScrollUntil(() => Field<bool>(Field<ContentScroller>(helping, "_scroller"), "_isAtEnd"));
        Play(2f);
        var button = Field<Component>(Field<object>(helping, "_pushPuzzle"), "_button");
        // A fixed twelve taps with no pause between them. The TapWhenShown that follows goes on
        // only once the nav button can be pressed.
        for (int i = 0; i < 12; i++) Tap(button);
        TapWhenShown(Field<NavButton>(helping, "_navButton"));

        var room = Reach<InspirationLevelRoomPanel>();
        var zoomPan = Field<CameraZoomPanController>(room, "_zoomPanController");
        PlayUntil(() => zoomPan.enabled);
        var things = room.GetComponentsInChildren<InspirationLevelRoomObject>();
        // things[1] is tapped before and after a leftward swipe along the bottom of the screen.
        // The asserts expect the first tap to leave it messy and the tap after the pan to make it
        // clean.
        var farThing = Field<GameObject[]>(things[1], "_messy")[0].transform;
        Tap(farThing);
        Assert.False(things[1].IsClean);
        PlayerInput.Touch(new Vector2(375f, 60f), new Vector2(-300f, 0f));
        Play(1f);
        Tap(farThing);
        Assert.True(things[1].IsClean);
        // After the pinch, the camera region's height must equal the outer region's to one decimal
        // place, and the normalized zoom must lie between 0 and 0.1.
        PlayerInput.Pinch(600f, 100f);
        Play(3f);
        Assert.Equal(Field<CameraRegionComponent>(zoomPan, "_outer").region.Size.y, LevelCamera.Instance.CurrentRegion.Size.y, 1);
        Assert.InRange(zoomPan.NormalizedZoomValue, 0f, 0.1f);
        // Only once zoomed out is the first room object's messy part tapped, before the room's nav
        // button.
        Tap(Field<GameObject[]>(things[0], "_messy")[0].transform);
        TapWhenShown(Field<NavButton>(room, "_navButton"));
        TapWhenShown(Field<NavButton>(Reach<InspirationLevelInspiredPanel>(), "_navButton"));

        var florence = Reach<InspirationLevelFlorencePanel>();
        ScrollUntil(() => Field<bool>(Field<ContentScroller>(florence, "_scroller"), "_isAtEnd"));
        Play(2f);
        var paper = Field<object>(florence, "_paper");
        // The paper is drawn up by dragging its small touchable. After a pause, its big touchable
        // is tapped.
        PlayerInput.Drag(Field<Component>(paper, "_touchableSmall").gameObject, new Vector2(0f, 400f), 4);
        Play(2.5f);
        Tap(Field<Component>(paper, "_touchableBig"));

        var drawing = Reach<InspirationLevelDrawingPanel>();
        // Paint waits for the notepad puzzle to start, then strokes band by band until it reports
        // solved.
        Paint(Field<Puzzles.Dream.DreamPuzzle>(drawing, "_notepadPuzzle"));
        TapWhenShown(Field<NavButton>(drawing, "_navButton"));
        AssertHandedOn(Scenes.scene_inspiration);
    }
}
