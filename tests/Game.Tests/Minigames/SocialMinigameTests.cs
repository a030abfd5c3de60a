/*
 * Checks that the social minigame brings a new card after each like or reblog. The test taps a
 * button on the current card, waits a second and reads the next card.
 */
using Levels.Minigames.Social;
using Xunit;

public class SocialMinigameTests : GameTest
{
    [Fact]
    public void EachCardLikedOrReblogedBringsTheNextCard()
    {
        var game = MinigameScene.Build<SocialMinigame>();
        int interactions = 0;
        game.OnInteractionEvent += () => interactions++;
        game.StartGame();
        Play(1f);

        var first = MinigameScene.Part<SocialMinigameCard>(game, "_currentCard");
        Tap(MinigameScene.Part<SocialMinigameCardButton>(first, "_buttonHeart"));
        Play(1f);
        var second = MinigameScene.Part<SocialMinigameCard>(game, "_currentCard");
        Tap(MinigameScene.Part<SocialMinigameCardButton>(second, "_buttonRetweet"));
        // The count below stays at 2, so a second button on a card already answered adds nothing.
        Tap(MinigameScene.Part<SocialMinigameCardButton>(second, "_buttonHeart"));
        Play(1f);

        Assert.Equal(2, interactions);
        // Both answered cards are destroyed, which Unity's == null check reports as null.
        Assert.True(first == null && second == null);
        Assert.NotNull(MinigameScene.Part<SocialMinigameCard>(game, "_currentCard"));
        AssertNoExceptions();
    }
}
