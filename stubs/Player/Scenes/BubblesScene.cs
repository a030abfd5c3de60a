// Stand-in for the scene file of the Bubbles chapter (Unity engine's scene data): the year card on
// top, then three frames down the scroller, each with its chat of bubbles whose two jigsaws (pieces
// pushed out of place and turned, to be tapped round and merged; hidden once solved) come in turn, and
// the outro over the last frame with the final (kiss) jigsaw, the same, below the chat; the camera
// ends zoomed in on the kiss, the next button below it.
// The sequence pans from the year card to the first frame; the level walks its nodes from there.
// Each frame carries some of the chapter's decor behaviours.
using System;
using System.Linq;
using Levels.Bubbles;
using Puzzles.Jigsaw;
using UnityEngine;
using UnityEngine.UI;

public static class BubblesScene
{
    private const float PanelSpacing = 1.2f;

    public static void Finish(GameObject[] roots)
    {
        var level = SceneFile.Root<BubblesLevel>(roots);
        var frames = new[] { "_firstFrame", "_secondFrame", "_thirdFrame" }.Select(f => (BubblesLevelFrameGroup)SceneFile.Get(level, f)).ToArray();
        for (int i = 0; i < frames.Length; i++)
        {
            frames[i].transform.position = Vector3.down * PanelSpacing * (i + 1);
            foreach (var puzzle in frames[i].Puzzles()) Jigsaw(puzzle);
        }
        SceneFile.Set(frames[0], "_startVisible", true);
        Decor(frames[0], typeof(BubblesLevelHeadbob), typeof(BubblesLevelBubble));
        SceneFile.Add(frames[0], "hint", typeof(BubblesLevelHintText)).AddComponent<Text>();
        Decor(frames[1], typeof(BubblesLevelFrameZoomBehaviour), typeof(BubblesLevelTwinkle));
        SceneFile.Set(Decor(frames[1], typeof(BubblesLevelBubble)), "_triggerType", BubblesLevelBubble.TriggerType.Complete);
        PuzzleScenes.Point(Decor(frames[2], typeof(BubblesLevelSpriteChangeBehaviour)), "_puzzle", frames[2].Puzzles().First());

        var outro = (ContentNode)SceneFile.Get(level, "_outroNode");
        outro.gameObject.AddComponent<BubblesLevelOutro>();
        outro.transform.position = frames[2].transform.position;
        var final = (JigsawPuzzle)SceneFile.Get(level, "_finalPuzzle");
        final.transform.SetParent(outro.transform, false);
        final.transform.localPosition = Vector3.down * 0.3f;
        Jigsaw(final);
        var zoom = (CameraRegionComponent)SceneFile.Get(level, "_endCameraZoom");
        zoom.transform.position = final.transform.position;
        zoom.region.Size /= 2f;
        ((Component)SceneFile.Get(level, "_nextLevelButton")).transform.position = final.transform.position + Vector3.down * 0.18f;
        PuzzleScenes.Point(level, "_nodes", frames.Select(f => f.GetComponent<ContentNode>()).Concat(new[] { outro }).ToArray());

        var yearCard = (ContentNode)SceneFile.Get(level, "_yearCard");
        SceneFile.Sequence((ContentSequence)SceneFile.Get(level, "_contentSequence"), yearCard.gameObject, frames[0].gameObject);
        var scroller = (ContentScroller)SceneFile.Get(level, "_contentScroller");
        PuzzleScenes.Point(scroller, "_startRegion", SceneFile.Get(yearCard, "_cameraRegion"));
        PuzzleScenes.Point(scroller, "_endRegion", SceneFile.Get(frames[0].GetComponent<ContentNode>(), "_cameraRegion"));
    }

    // A jigsaw in a bubble: pieces pushed out of place and turned a quarter more each (tapped round and
    // merged together by the player), hidden once solved.
    private static void Jigsaw(JigsawPuzzle puzzle)
    {
        ChapterScene.PushedJigsaw(puzzle).gameObject.AddComponent<BubblesLevelHideJigsawBehaviour>();
        puzzle.rotationEnabled = puzzle.mergingEnabled = true;
        for (int i = 0; i < puzzle.Pieces.Length; i++) puzzle.Pieces[i].transform.localEulerAngles = new Vector3(0f, 0f, 90f * (i + 1));
    }

    // Decor behaviours on an object of their own in the frame; returns the last.
    private static Component Decor(BubblesLevelFrameGroup frame, params Type[] behaviours)
    {
        var decor = SceneFile.Add(frame, behaviours[0].Name, behaviours);
        return decor.GetComponent(behaviours[behaviours.Length - 1]);
    }

    private static JigsawPuzzle[] Puzzles(this BubblesLevelFrameGroup frame)
    {
        return (JigsawPuzzle[])SceneFile.Get(SceneFile.Get(frame, "_bubbleGroup"), "_puzzles");
    }
}
