/*
 * Tests the push puzzle. Build gives its button a circle collider so touches reach it, puts the
 * character's end one unit to the right, and opens the puzzle. Presses made after StartPuzzle
 * carry the character past 0.9 and complete the puzzle. Presses made before the start are ignored,
 * and five presses are too few, so the character slides back near zero.
 */
using Puzzles.Push;
using UnityEngine;
using Xunit;

public class PushPuzzleTests : PuzzleTest
{
    private PushPuzzle Build()
    {
        var puzzle = Add<PushPuzzle>("PushPuzzle");
        Get<Component>(puzzle, "_button").gameObject.AddComponent<CircleCollider2D>();
        Get<Transform>(puzzle, "_characterEnd").localPosition = Vector3.right;
        Open(puzzle);
        return puzzle;
    }

    [Fact]
    public void PressingTheButtonTenTimesPushesTheCharacterToTheEnd()
    {
        var puzzle = Build();
        var button = Get<Component>(puzzle, "_button");
        puzzle.StartPuzzle();
        Play(1f);
        // Eleven touches are made, one more than the ten in the test's name.
        for (int i = 0; i < 11; i++) Touch(button);
        Play(1f);

        Assert.Equal(1, Completions);
        Assert.True(Get<Transform>(puzzle, "_character").position.x > 0.9f);
        AssertNoExceptions();
    }

    [Fact]
    public void TheButtonWaitsForTheStartAndTooFewPressesSlideBack()
    {
        var puzzle = Build();
        var button = Get<Component>(puzzle, "_button");
        // These presses come before StartPuzzle and must not count.
        for (int i = 0; i < 11; i++) Touch(button);
        puzzle.StartPuzzle();
        for (int i = 0; i < 5; i++) Touch(button);
        Play(5f);

        Assert.Equal(0, Completions);
        // After five seconds the character has slid back to below 0.05.
        Assert.True(Get<Transform>(puzzle, "_character").position.x < 0.05f);
    }
}
