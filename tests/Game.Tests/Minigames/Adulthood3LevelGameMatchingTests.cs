/*
 * Builds the matching minigame alone, its cell grid halved and shifted on screen, then taps cells:
 * two with the same icon make a solved selection, while a mismatched pair sets the animating state
 * and is deselected before play resumes.
 */
using System.Collections.Generic;
using System.Linq;
using Levels.Adulthood3;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Adulthood3LevelGameMatchingTests : GameTest
{
    /// <summary>
    /// Returns the built, started game and its private cell list; the setup callback gives the
    /// template cell an image and a 256 by 256 size and places the grid before StartGame runs.
    /// </summary>
    private static Adulthood3LevelGameMatching StartedGame(out List<Adulthood3LevelGameMatchingCell> cells)
    {
        // The cells' grid at half scale on the screen (its canvas scaler's), each cell its image a grid step square.
        var game = MinigameScene.Build<Adulthood3LevelGameMatching>(g =>
        {
            var template = MinigameScene.Part<Adulthood3LevelGameMatchingCell>(g, "_templateCell");
            template.gameObject.AddComponent<Image>();
            ((RectTransform)template.transform).sizeDelta = new Vector2(256f, 256f);
            g.transform.localScale = Vector3.one * 0.5f;
            g.transform.localPosition = new Vector3(-192f, -384f);
        });
        cells = MinigameScene.Part<List<Adulthood3LevelGameMatchingCell>>(game, "_cells");
        game.StartGame();
        return game;
    }

    [Fact]
    public void TappingTwoCellsWithTheSameIconMatchesThem()
    {
        var game = StartedGame(out var cells);
        int matches = 0;
        game.OnSelectionSolved += () => matches++;

        foreach (var icon in new[] { Adulthood3LevelGameMatchingCell.Icon.Circle, Adulthood3LevelGameMatchingCell.Icon.Hexagon })
        {
            // Take(2) picks the first two cells with this icon; the test relies on each of these
            // icons having at least two cells.
            var pair = cells.Where(c => c.CurrentIcon == icon).Take(2).ToArray();
            Tap(pair[0]);
            Tap(pair[1]);
            Play(0.3f);
        }

        Assert.Equal(28, cells.Count);
        Assert.Equal(2, matches);
        Assert.Equal(Adulthood3LevelGameMatching.State.Interactive, game.CurrentState);
        AssertNoExceptions();
    }

    [Fact]
    public void AWrongPairIsShakenAndLetGo()
    {
        var game = StartedGame(out var cells);
        int matches = 0;
        game.OnSelectionSolved += () => matches++;
        var first = cells[0];
        var other = cells.First(c => c.CurrentIcon != first.CurrentIcon);

        Tap(first);
        Tap(other);
        // Right after the second tap the game is animating; 0.4 seconds later the shake is over
        // and input is back.
        Assert.Equal(Adulthood3LevelGameMatching.State.Animating, game.CurrentState);
        Play(0.4f);

        Assert.Equal(0, matches);
        Assert.False(first.Selected || other.Selected);
        Assert.Equal(Adulthood3LevelGameMatching.State.Interactive, game.CurrentState);
    }
}
