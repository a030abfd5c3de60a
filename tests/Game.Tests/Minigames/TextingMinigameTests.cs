/*
 * Tests the texting minigame on a UI canvas. StartedGame lays out the chat, emoji and send panels,
 * hands back the first emoji key and the send button, starts the game and waits 2.2 seconds. The
 * tests then tap emoji and send and count the interaction events.
 */
using Levels.Minigames.Texting;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TextingMinigameTests : GameTest
{
    private static TextingMinigame StartedGame(out UISimpleButton emoji, out UISimpleButton send)
    {
        // The chat above, the emoji keys below it and the send button (its image) beside them.
        var game = MinigameScene.Build<TextingMinigame>(g =>
        {
            MinigameScene.Part<RectTransform>(g, "_bubblesPanel").localPosition = new Vector3(0f, 200f);
            MinigameScene.Part<RectTransform>(g, "_emojisPanel").localPosition = new Vector3(-75f, -400f);
            var sendButton = MinigameScene.Part<UISimpleButton>(g, "_sendButton");
            // Gives the send button a graphic for the canvas's GraphicRaycaster to hit.
            sendButton.gameObject.AddComponent<Image>();
            sendButton.transform.localPosition = new Vector3(250f, -400f);
        });
        emoji = MinigameScene.Part<TextingMinigameEmojiButton[]>(game, "_emojiButtons")[0];
        send = MinigameScene.Part<UISimpleButton>(game, "_sendButton");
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

        // Three rounds of one emoji and then send, each given 2.5 seconds, must send three
        // messages.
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

        // Tapping send on an empty message counts nothing.
        Tap(send);
        for (int i = 0; i < 5; i++) Tap(emoji);

        Assert.Equal(0, sent);
        // Five emoji taps leave the _currentHer bubble holding only MAX_EMOJI_COUNT.
        Assert.Equal(TextingMinigameAbstractBubble.MAX_EMOJI_COUNT, MinigameScene.Part<TextingMinigameBubbleHer>(game, "_currentHer").EmojiCount);
    }
}
