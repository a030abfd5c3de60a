// Stand-in for the scene file of the third Adulthood chapter (Unity engine's scene data): her day in
// order — the title (its time text), the alarms, brushing, the phone on the tram, work, mum's call and
// talk (reached through the "phone" transition), dinner in bed and the night, whose nav button is the
// chapter's end button; the level spaces its panels out and the flip clock counts to the times some
// panels show. The panels' content and touched games sit on canvases; mum speaks the first
// conversation. The alarm carries its debugger, the level its (empty) skips.
using Levels.Adulthood3;
using Levels.Minigames.MomTalking;
using Levels.Minigames.PhoneAnswering;
using Levels.Minigames.Social;
using Levels.Minigames.Toothbrush;
using Levels.Minigames.Work;
using UnityEngine;

public static class Adulthood3Scene
{
    public static void Finish(GameObject[] roots)
    {
        var level = SceneFile.Root<Adulthood3Level>(roots);
        var sequence = (ContentSequence)SceneFile.Get(level, "_contentSequence");
        var nodes = SceneFile.Sequence(sequence,
            typeof(Adulthood3LevelTitlePanel), typeof(Adulthood3LevelPanelSleepingMorning), typeof(Adulthood3LevelPanelBathroom),
            typeof(Adulthood3LevelPanelTrain), typeof(Adulthood3LevelPanelWork), typeof(Adulthood3LevelPanelPhone),
            typeof(Adulthood3LevelPanelMom), typeof(Adulthood3LevelPanelBed), typeof(Adulthood3LevelPanelSleepingNight));
        var panels = System.Array.ConvertAll(nodes, n => n.GetComponent<AbstractAdulthood3LevelPanel>());
        PuzzleScenes.Point(level, "_panels", panels);
        foreach (var panel in panels)
        {
            if (panel is AbstractAdulthood3LevelInteractivePanel) ChapterScene.OnCanvas<RectTransform>(panel, "_contentContainer");
        }
        foreach (var (i, hour) in new[] { (2, 7), (4, 9), (8, 23) }) SceneFile.Set(panels[i], "_clockTime", new ToggleVector2 { enabled = true, value = new Vector2(hour, 30) });
        ChapterScene.Custom(sequence, "phone", 5);
        PuzzleScenes.Point(panels[8], "_navButton", SceneFile.Get(level, "_endButton"));
        SceneFile.Add(ChapterScene.Canvas(panels[0]), "time", typeof(UnityEngine.UI.Text), typeof(Adulthood3LevelTimeText));

        var alarm = ChapterScene.OnCanvas<Adulthood3LevelGameAlarm>(panels[1], "_alarm");
        alarm.gameObject.AddComponent<Adulthood3LevelGameAlarmDebugger>();
        ChapterScene.Frames(((GameObject)SceneFile.Get(panels[1], "_framesParent")).transform, 3);
        ChapterScene.OnCanvas<ToothbrushMinigame>(panels[2], "_game");
        ChapterScene.OnCanvas<SocialMinigame>(panels[3], "_game");
        ChapterScene.OnCanvas<WorkMinigame>(panels[4], "_workGame");
        ChapterScene.OnCanvas<PhoneAnsweringMinigame>(panels[5], "_phoneGame");
        SceneFile.Set(ChapterScene.OnCanvas<MomTalkingMinigame>(panels[6], "_game"), "_levelLocKey", "first");
        ChapterScene.Meal((Component)SceneFile.Get(panels[7], "_game"), "Noodles", "Tea");

        var skips = SceneFile.Add(level, "skips", typeof(Adulthood3LevelSkips)).GetComponent<Adulthood3LevelSkips>();
        PuzzleScenes.Point(skips, "_contentSequence", sequence);
        PuzzleScenes.Point(skips, "_alarm", alarm);
    }
}
