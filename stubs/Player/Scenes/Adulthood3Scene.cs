// Stand-in for the scene file of the Adulthood chapter (Unity engine's scene data): a day of hers
// alone, panel by panel (DayScenes; the level lays them side by side, where they already stand): the
// title, the alarm, the bathroom (its toothbrush touched on its picture), the tram, work, supper in
// bed, the phone, mum (her panel on the phone's, which she fades in over: "phone") and the night,
// whose button is the level's end button. Each panel after the alarm has its time, which the flip
// clock counts up to as the camera pans there.
using System.Linq;
using Levels.Adulthood3;
using UnityEngine;

public static class Adulthood3Scene
{
    public static void Finish(GameObject[] roots)
    {
        var level = SceneFile.Root<Adulthood3Level>(roots);
        var panels = DayScenes.Panels(level.ContentSequence, typeof(Adulthood3LevelTitlePanel), typeof(Adulthood3LevelPanelSleepingMorning),
            typeof(Adulthood3LevelPanelBathroom), typeof(Adulthood3LevelPanelTrain), typeof(Adulthood3LevelPanelWork),
            typeof(Adulthood3LevelPanelBed), typeof(Adulthood3LevelPanelPhone), typeof(Adulthood3LevelPanelMom),
            typeof(Adulthood3LevelPanelSleepingNight));
        PuzzleScenes.Point(level, "_panels", panels.Cast<AbstractAdulthood3LevelPanel>().ToArray());
        ChapterScene.Custom(level.ContentSequence, "phone", 6);
        DayScenes.Skies(panels, 5);
        SceneFile.Set(level, "_applyBackgroundColor", true);
        var times = new[] { new Vector2(7, 30), new Vector2(8, 15), new Vector2(9, 0), new Vector2(20, 0), new Vector2(21, 30), new Vector2(21, 45), new Vector2(23, 30) };
        for (int i = 0; i < times.Length; i++) SceneFile.Set(panels[i + 2], "_clockTime", new ToggleVector2 { enabled = true, value = times[i] });
        DayScenes.Morning(panels[1]);
        DayScenes.Picture((Component)SceneFile.Get(panels[2], "_game"), 600f, 600f);
        DayScenes.Meal(panels[5], "Noodles", "Tea");
        DayScenes.Phone(panels[6]);
        DayScenes.Mum(panels[7], "first");
        SceneFile.Set(panels[7], "_ignoreSpacing", true);
        for (int i = 7; i < panels.Length; i++) panels[i].transform.position = Vector3.right * (i - 1);
        DayScenes.Button(panels[8], level, "_endButton");
    }
}
