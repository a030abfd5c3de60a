// Stand-in for the scene file of the Fight chapter (Unity engine's scene data): the intro on the left,
// scrolled across to the first phase, where her jigsaws and his self-solving answers (his pieces laid
// out as a jigsaw's, pushed out of place) take turns from left to right in their chat of bubbles
// (sprites); the second phase (her jigsaws racing his, in a chat of its own) where the first began; her
// and his midtros, each with its next button, below; then the two halves of the final jigsaw, to be put
// together, with the end button at their foot.
using Levels.Fight;
using Puzzles.AIJigsaw;
using Puzzles.Jigsaw;
using UnityEngine;

public static class FightScene
{
    private const float PanelSpacing = 1.2f;
    private const float PuzzleSpacing = 0.6f;

    public static void Finish(GameObject[] roots)
    {
        var level = SceneFile.Root<FightLevel>(roots);
        var one = (FightLevelPanelPhaseOne)SceneFile.Get(level, "_phaseOne");
        var two = (FightLevelPanelPhaseTwo)SceneFile.Get(level, "_phaseTwo");
        one.transform.position = two.transform.position = Vector3.right * PanelSpacing;
        var hers = (JigsawPuzzle[])SceneFile.Get(one, "_puzzles");
        var his = (AIJigsawPuzzle[])SceneFile.Get(one, "_hisPuzzles");
        for (int i = 0; i < hers.Length; i++)
        {
            ChapterScene.PushedJigsaw(hers[i]).transform.localPosition = Vector3.right * PuzzleSpacing * 2 * i;
            his[i].transform.localPosition = Vector3.right * PuzzleSpacing * (2 * i + 1);
            Spread(his[i].Pieces, 0.2f);
        }
        foreach (var puzzle in (JigsawPuzzle[])SceneFile.Get(two, "_herPuzzleTemplates")) ChapterScene.PushedJigsaw(puzzle);
        foreach (var puzzle in (AIJigsawPuzzle[])SceneFile.Get(two, "_hisPuzzleTemplates")) Spread(puzzle.Pieces, 0.2f);
        SceneFile.Set(two, "_winThreshold", 0.5f);
        foreach (var pool in new[] { SceneFile.Get(one, "_bubblePool"), SceneFile.Get(two, "_bubblePool") })
        {
            foreach (var template in new[] { "_hisBubbleTemplate", "_herBubbleTemplate" }) ((Component)SceneFile.Get(pool, template)).gameObject.AddComponent<SpriteRenderer>();
        }

        var scroller = (ContentScroller)SceneFile.Get(level, "_scroller");
        PuzzleScenes.Point(one, "_input", scroller);
        PuzzleScenes.Point(scroller, "_startRegion", SceneFile.Get(level, "_introCameraRegion"));
        PuzzleScenes.Point(scroller, "_endRegion", SceneFile.Get(one, "_cameraRegion"));
        SceneFile.Set(scroller, "_enabledOnStart", true);

        var midtros = new[] { "_midtroFlorence", "_midtroKrish" };
        for (int i = 0; i < midtros.Length; i++)
        {
            var midtro = SceneFile.Add(level, midtros[i].TrimStart('_'), typeof(ContentNode), typeof(FightLevelPanelMidtro));
            midtro.transform.position = Vector3.down * PanelSpacing * (i + 1);
            PuzzleScenes.Point(level, midtros[i], midtro.GetComponent<ContentNode>());
        }
        var compound = (FightLevelCompoundPuzzle)SceneFile.Get(level, "_jigsawPuzzle");
        compound.transform.position = Vector3.down * PanelSpacing * 3;
        var halves = PuzzleScenes.Halves(compound, 0.1f);
        foreach (var half in halves) half.PushPieces(0.1f);
        ((Component)SceneFile.Get(level, "_endLevelButton")).transform.position = compound.transform.position + Vector3.down * 0.42f;
        var audio = (Component)SceneFile.Get(two, "_audioSubscriber");
        PuzzleScenes.Point(audio, "_puzzles", hers);
        PuzzleScenes.Point(audio, "_aiPuzzles", his);
        PuzzleScenes.Point(audio, "_finalPuzzles", halves);
    }

    // His pieces as a jigsaw's: side by side, each size wide, in the solved picture where their solution
    // positions put them (the negated local position), and pushed out of place as hers are.
    private static void Spread(AIJigsawPuzzlePiece[] pieces, float size)
    {
        for (int i = 0; i < pieces.Length; i++)
        {
            var place = new Vector3((i - (pieces.Length - 1) / 2f) * size, 0f);
            ((Transform)SceneFile.Get(pieces[i], "_solutionPosition")).localPosition = -place;
            pieces[i].transform.localPosition = place + place.normalized * 0.15f;
        }
    }
}
