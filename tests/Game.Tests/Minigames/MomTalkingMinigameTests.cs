/*
 * Runs the mom talking minigame inside the adulthood 3 level scene and checks its choice buttons.
 * StartedGame builds it with the level key "first", starts it and waits half a second. Choices
 * reads the choice array anew each time it is used.
 */
using Levels.Minigames.MomTalking;
using UnityEngine.UI;
using Xunit;

public class MomTalkingMinigameTests : GameTest
{
    private static MomTalkingMinigame StartedGame()
    {
        var game = MinigameScene.Build<MomTalkingMinigame>(g => SceneFile.Set(g, "_levelLocKey", "first"), "scene_adulthood3");
        game.StartGame();
        Play(0.5f);
        return game;
    }

    private static MomTalkingMinigameChoice[] Choices(MomTalkingMinigame game)
    {
        return MinigameScene.Part<MomTalkingMinigameChoice[]>(game, "_choices");
    }

    [Fact]
    public void ChoosingRepliesKeepsTheConversationGoingUntilItIsComplete()
    {
        var game = StartedGame();
        int replies = 0;
        game.OnInteractionEvent += () => replies++;

        // Four replies alternate the first and second choice, and each gets 1.5 seconds to play
        // out before the next tap.
        for (int i = 0; i < 4; i++)
        {
            Tap(Choices(game)[i % 2]);
            Play(1.5f);
        }
        // The test ends the game itself before counting.
        game.CompleteGame();

        Assert.Equal(4, replies);
        // Each choice shows the reply in Chinese over the player's language, in brackets.
        Assert.All(Choices(game), c => Assert.Matches(@"^\(\w.+\)$", MinigameScene.Part<Text>(c, "_bottom").text));
        Assert.All(Choices(game), c => Assert.NotEmpty(MinigameScene.Part<Text>(c, "_top").text));
        AssertNoExceptions();
    }

    [Fact]
    public void AForcedKeyIsAmongTheNextChoices()
    {
        var game = StartedGame();
        const string key = "minigame/mom/first/boyfriend";
        // Each of six rounds forces the key and taps the first choice, and the key's display count
        // must rise by exactly one every time.
        for (int i = 0; i < 6; i++)
        {
            int shown = game.GetKeyDisplayCount(key);
            game.ForceKey(key);
            Tap(Choices(game)[0]);
            Play(1.2f);
            Assert.Equal(shown + 1, game.GetKeyDisplayCount(key));
        }
    }
}
