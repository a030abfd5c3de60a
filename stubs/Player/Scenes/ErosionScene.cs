// Stand-in for the scene file of the Erosion chapter (Unity engine's scene data): its panels in
// order in their sequence, side by side a unit apart, each next button at the foot of its panel and
// each clock touched on a circle the size of its face; the last panel's next button is the
// chapter's end button, and that panel holds the animator that poses Krish's animators.
using Levels.Erosion;
using Levels.Minigames.AnalogClock;
using UnityEngine;

public static class ErosionScene
{
    public static void Finish(GameObject[] roots)
    {
        var level = SceneFile.Root<ErosionLevel>(roots);
        var panels = new[] { typeof(ErosionLevelIntroPanel), typeof(ErosionLevelDeskPanel), typeof(ErosionLevelThemPanel), typeof(ErosionLevelKrishPanel) };
        var nodes = SceneFile.Sequence(ChapterScene.NewSequence(level), panels);
        var krish = nodes[3].GetComponent<ErosionLevelKrishPanel>();
        PuzzleScenes.Point(krish, "_nextButton", SceneFile.Get(level, "_endLevelButton"));
        PuzzleScenes.Dream((Puzzles.Dream.DreamPuzzle)SceneFile.Get(krish, "_puzzle"));
        SceneFile.Add(krish, "krishAnimator", typeof(ErosionLevelKrishPanelAnimator));
        for (int i = 0; i < nodes.Length; i++)
        {
            nodes[i].transform.position = Vector3.right * i;
            ((Component)SceneFile.Get(nodes[i].GetComponent(panels[i]), "_nextButton")).transform.position = nodes[i].transform.position + Vector3.down * 0.35f;
            foreach (var clock in nodes[i].GetComponentsInChildren<AnalogClockMinigame>()) clock.gameObject.AddComponent<CircleCollider2D>().radius = 0.15f;
        }
    }
}
