// Stand-in for the scene file of the Sadness chapter (Unity engine's scene data): a timed title
// node that waits for the start button, the clock that waits for the next button, then mum's
// call, whose nav button is the chapter's end button.
using Levels.Sadness;
using Renmelor.CSM;
using UnityEngine;

public static class SadnessScene
{
    public static void Finish(GameObject[] roots)
    {
        var level = SceneFile.Root<SadnessLevel>(roots);
        var sequence = (ContentSequence)SceneFile.Get(level, "_contentSequence");
        var nodes = SceneFile.Sequence(sequence, typeof(BasicTimedContent), typeof(SadnessLevelClockPanel), typeof(SadnessLevelCallPanel));
        ChapterScene.Manual(sequence, 0, 1);
        PuzzleScenes.Point(nodes[2].GetComponent<SadnessLevelCallPanel>(), "_navButton", SceneFile.Get(level, "_endButton"));
    }
}
