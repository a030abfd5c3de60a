using Levels.Minigames.Sexytime;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SexytimeMinigameTests : GameTest
{
    // The class adds nothing to the touch pad: a drag over it reports its moves, normalised to the pad
    // (from the frame the drag begins).
    [Fact]
    public void DraggingOverThePadReportsItsMoves()
    {
        var game = MinigameScene.Build<SexytimeMinigame>(g =>
        {
            // The pad is 500 pixels square and centred at the screen point (375, 667).
            g.GetComponent<RectTransform>().sizeDelta = new Vector2(500f, 500f);
            g.gameObject.AddComponent<Image>();
            g.transform.position = new Vector3(375f, 667f);
        });
        var moved = Vector2.zero;
        game.OnInteractionEvent += delta => moved += delta;

        // A drag of (100, -200) pixels over a 500 pixel pad reaches at most 0.2 across. The move
        // in the drag's first frame is not reported, so less may arrive. y stays at -2 times x.
        PlayerInput.Drag(game.gameObject, new Vector2(100f, -200f));

        Assert.InRange(moved.x, 0.15f, 0.2f);
        Assert.Equal(-2f * moved.x, moved.y, 3);
        AssertNoExceptions();
    }
}
