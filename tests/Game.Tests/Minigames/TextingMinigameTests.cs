using Levels.Minigames.Texting;
using Xunit;

public class TextingMinigameTests : GameTest
{
    private static TextingMinigame StartedGame(out UISimpleButton emoji, out UISimpleButton send)
    {
        var game = MinigameStage.Build<TextingMinigame>();
        emoji = MinigameStage.Part<TextingMinigameEmojiButton[]>(game, "_emojiButtons")[0];
        send = MinigameStage.Part<UISimpleButton>(game, "_sendButton");
        game.StartGame();
        Play(2.2f);
        return game;
    }

    [Fact]
    public void EmojisTypedAfterHisMessageAreSent()
    {
        var game = StartedGame(out var emoji, out var send);
        int sent = 0;
        game.OnInteractionEvent += () => sent++;

        for (int message = 0; message < 3; message++)
        {
            Tap(emoji);
            Tap(send);
            Play(2.5f);
        }

        Assert.Equal(3, sent);
        AssertNoExceptions();
    }

    [Fact]
    public void AnEmptyMessageIsNotSentAndAFullOneTakesNoMoreEmojis()
    {
        var game = StartedGame(out var emoji, out var send);
        int sent = 0;
        game.OnInteractionEvent += () => sent++;

        Tap(send);
        for (int i = 0; i < 5; i++) Tap(emoji);

        Assert.Equal(0, sent);
        Assert.Equal(TextingMinigameAbstractBubble.MAX_EMOJI_COUNT, MinigameStage.Part<TextingMinigameBubbleHer>(game, "_currentHer").EmojiCount);
    }
}
