/*
 * Drags back and forth across the toothbrush pad, then checks the direction changes, the scrubbed
 * distance and the touch position.
 */
using Levels.Minigames.Toothbrush;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ToothbrushMinigameTests : GameTest
{
    [Fact]
    public void BrushingBackAndForthChangesDirectionAndScrubs()
    {
        var game = MinigameScene.Build<ToothbrushMinigame>(g =>
        {
            g.GetComponent<RectTransform>().sizeDelta = new Vector2(600f, 400f);
            g.gameObject.AddComponent<Image>();
            g.transform.position = new Vector3(375f, 667f);
        });
        int strokes = 0;
        float scrubbed = 0f;
        game.OnDirectionChange += () => strokes++;
        game.OnInteractionEvent += delta => scrubbed += Mathf.Abs(delta.x);

        // Three strokes of 240 pixels, right, left and right, make two turns.
        PlayerInput.Drag(game.gameObject, new Vector2(240f, 0f), new Vector2(-240f, 0f), new Vector2(240f, 0f));

        Assert.Equal(2, strokes);
        // On the 600 wide pad each stroke is 0.4 of its width, 1.2 in all, and the range allows a
        // little less.
        Assert.InRange(scrubbed, 1.1f, 1.2f);
        // Expected at the centre, even though the finger ends 240 to the right of where it began.
        Assert.Equal(new Vector2(0.5f, 0.5f), game.TouchPosition);
        AssertNoExceptions();
    }
}
