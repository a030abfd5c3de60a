/*
 * Tests the number matching work minigame. StartedGame builds and starts it and hands back its
 * cells list. One test taps four pairs of equal values, the other a pair of different values.
 */
using System.Collections.Generic;
using System.Linq;
using Levels.Minigames.Work;
using Xunit;

public class WorkMinigameTests : GameTest
{
    private static WorkMinigame StartedGame(out List<WorkMinigameCell> cells)
    {
        var game = MinigameScene.Build<WorkMinigame>();
        cells = MinigameScene.Part<List<WorkMinigameCell>>(game, "_cells");
        game.StartGame();
        Play(0.5f);
        return game;
    }

    [Fact]
    public void TappingTwoEqualNumbersMatchesThem()
    {
        var game = StartedGame(out var cells);
        int matches = 0;
        // As its panel does: the fourth match completes the game.
        game.OnSelectionSolved += () => { if (++matches == 4) game.CompleteGame(); };

        for (int i = 0; i < 4; i++)
        {
            // Picks the first two unsolved cells that share a value. First throws if no such pair
            // is left, which fails the test.
            var pair = cells.Where(c => !c.IsSolved).GroupBy(c => c.Value).First(g => g.Count() > 1).Take(2).ToArray();
            Tap(pair[0]);
            Tap(pair[1]);
            // Both cells are solved at once, before any time passes.
            Assert.True(pair[0].IsSolved && pair[1].IsSolved);
            Play(0.3f);
        }
        Play(1f);

        Assert.Equal(4, matches);
        Assert.All(cells, c => Assert.True(c.IsSolved));
        AssertNoExceptions();
    }

    [Fact]
    public void AWrongPairIsClearedUnsolved()
    {
        var game = StartedGame(out var cells);
        int matches = 0;
        game.OnSelectionSolved += () => matches++;
        var first = cells[0];
        // Takes any cell whose value differs from the first cell's.
        var other = cells.First(c => c.Value != first.Value);

        Tap(first);
        Tap(other);
        Play(0.4f);

        Assert.Equal(0, matches);
        // 0.4 seconds after a wrong pair, neither cell is solved or still selected, and no match
        // was counted.
        Assert.False(first.IsSolved || other.IsSolved || first.IsSelected || other.IsSelected);
    }
}
