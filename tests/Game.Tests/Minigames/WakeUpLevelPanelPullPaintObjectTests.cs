using Levels.WakeUp;
using UnityEngine;
using Xunit;

public class WakeUpLevelPanelPullPaintObjectTests : GameTest
{
    // The paint (a fifth of a unit square) pulls to the right, a quarter of the screen high at most: released past half way, it comes away.
    [Theory, InlineData(100f, false), InlineData(250f, true)]
    public void PaintPulledPastHalfWayComesAway(float pull, bool pulledAway)
    {
        var paint = MinigameScene.Build<WakeUpLevelPanelPullPaintObject>(p => MinigameScene.Box(MinigameScene.Part<Touchable>(p, "_touchable"), 0.2f, 0.2f), ui: false);
        bool complete = false;
        paint.OnCompleteAction += () => complete = true;
        var start = paint.transform.position;

        // The drag is 100 or 250 pixels: the first is released short of half way, the second past
        // it.
        PlayerInput.Drag(MinigameScene.Part<Touchable>(paint, "_touchable").gameObject, new Vector2(pull, 0f));
        Play(1f);

        Assert.Equal(pulledAway, complete);
        // When released short, the paint returns to its start. When pulled away, it stays at the
        // maximum pull.
        Assert.Equal(pulledAway ? WakeUpLevelPanelPullPaintObject.DRAG_VALUE_MAX : 0f, paint.transform.position.x - start.x, 3);
        AssertNoExceptions();
    }
}
