using Levels.Minigames.Social;
using Xunit;

public class SocialMinigameTests : GameTest
{
    [Fact]
    public void EachCardLikedOrReblogedBringsTheNextCard()
    {
        var game = MinigameStage.Build<SocialMinigame>();
        int interactions = 0;
        game.OnInteractionEvent += () => interactions++;
        game.StartGame();
        Play(1f);

        var first = MinigameStage.Part<SocialMinigameCard>(game, "_currentCard");
        Tap(MinigameStage.Part<SocialMinigameCardButton>(first, "_buttonHeart"));
        Play(1f);
        var second = MinigameStage.Part<SocialMinigameCard>(game, "_currentCard");
        Tap(MinigameStage.Part<SocialMinigameCardButton>(second, "_buttonRetweet"));
        Tap(MinigameStage.Part<SocialMinigameCardButton>(second, "_buttonHeart"));
        Play(1f);

        Assert.Equal(2, interactions);
        Assert.True(first == null && second == null);
        Assert.NotNull(MinigameStage.Part<SocialMinigameCard>(game, "_currentCard"));
        AssertNoExceptions();
    }
}
