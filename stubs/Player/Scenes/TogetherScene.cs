// Stand-in for the scene file of the Together chapter (Unity engine's scene data): a day of theirs,
// panel by panel side by side (DayScenes): the timed title, whose button is the level's start button;
// the alarm, breakfast, the morning tram (texting him her emojis, a heart and a smile), work,
// cooking, the movie, the drawing (reached through the level's "painting" camera move), sexytime
// and the night, whose button is the level's end button. The send button, the pan, the movie's
// button and the bed are touched on their pictures.
using Levels.Together;
using Renmelor.CSM;
using UnityEngine;

public static class TogetherScene
{
    public static void Finish(GameObject[] roots)
    {
        var level = SceneFile.Root<TogetherLevel>(roots);
        var sequence = (ContentSequence)SceneFile.Get(level, "_contentSequence");
        var panels = DayScenes.Panels(sequence, typeof(TogetherLevelTitlePanel), typeof(TogetherLevelPanelSleepingMorning),
            typeof(TogetherLevelPanelBreakfast), typeof(TogetherLevelPanelTrainMorning), typeof(TogetherLevelPanelWork),
            typeof(TogetherLevelPanelCooking), typeof(TogetherLevelPanelMovie), typeof(TogetherLevelPanelDrawing),
            typeof(TogetherLevelPanelSexytime), typeof(TogetherLevelPanelSleepingNight));
        panels[0].gameObject.AddComponent<BasicTimedContent>();
        ChapterScene.Manual(sequence, 0);
        ChapterScene.Custom(sequence, "painting", 6);
        DayScenes.Skies(panels, 8);
        DayScenes.Button(panels[0], level, "_startButton");
        ScreenFiles.TitleCard(panels[0]);
        DayScenes.Morning(panels[1]);
        DayScenes.Meal(panels[2], "Toast", "Coffee");
        var emojis = (Sprite[])SceneFile.Get(SceneFile.Get(panels[3], "_game"), "_emojiSprites");
        for (int i = 0; i < emojis.Length; i++) emojis[i].name = new[] { "heart", "smile" }[i];
        DayScenes.Picture((Component)SceneFile.Get(SceneFile.Get(panels[3], "_game"), "_sendButton"), 150f, 100f);
        DayScenes.Picture((Component)SceneFile.Get(panels[5], "_game"), 600f, 600f);
        DayScenes.Picture((Component)SceneFile.Get(SceneFile.Get(panels[6], "_game"), "_button"), 300f, 120f);
        PuzzleScenes.Dream((Puzzles.Dream.DreamPuzzle)SceneFile.Get(panels[7], "_puzzle"));
        DayScenes.Picture((Component)SceneFile.Get(panels[8], "_sexytimeGame"), 600f, 600f);
        DayScenes.Button(panels[9], level, "_endButton");
    }
}
