using Levels.Minigames.Painting;
using UnityEngine;
using Xunit;

public class PaintingMinigameTests : GameTest
{
    // A canvas (a quad with its mesh collider) painted through its input bridge; the strokes drive the
    // brush sound's volume and pitch (the brush shader itself is not run here).
    [Fact]
    public void AStrokeStartedOnTheCanvasPaintsIt()
    {
        var canvas = MinigameScene.Begin("Canvas", typeof(MeshCollider), typeof(PaintingMinigameInputBridge));
        // At half scale the quad spans -0.25 to 0.25. A touch at x -0.35 starts off the canvas,
        // and one at -0.2 lands on it.
        canvas.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        var game = canvas.GetComponent<PaintingMinigameInputBridge>().paintingMinigame;
        MinigameScene.Start(game);
        game.Dimensions = new Int2(100, 100);
        var camera = LevelCamera.Instance.Camera;

        PlayerInput.Touch(camera.WorldToScreenPoint(new Vector3(-0.35f, 0f)), new Vector2(300f, 0f));
        // A touch that starts off the canvas gives the brush no pitch.
        Assert.Equal(0f, game.SfxPitch);
        PlayerInput.Touch(camera.WorldToScreenPoint(new Vector3(-0.2f, 0f)), new Vector2(300f, 100f));
        Assert.True(game.SfxPitch > 0f && game.SfxVolume > 0f);
        Play(1f);
        // A second after the touch ends, the brush sound has faded to silence.
        Assert.Equal(0f, game.SfxVolume);
        AssertNoExceptions();
    }
}
