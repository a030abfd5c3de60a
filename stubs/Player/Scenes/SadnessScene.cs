// Stand-in for the scene file of the Sadness chapter (Unity engine's scene data): a timed title
// node that waits for the start button, the clock that waits for the next button, then mum's
// call, whose nav button is the chapter's end button; the panels side by side a unit apart, each
// button at the foot of its panel, the clock touched on a circle the size of its face, the call
// on a canvas of its own with its button touched on its picture.
using Levels.Sadness;
using Renmelor.CSM;
using UnityEngine;
using UnityEngine.UI;

public static class SadnessScene
{
    public static void Finish(GameObject[] roots)
    {
        var level = SceneFile.Root<SadnessLevel>(roots);
        var sequence = (ContentSequence)SceneFile.Get(level, "_contentSequence");
        var nodes = SceneFile.Sequence(sequence, typeof(BasicTimedContent), typeof(SadnessLevelClockPanel), typeof(SadnessLevelCallPanel));
        for (int i = 0; i < nodes.Length; i++) nodes[i].transform.position = Vector3.right * i;
        ChapterScene.Manual(sequence, 0, 1);
        var clock = nodes[1].GetComponent<SadnessLevelClockPanel>();
        ((Component)SceneFile.Get(clock, "_clock")).gameObject.AddComponent<CircleCollider2D>().radius = 0.15f;
        var call = nodes[2].GetComponent<SadnessLevelCallPanel>();
        PuzzleScenes.Point(call, "_navButton", SceneFile.Get(level, "_endButton"));
        foreach (var (button, node) in new[] { (SceneFile.Get(level, "_startButton"), 0), (SceneFile.Get(clock, "_nextButton"), 1), (SceneFile.Get(level, "_nextButton"), 1), (SceneFile.Get(level, "_endButton"), 2) })
        {
            ((Component)button).transform.position = nodes[node].transform.position + Vector3.down * 0.35f;
        }
        ChapterScene.WorldCanvas(call);
        var callButton = ((Component)SceneFile.Get(call, "_callButton")).gameObject.AddComponent<Image>();
        callButton.rectTransform.sizeDelta = new Vector2(200f, 200f);
    }
}
