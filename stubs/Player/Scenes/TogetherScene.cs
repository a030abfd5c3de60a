// Stand-in for the scene file of the Together chapter (Unity engine's scene data): a day together in
// order — the title (a timed node that shows the start button), the alarms, breakfast, texting on the
// tram, work, cooking, the movie, drawing (reached through the level's "painting" pan), the touch pad
// and the night, whose nav button is the chapter's end button. The touched games sit on canvases.
using Levels.Minigames.Sexytime;
using Levels.Minigames.Texting;
using Levels.Minigames.Work;
using Levels.Together;
using Renmelor.CSM;
using UnityEngine;

public static class TogetherScene
{
    private const float PanelSpacing = 1.2f;

    public static void Finish(GameObject[] roots)
    {
        var level = SceneFile.Root<TogetherLevel>(roots);
        var sequence = (ContentSequence)SceneFile.Get(level, "_contentSequence");
        var nodes = SceneFile.Sequence(sequence,
            typeof(TogetherLevelTitlePanel), typeof(TogetherLevelPanelSleepingMorning), typeof(TogetherLevelPanelBreakfast),
            typeof(TogetherLevelPanelTrainMorning), typeof(TogetherLevelPanelWork), typeof(TogetherLevelPanelCooking),
            typeof(TogetherLevelPanelMovie), typeof(TogetherLevelPanelDrawing), typeof(TogetherLevelPanelSexytime),
            typeof(TogetherLevelPanelSleepingNight));
        for (int i = 0; i < nodes.Length; i++) nodes[i].transform.position = Vector3.down * PanelSpacing * i;
        nodes[0].AddComponent<BasicTimedContent>();
        ChapterScene.Manual(sequence, 0);
        ChapterScene.Custom(sequence, "painting", 6);
        PuzzleScenes.Point(nodes[0].GetComponent<TogetherLevelTitlePanel>(), "_navButton", SceneFile.Get(level, "_startButton"));
        PuzzleScenes.Point(nodes[9].GetComponent<TogetherLevelPanelSleepingNight>(), "_navButton", SceneFile.Get(level, "_endButton"));

        var morning = nodes[1].GetComponent<TogetherLevelPanelSleepingMorning>();
        ChapterScene.OnCanvas<TogetherLevelGameAlarm>(morning, "_alarm");
        ChapterScene.Frames(((GameObject)SceneFile.Get(morning, "_framesParent")).transform, 3);
        ChapterScene.Meal((Component)SceneFile.Get(nodes[2].GetComponent<TogetherLevelPanelBreakfast>(), "_game"), "Toast", "Coffee");
        ChapterScene.OnCanvas<TextingMinigame>(nodes[3].GetComponent<TogetherLevelPanelTrainMorning>(), "_game");
        ChapterScene.OnCanvas<WorkMinigame>(nodes[4].GetComponent<TogetherLevelPanelWork>(), "_workGame");
        PuzzleScenes.Dream((Puzzles.Dream.DreamPuzzle)SceneFile.Get(nodes[7].GetComponent<TogetherLevelPanelDrawing>(), "_puzzle"));
        ChapterScene.OnCanvas<SexytimeMinigame>(nodes[8].GetComponent<TogetherLevelPanelSexytime>(), "_sexytimeGame");
    }
}
