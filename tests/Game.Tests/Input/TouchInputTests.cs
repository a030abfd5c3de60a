/*
 * Checks what a Touchable hears from the touch input manager for taps, drags, long presses, drops
 * and relays, plus when a scroller's touch hint shows, by feeding fingers through PlayerInput and
 * InputScene.Hold and listing the event names InputScene.Listen records.
 */
using UnityEngine;
using Xunit;

public class TouchInputTests : GameTest
{
    private static Vector2 OnScreen(Component c)
    {
        return SceneObjects.ScreenPosition(c.gameObject);
    }

    /// <summary>
    /// A Touchable with a box collider at the world origin, after the scene has run 0.1 s.
    /// </summary>
    private static Touchable TouchableInTheMiddle()
    {
        InputScene.Load();
        var touchable = InputScene.Add<Touchable>(0f, 0f, typeof(BoxCollider2D));
        Play(0.1f);
        return touchable;
    }

    [Fact]
    public void TouchableHearsTapsAndDragsOnItThroughTheInputManager()
    {
        var touchable = TouchableInTheMiddle();
        var heard = InputScene.Listen(touchable);
        int taps = 0;
        // Keeps the tapCount of the latest tap, so 2 means the second tap was counted with the
        // first.
        TouchInputManager.Instance.OnTapEvent += t => taps = t.tapCount;

        PlayerInput.Tap(touchable.gameObject);
        PlayerInput.Tap(touchable.gameObject);
        // Listen names each event once, in the order first heard, and drops the On prefix and
        // Event suffix, so two taps list each name only once.
        Assert.Equal(new[] { "TouchBegin", "Tap", "TouchEnd" }, heard);
        Assert.Equal(2, taps);

        heard.Clear();
        PlayerInput.Drag(touchable.gameObject, new Vector2(0f, 200f));
        Assert.Equal(new[] { "TouchBegin", "Touching", "DragBegin", "Drag", "DragEnd", "TouchEnd" }, heard);
        AssertNoExceptions();
    }

    [Fact]
    public void AShortMoveIsStillATapAndAStillTouchHeldLongIsALongPress()
    {
        var touchable = TouchableInTheMiddle();
        var heard = InputScene.Listen(touchable);

        // A 5 pixel move still ends as a tap, while 8 pixels starts a drag instead.
        PlayerInput.Drag(touchable.gameObject, new Vector2(5f, 0f));
        Assert.Equal(new[] { "TouchBegin", "Touching", "Tap", "TouchEnd" }, heard);
        heard.Clear();
        PlayerInput.Drag(touchable.gameObject, new Vector2(8f, 0f));
        Assert.DoesNotContain("Tap", heard);
        Assert.Contains("DragBegin", heard);

        heard.Clear();
        // A finger held still for 0.7 s gives a long press in place of a tap.
        InputScene.Hold(OnScreen(touchable), 0.7f);
        Assert.Equal(new[] { "TouchBegin", "Touching", "LongPress", "TouchEnd" }, heard);
    }

    [Fact]
    public void ADragEndingOnAnotherObjectDropsOnIt()
    {
        InputScene.Load();
        var from = InputScene.Add<Touchable>(0f, 0.25f, typeof(BoxCollider2D));
        var onto = InputScene.Add<Touchable>(0f, -0.25f, typeof(BoxCollider2D));
        // The two 0.2 unit boxes are half a unit apart, so they do not overlap.
        from.GetComponent<BoxCollider2D>().size = onto.GetComponent<BoxCollider2D>().size = Vector2.one * 0.2f;
        Play(0.1f);
        TouchInfo drop = null;
        from.OnDropEvent += t => drop = t;

        PlayerInput.Touch(OnScreen(from), OnScreen(onto) - OnScreen(from));

        Assert.Same(onto.gameObject, drop.dropTarget);
        Assert.Same(onto, drop.dropTargetTouchable);
        drop = null;
        // A drag that ends 300 pixels to the right, on no object, drops nothing.
        PlayerInput.Touch(OnScreen(from), new Vector2(300f, 0f));
        Assert.Null(drop);

        // A quick flick: the whole move in one frame, then the finger lifts.
        foreach (var (phase, at) in new[] { (TouchPhase.Began, from), (TouchPhase.Moved, onto), (TouchPhase.Ended, onto) })
        {
            // One frame for each phase: the move to the other object and the lift come with no
            // frames between them, yet the drop is still found.
            EngineHost.SetTouches(PlayerInput.Finger(0, phase, OnScreen(at)));
            EngineHost.Step(Program.FrameTime);
        }
        Assert.Same(onto.gameObject, drop.dropTarget);
    }

    [Fact]
    public void ARelayHandsItsTouchesToItsTarget()
    {
        InputScene.Load();
        var relay = InputScene.Add<TouchableRelay>(0f, 0f, typeof(BoxCollider2D));
        // This Touchable has no collider, so it can only hear taps through the relay.
        var other = InputScene.Add<Touchable>(0f, 0.3f);
        Play(0.1f);
        var first = InputScene.Listen(relay.Target);
        var second = InputScene.Listen(other);

        PlayerInput.Tap(relay.gameObject);
        Assert.Contains("Tap", first);
        relay.Target = other;
        PlayerInput.Tap(relay.gameObject);
        Assert.Contains("Tap", second);
    }

    [Fact]
    public void AScrollersTouchHintShowsAfterAWhileInTheScrollsCornerAndStopsOnceScrolled()
    {
        InputScene.Scroller();
        var hint = Find<TouchHint>();
        var sprite = hint.GetComponentInChildren<SpriteRenderer>();
        // The hint is still hidden at 2.5 s and fully shown and playing by 3.5 s, in the bottom
        // right quarter of the screen.
        Play(2.5f);
        Assert.Equal(0f, sprite.color.a);
        Play(1f);
        Assert.True(hint.IsPlaying);
        Assert.Equal(1f, sprite.color.a, 2);
        var onScreen = LevelCamera.Instance.Camera.WorldToScreenPoint(hint.transform.position);
        Assert.True(onScreen.x > 375f && onScreen.y < 667f, "the hint sits in the bottom right corner: " + onScreen);

        // A 100 pixel scroll stops the hint, and a second later it is fully faded out.
        PlayerInput.Touch(new Vector2(375f, 400f), new Vector2(0f, 100f));
        Play(1f);
        Assert.False(hint.IsPlaying);
        Assert.Equal(0f, sprite.color.a, 2);
        AssertNoExceptions();
    }
}
