/*
 * Checks the game's buttons in the bare input scene, both sprite buttons with colliders and canvas
 * buttons, by touching them through PlayerInput and counting OnClickEvent calls, then reading
 * their alpha, scale or place on screen.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NavButtonTests : GameTest
{
    /// <summary>
    /// The screen's centre: these tests treat the screen as 750 pixels wide, with a mid height of
    /// 667.
    /// </summary>
    private static readonly Vector2 Middle = new Vector2(375f, 667f);

    // Its circle collider is the size of its art: a touch just inside the art's edge presses it, one just outside does not.
    [Fact]
    public void NavButtonClicksOnceWhenTouchedOnItsArtAndIgnoresTapsWhileHiddenOrDisabled()
    {
        var camera = InputScene.Load();
        var button = InputScene.Add<NavButton>(0f, 0f);
        Play(0.1f);
        int clicks = 0;
        button.OnClickEvent += () => clicks++;

        // The asserts expect neither this tap, made before any state is set, nor the tap after
        // disabling to click; a disabled button fades to alpha 0.25.
        PlayerInput.Tap(button.gameObject);
        button.SetState(NavButtonState.Disabled);
        Play(2f);
        PlayerInput.Tap(button.gameObject);
        Assert.Equal(0, clicks);
        Assert.Equal(0.25f, ((SpriteRenderer)SceneFile.Get(button, "_spriteRenderer")).color.a, 2);

        button.SetState(NavButtonState.Visible);
        var art = ((SpriteRenderer)SceneFile.Get(button, "_spriteRenderer")).bounds;
        // Pixels from the screen centre, where the button sits, to the right edge of its art, so
        // touches 5 pixels outside and 5 pixels inside it can be made.
        float edge = camera.Camera.WorldToScreenPoint(art.center + Vector3.right * art.extents.x).x - Middle.x;
        PlayerInput.Touch(Middle + new Vector2(edge + 5f, 0f), Vector2.zero);
        Assert.Equal(0, clicks);
        PlayerInput.Touch(Middle + new Vector2(edge - 5f, 0f), Vector2.zero);
        Assert.Equal(1, clicks);
        // The asserts expect a third touch, at the centre, not to click again.
        PlayerInput.Touch(Middle, Vector2.zero);
        Assert.Equal(1, clicks);
        AssertNoExceptions();
    }

    [Fact]
    public void NavButtonSetToUpdateOnVisibleFitsItselfIntoTheScreensCornerWhenShown()
    {
        var camera = InputScene.Load();
        var button = InputScene.Add<NavButton>(0f, 0f);
        SceneFile.Set(button, "_scaleUpdateMode", NavButtonUpdateMode.OnVisible);
        SceneFile.Set(button, "_anchorUpdateMode", NavButtonUpdateMode.OnVisible);
        Play(0.1f);

        button.SetState(NavButtonState.Visible);
        var bounds = ((SpriteRenderer)SceneFile.Get(button, "_spriteRenderer")).bounds;
        var extents = new Vector3(bounds.extents.x, bounds.extents.y, 0f);
        var min = camera.Camera.WorldToScreenPoint(bounds.center - extents);
        var max = camera.Camera.WorldToScreenPoint(bounds.center + extents);
        // On screen the button is 0.175 × 750 = 131.25 pixels wide, checked to the nearest pixel,
        // and lies in the right half and the lower half of the screen.
        Assert.Equal(0.175f * 750f, max.x - min.x, 0);
        Assert.InRange(min.x, 375f, max.x);
        Assert.InRange(max.x, min.x, 750f);
        Assert.InRange(min.y, 0f, 667f);
    }

    [Fact]
    public void UINavButtonClicksWhenVisibleAndLetsTapsThroughWhenHidden()
    {
        InputScene.Load();
        var canvas = InputScene.Add<Canvas>(Middle.x, Middle.y, typeof(RectTransform));
        var button = SceneFile.Add(canvas, "home", typeof(UINavButton)).GetComponent<UINavButton>();
        // Not single use, so two touches give two clicks; once hidden, its CanvasGroup alpha is 0
        // and a touch gives none.
        SceneFile.Set(button, "_isSingleUse", false);
        button.SetStateImmediate(NavButtonState.Visible);
        Play(0.1f);
        int clicks = 0;
        button.OnClickEvent += () => clicks++;

        PlayerInput.Touch(Middle, Vector2.zero);
        PlayerInput.Touch(Middle, Vector2.zero);
        Assert.Equal(2, clicks);
        button.SetState(NavButtonState.Hidden);
        Play(2f);
        PlayerInput.Touch(Middle, Vector2.zero);
        Assert.Equal(2, clicks);
        Assert.Equal(0f, button.GetComponent<CanvasGroup>().alpha, 2);
        AssertNoExceptions();
    }

    [Fact]
    public void SimpleButtonClicksWhenTheFingerLiftsOnItWhileInteractive()
    {
        InputScene.Load();
        var button = InputScene.Add<UISimpleButton>(Middle.x, Middle.y, typeof(Image));
        Play(0.1f);
        int clicks = 0;
        button.OnClickEvent += () => clicks++;

        PlayerInput.Touch(Middle, Vector2.zero);
        Assert.Equal(1, clicks);
        // A touch that moves 300 pixels before lifting does not click, and neither does one while
        // the button is not interactive; after 0.5 s its scale is back to one.
        PlayerInput.Touch(Middle, new Vector2(0f, 300f));
        button.IsInteractive = false;
        PlayerInput.Touch(Middle, Vector2.zero);
        Play(0.5f);
        Assert.Equal(1, clicks);
        Assert.Equal(Vector3.one, button.transform.localScale);
        AssertNoExceptions();
    }

    [Fact]
    public void LevelUIButtonCallsItsActionOnTapAndDimsWithoutOne()
    {
        InputScene.Load();
        var button = InputScene.Add<LevelUIButton>(Middle.x, Middle.y, typeof(Image));
        Play(0.1f);
        var group = button.GetComponent<CanvasGroup>();
        // With no action set it shows at alpha 0.35; Setup gives it an action, after which a tap
        // calls it and the alpha is 0.7.
        Assert.Equal(0.35f, group.alpha, 3);
        int clicks = 0;
        button.Setup(() => clicks++);

        PlayerInput.Touch(Middle, Vector2.zero);
        Assert.Equal(1, clicks);
        Assert.Equal(0.7f, group.alpha, 3);
        AssertNoExceptions();
    }
}
