/*
 * Builds a bare clock minigame with a circle collider and drags a finger over its face, checking
 * that a clockwise half turn reports 0.5 of winding and sets the minutes and minute hand, and that
 * a non-interactable clock barely moves.
 */
using Levels.Minigames.AnalogClock;
using UnityEngine;
using Xunit;

public class AnalogClockMinigameTests : GameTest
{
    private const float Radius = 0.25f;

    // A clock face a quarter of the screen high; the finger goes round it from twelve to six o'clock.
    private static AnalogClockMinigame Clock()
    {
        return MinigameScene.Build<AnalogClockMinigame>(c => c.gameObject.AddComponent<CircleCollider2D>().radius = Radius, ui: false);
    }

    private static void HalfTurn(AnalogClockMinigame clock)
    {
        var camera = LevelCamera.Instance.Camera;
        Vector2 centre = camera.WorldToScreenPoint(clock.transform.position);
        // The radius in screen pixels is the distance from the centre to a point Radius above it,
        // cut to 80% so the touch stays inside the collider.
        float r = ((Vector2)camera.WorldToScreenPoint(clock.transform.position + Vector3.up * Radius) - centre).magnitude * 0.8f;
        PlayerInput.Touch(centre + new Vector2(0f, r), new Vector2(r, -r), new Vector2(-r, -r));
        Play(0.1f);
    }

    [Fact]
    public void TurningTheHandsClockwiseWindsTheClock()
    {
        var clock = Clock();
        float wound = 0f;
        clock.OnChangedEvent += delta => wound += delta;

        HalfTurn(clock);

        Assert.Equal(0.5f, wound, 3);
        Assert.Equal(33f, clock.Minutes, 1);
        Assert.Equal(360f - 33f * 6f, MinigameScene.Part<Transform>(clock, "_minuteHand").localEulerAngles.z, 1);
        AssertNoExceptions();
    }

    [Fact]
    public void AClockNoLongerInteractableIsNotWound()
    {
        var clock = Clock();
        clock.SetInteractable(false);

        HalfTurn(clock);

        Assert.Equal(0.05f, clock.TotalDelta, 3);
    }
}
