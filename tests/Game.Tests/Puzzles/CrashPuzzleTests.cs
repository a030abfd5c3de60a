/*
 * Checks the first crash frame. Its picture starts blurred, grainy, distorted, panned, moved, spun
 * and doubled, and it clears and completes once both of its tuners reach the solution. The level
 * then moves on to another puzzle. The strip is built from two lists of tuner behaviours, and the
 * saved render texture is caught through the puzzle's event.
 */
using System;
using System.Linq;
using Colorful;
using Levels.Crash;
using Puzzles.Tuning;
using UnityEngine;
using Xunit;

public class CrashPuzzleTests : PuzzleTest
{
    // Turns a tuner dial by the drag that brings its value to the solution (or by the given part of a turn), held still before lifting.
    private static void Turn(VisualTuner tuner, float by = float.NaN)
    {
        // NaN means no amount was given, and the drag is then -Value / sensitivity units to the
        // right; for example, a value of 0.2 with sensitivity 2 gives a drag of 0.1 units to the
        // left.
        Drag(tuner, tuner.transform.position + Vector3.right * (float.IsNaN(by) ? -tuner.Value : by) / tuner.sensitivity, 3);
        Play(0.5f);
    }

    [Fact]
    public void TheFirstCrashFrameClearsOnceBothItsTunersAreOnTheSolution()
    {
        var level = Add<CrashLevel>("Crash");
        var tuners = PuzzleScenes.CrashStrip(level,
            new[] { typeof(BlurTunerBehaviour), typeof(DistortTunerBehaviour), typeof(PanTunerBehaviour), typeof(RadialMoveTunerBehaviour) },
            new[] { typeof(CompoundBlurTunerBehaviour), typeof(DoublePanTunerBehaviour), typeof(RotationOverTimeTunerBehaviour), typeof(SpinTunerBehaviour) });
        var puzzle = (CrashPuzzle)level.CurrentPuzzle;
        Texture frame = null;
        puzzle.OnRenderTextureSavedEvent += t => frame = t;
        Open(puzzle);
        Play(1f);

        var content = Get<TuningRenderContent>(puzzle, "_renderContent");
        var (blur, grain) = (Find<GaussianBlur>(), Find<GrainyBlur>());
        // Each reading must start above 0.05 and fall below it once the puzzle is solved; the
        // second renderer counts as 1 while it is active.
        Func<float>[] effects =
        {
            () => blur.Amount, () => grain.Radius, () => content.Renderer.material.GetFloat("_Distortion"), () => Mathf.Abs(content.panSpeed),
            () => content.radius, () => content.spinSpeed, () => content.secondRenderer.gameObject.activeSelf ? 1f : 0f,
        };
        Assert.All(effects, e => Assert.True(e() > 0.05f));
        Assert.True(content.Renderer.material.GetFloat("_Rotation") > 0f);

        // The first tuner goes to the solution and the second only part way, so the puzzle must
        // stay incomplete.
        Turn(tuners[0]);
        Turn(tuners[1], 0.4f);
        Assert.Equal(0, Completions);

        Turn(tuners[1]);
        Assert.Equal(1, Completions);
        Assert.All(effects, e => Assert.True(e() < 0.05f));
        Assert.NotNull(frame);
        Play(1f);
        // After a second, the level's current puzzle must be a different one that has already
        // started.
        Assert.True(level.CurrentPuzzle.Started && level.CurrentPuzzle != puzzle);
        AssertNoExceptions();
    }
}
