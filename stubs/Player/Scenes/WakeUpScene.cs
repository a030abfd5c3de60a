// Stand-in for the scene file of the Wake Up chapter (Unity engine's scene data): its panels in order, the title card on the first.
using Levels.WakeUp;
using UnityEngine;

public static class WakeUpScene
{
    public static void Finish(GameObject[] roots)
    {
        var level = SceneFile.Root<WakeUpLevel>(roots);
        var nodes = SceneFile.Sequence((ContentSequence)SceneFile.Get(level, "_contentSequence"),
            typeof(WakeUpLevelPanelTitle), typeof(WakeUpLevelPanelClock), typeof(WakeUpLevelPanelWindow),
            typeof(WakeUpLevelPanelPull), typeof(WakeUpLevelPanelPush), typeof(WakeUpLevelPanelStrip),
            typeof(WakeUpLevelPanelMoney));
        ScreenFiles.TitleCard(nodes[0].transform);
    }
}
