// Stand-in for the scene file of the Faded chapter (Unity engine's scene data): a faded day in order —
// the year card, the title, the alarms, brushing, work, mum's call and talk (reached through the
// "phone" transition), the phone on the tram, dinner and the night (reached through the level's
// "krish" pan), whose nav button is the chapter's end button. The panels' content and touched games
// sit on canvases; her typing at work boils through its frames; mum speaks the second conversation,
// one reply of which she makes sure to hear.
using Levels.Faded;
using Levels.Minigames.MomTalking;
using Levels.Minigames.PhoneAnswering;
using Levels.Minigames.Social;
using Levels.Minigames.Toothbrush;
using Levels.Minigames.Work;
using UnityEngine;

public static class FadedScene
{
    private const float PanelSpacing = 1.2f;

    public static void Finish(GameObject[] roots)
    {
        var level = SceneFile.Root<FadedLevel>(roots);
        var sequence = (ContentSequence)SceneFile.Get(level, "_contentSequence");
        var nodes = SceneFile.Sequence(sequence,
            typeof(FadedLevelYearPanel), typeof(FadedLevelTitlePanel), typeof(FadedLevelPanelSleepingMorning), typeof(FadedLevelPanelBathroom),
            typeof(FadedLevelPanelWork), typeof(FadedLevelPanelPhone), typeof(FadedLevelPanelMom), typeof(FadedLevelPanelTrainNight),
            typeof(FadedLevelPanelDinner), typeof(FadedLevelPanelSleepingNight));
        for (int i = 0; i < nodes.Length; i++)
        {
            nodes[i].transform.position = Vector3.down * PanelSpacing * i;
            var panel = nodes[i].GetComponent<AbstractFadedLevelInteractivePanel>();
            if (panel != null) ChapterScene.OnCanvas<RectTransform>(panel, "_contentContainer");
        }
        ChapterScene.Custom(sequence, "phone", 5);
        ChapterScene.Custom(sequence, "krish", 8);
        PuzzleScenes.Point(nodes[9].GetComponent<FadedLevelPanelSleepingNight>(), "_navButton", SceneFile.Get(level, "_endButton"));

        var morning = nodes[2].GetComponent<FadedLevelPanelSleepingMorning>();
        ChapterScene.OnCanvas<FadedLevelGameAlarm>(morning, "_alarm");
        ChapterScene.Frames(((GameObject)SceneFile.Get(morning, "_framesParent")).transform, 3);
        ChapterScene.OnCanvas<ToothbrushMinigame>(nodes[3].GetComponent<FadedLevelPanelBathroom>(), "_game");
        var work = nodes[4].GetComponent<FadedLevelPanelWork>();
        ChapterScene.OnCanvas<WorkMinigame>(work, "_workGame");
        ChapterScene.Frames((Component)SceneFile.Get(work, "_typingBoiler"), 2);
        ChapterScene.OnCanvas<PhoneAnsweringMinigame>(nodes[5].GetComponent<FadedLevelPanelPhone>(), "_phoneGame");
        var mom = nodes[6].GetComponent<FadedLevelPanelMom>();
        SceneFile.Set(ChapterScene.OnCanvas<MomTalkingMinigame>(mom, "_game"), "_levelLocKey", "second");
        SceneFile.Set(mom, "_importantKey", "visit");
        ChapterScene.OnCanvas<SocialMinigame>(nodes[7].GetComponent<FadedLevelPanelTrainNight>(), "_game");
        ChapterScene.Meal((Component)SceneFile.Get(nodes[8].GetComponent<FadedLevelPanelDinner>(), "_game"), "Noodles", "Tea");
    }
}
