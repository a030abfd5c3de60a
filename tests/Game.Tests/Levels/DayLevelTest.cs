using System.Collections.Generic;
using System.Linq;
using Levels.Minigames.Food;
using Levels.Minigames.MomTalking;
using Levels.Minigames.PhoneAnswering;
using Levels.Minigames.Social;
using Levels.Minigames.Toothbrush;
using Levels.Minigames.Work;
using UnityEngine;
using Xunit;

/// <summary>
/// Base of the tests of the chapters told as one day (Together, Faded, Adulthood): their panels'
/// minigames played as a player does, each once its panel is reached.
/// </summary>
public abstract class DayLevelTest : LevelPlaythroughTest
{
    /// <summary>Snoozes the alarm each time it rings, until the morning panel completes.</summary>
    protected static void Snooze<T>() where T : Component
    {
        var panel = Reach<T>();
        // The alarm is tapped once every 1.2 s. The check for the node's end comes before each
        // tap.
        Repeat(panel, 1.2f, () => Tap(Field<Component>(panel, "_alarm")));
    }

    /// <summary>Takes a bite of each dish (or a sip), the bites apart.</summary>
    protected static void Eat<T>() where T : Component
    {
        // The dishes are gathered once. Each is tapped 0.3 s after the one before.
        foreach (var dish in Field<FoodMinigame>(Reach<T>(), "_game").GetComponentsInChildren<FoodMinigameItem>())
        {
            Play(0.3f);
            Tap(dish);
        }
    }

    /// <summary>Taps four pairs of equal numbers, each once the numbers are up.</summary>
    protected static void Match<T>() where T : Component
    {
        var cells = Field<List<WorkMinigameCell>>(Field<WorkMinigame>(Reach<T>(), "_workGame"), "_cells");
        for (int i = 0; i < 4; i++)
        {
            Play(0.5f);
            // Of the unsolved cells, the first value held by two or more is taken, and two of
            // those cells are tapped. If no value repeats, First throws.
            foreach (var cell in cells.Where(c => !c.IsSolved).GroupBy(c => c.Value).First(g => g.Count() > 1).Take(2)) Tap(cell);
        }
    }

    /// <summary>Brushes back and forth until the bathroom panel completes.</summary>
    protected static void Brush<T>() where T : Component
    {
        var panel = Reach<T>();
        var brush = Field<ToothbrushMinigame>(panel, "_game").gameObject;
        // A pause of 0 makes the strokes come back to back.
        Repeat(panel, 0f, () => PlayerInput.Drag(brush, new Vector2(240f, 0f), new Vector2(-240f, 0f)));
    }

    /// <summary>Likes each card as it comes, until the tram panel completes.</summary>
    protected static void Scroll<T>() where T : Component
    {
        var panel = Reach<T>();
        // The current card is re-read before every like, since it changes after each one.
        Repeat(panel, 1f, () => Tap(Field<Component>(Field<SocialMinigameCard>(Field<SocialMinigame>(panel, "_game"), "_currentCard"), "_buttonHeart")));
    }

    /// <summary>Answers the phone, then replies to mum until her panel completes.</summary>
    protected static void CallMum<TPhone, TMum>() where TPhone : Component where TMum : Component
    {
        Tap(Field<UISimpleButton>(Field<PhoneAnsweringMinigame>(Reach<TPhone>(), "_phoneGame"), "_answerButton"));
        var mum = Reach<TMum>();
        // Mum's first choice is always the one tapped.
        Repeat(mum, 1.5f, () => Tap(Field<MomTalkingMinigameChoice[]>(Field<MomTalkingMinigame>(mum, "_game"), "_choices")[0]));
    }

    /// <summary>Waits the pause, then plays the move, again and again until the panel's node completes (no move after that).</summary>
    protected static void Repeat(Component panel, float pause, System.Action move)
    {
        // The panel must carry a ContentNode. Completion is checked after each pause and before
        // each move, so no move follows it. More than 40 moves fails the test.
        for (int i = 0; ; i++)
        {
            Play(pause);
            if (panel.GetComponent<ContentNode>().CurrentState == ContentNode.State.Complete) return;
            Assert.True(i < 40, panel.name + " never completes");
            move();
        }
    }
}
