// Stand-in for the scene file of the Inspiration chapter (Unity engine's scene data): its panels in order,
// side by side, in a content sequence; the strips each scroller runs down, the push button's collider, the
// untidy things of the room (touched on their colliders), and the little paper drawn up on its collider,
// its outline boiling through its frames; the notepad's pictures and brush.
using Levels.Inspiration;
using UnityEngine;

public static class InspirationScene
{
    public static void Finish(GameObject[] roots)
    {
        var level = SceneFile.Root<InspirationLevel>(roots);
        var nodes = SceneFile.Sequence(ChapterScene.NewSequence(level),
            typeof(InspirationLevelTitlePanel), typeof(InspirationLevelHelpingPanel), typeof(InspirationLevelRoomPanel),
            typeof(InspirationLevelInspiredPanel), typeof(InspirationLevelFlorencePanel), typeof(InspirationLevelDrawingPanel));
        for (int i = 0; i < nodes.Length; i++) nodes[i].transform.localPosition = new Vector3(2f * i, 0f, 0f);
        PuzzleScenes.Point(level, "_endPanel", nodes[5].GetComponent<InspirationLevelDrawingPanel>());

        foreach (var scroller in level.GetComponentsInChildren<ContentScroller>())
        {
            ((Component)SceneFile.Get(scroller, "_endRegion")).transform.localPosition = new Vector3(0f, -1f, 0f);
        }
        var push = (Component)SceneFile.Get(nodes[1].GetComponent<InspirationLevelHelpingPanel>(), "_pushPuzzle");
        ((Component)SceneFile.Get(push, "_button")).gameObject.AddComponent<BoxCollider2D>();

        for (int i = 0; i < 2; i++)
        {
            var thing = SceneFile.Add(nodes[2].GetComponent<InspirationLevelRoomPanel>(), "thing" + i, typeof(InspirationLevelRoomObject));
            foreach (var messy in (GameObject[])SceneFile.Get(thing.GetComponent<InspirationLevelRoomObject>(), "_messy"))
            {
                messy.AddComponent<Touchable>();
                messy.AddComponent<BoxCollider2D>();
            }
        }
        var paper = SceneFile.Get(nodes[4].GetComponent<InspirationLevelFlorencePanel>(), "_paper");
        ((Component)SceneFile.Get(paper, "_touchableSmall")).gameObject.AddComponent<BoxCollider2D>();
        var boiler = (Component)SceneFile.Get(paper, "_smallBoiler");
        PuzzleScenes.Dream((Puzzles.Dream.DreamPuzzle)SceneFile.Get(nodes[5].GetComponent<InspirationLevelDrawingPanel>(), "_notepadPuzzle"));
        for (int i = 0; i < 2; i++) SceneFile.Add(boiler, "frame" + i, typeof(SpriteRenderer));
    }
}
