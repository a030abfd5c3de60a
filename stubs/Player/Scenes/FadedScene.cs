// Stand-in for the scene file of the Faded chapter (Unity engine's scene data): a day of theirs grown
// apart, panel by panel side by side (DayScenes): the year card (any touch ends it), the title, the
// alarm, the bathroom, work (her typing drawn in two frames), the tram home, dinner (reached through
// the level's "krish" camera move), the phone, mum (her panel on the phone's, reached through its
// "phone" fade; the reply that must come up: her visit) and the night, whose button is the level's
// end button. The sky is the day's until the tram home, then the night's. The toothbrush is touched
// on its picture. The level lists no nodes for a clock.
using Levels.Faded;
using UnityEngine;

public static class FadedScene
{
    public static void Finish(GameObject[] roots)
    {
        var level = SceneFile.Root<FadedLevel>(roots);
        var panels = DayScenes.Panels(level.ContentSequence, typeof(FadedLevelYearPanel), typeof(FadedLevelTitlePanel),
            typeof(FadedLevelPanelSleepingMorning), typeof(FadedLevelPanelBathroom), typeof(FadedLevelPanelWork),
            typeof(FadedLevelPanelTrainNight), typeof(FadedLevelPanelDinner), typeof(FadedLevelPanelPhone),
            typeof(FadedLevelPanelMom), typeof(FadedLevelPanelSleepingNight));
        ChapterScene.Custom(level.ContentSequence, "krish", 5);
        ChapterScene.Custom(level.ContentSequence, "phone", 7);
        PuzzleScenes.Point(level, "_nodesWithClockTransition", new ContentNode[0]);
        DayScenes.Skies(panels, 5);
        SceneFile.Set(level, "_applyBackgroundColors", true);
        ScreenFiles.TitleCard(panels[1]);
        DayScenes.Morning(panels[2]);
        DayScenes.Picture((Component)SceneFile.Get(panels[3], "_game"), 600f, 600f);
        for (int i = 0; i < 2; i++) SceneFile.Add((Component)SceneFile.Get(panels[4], "_typingBoiler"), "typing" + i);
        DayScenes.Meal(panels[6], "Pasta", "Wine");
        DayScenes.Phone(panels[7]);
        DayScenes.Mum(panels[8], "second");
        for (int i = 8; i < panels.Length; i++) panels[i].transform.position = Vector3.right * (i - 1);
        SceneFile.Set(panels[8], "_importantKey", "visit");
        DayScenes.Button(panels[9], level, "_endButton");
    }
}
