// Stand-in for the puzzles' parts in the game's scene files (Unity engine's scene data): what a scene
// lays out under a puzzle beyond its filled fields, with the values its designer set. A level scene
// holding one of these puzzles lays it out with these.
using System;
using System.Collections;
using System.Linq;
using Puzzles.Art;
using Puzzles.Dial;
using Puzzles.Dream;
using Levels.Crash;
using Puzzles.Jigsaw;
using Puzzles.Math;
using Puzzles.Photo;
using Puzzles.Tuning;
using UnityEngine;
using UnityEngine.UI;

public static class PuzzleScenes
{
    /// <summary>Points a filled field at other objects of the scene: the children filled in for it (and not kept) go.</summary>
    public static void Point(Component target, string field, object value)
    {
        var old = SceneFile.Get(target, field);
        SceneFile.Set(target, field, value);
        var kept = (value as IEnumerable ?? new[] { value }).Cast<object>().ToList();
        foreach (var filled in (old as IEnumerable ?? new[] { old }).Cast<object>().Where(o => !kept.Contains(o)))
        {
            var go = filled as GameObject ?? (filled as Component)?.gameObject;
            if (go != null && go.transform.parent == target.transform) UnityEngine.Object.DestroyImmediate(go);
        }
    }

    /// <summary>
    /// A jigsaw's pieces side by side in the solved picture, each size wide: a box collider of that size,
    /// its solution child at the picture's centre, the pieces beside it its neighbours.
    /// </summary>
    public static void Jigsaw(JigsawPuzzle puzzle, float size)
    {
        var pieces = puzzle.Pieces;
        for (int i = 0; i < pieces.Length; i++)
        {
            var place = new Vector3((i - (pieces.Length - 1) / 2f) * size, 0f);
            pieces[i].transform.localPosition = place;
            ((Transform)SceneFile.Get(pieces[i], "_solutionChild")).localPosition = -place;
            pieces[i].gameObject.AddComponent<BoxCollider2D>().size = Vector2.one * size;
            int index = i;
            SceneFile.Set(pieces[i], "_neighbors", pieces.Where((p, j) => Math.Abs(index - j) == 1).ToList());
        }
    }

    /// <summary>A compound puzzle's two jigsaws (Half0, Half1), one above the other, each laid out as Jigsaw does.</summary>
    public static JigsawPuzzle[] Halves(AbstractPuzzle compound, float size)
    {
        var halves = new[] { 0.25f, -0.25f }.Select((y, i) =>
        {
            var half = SceneFile.Add(compound, "Half" + i, typeof(JigsawPuzzle)).GetComponent<JigsawPuzzle>();
            half.transform.localPosition = new Vector3(0f, y);
            Jigsaw(half, size);
            return half;
        }).ToArray();
        Point(compound, "_puzzles", halves);
        return halves;
    }

    /// <summary>
    /// A dial puzzle with the frame renderer its scene picks and its dials: rows one above the other on
    /// a canvas-scaled input (a unit a canvas pixel), each turning over a domain of one and touched on a
    /// box the screen's width.
    /// </summary>
    public static void Dial(DialPuzzle puzzle, Type renderer, int dials)
    {
        Point(puzzle, "_dialPuzzleRenderer", SceneFile.Add(puzzle, renderer.Name, renderer).GetComponent(renderer));
        var input = (DialPuzzleInput)SceneFile.Get(puzzle, "_dialPuzzleInput");
        input.transform.localScale = Vector3.one * 0.0005f;
        var rows = Enumerable.Range(0, dials).Select(i =>
        {
            var row = SceneFile.Add(input, "Dial" + i, typeof(DialPuzzleInputRow));
            row.transform.localPosition = new Vector3(0f, 200f * (1 - i));
            ((Component)SceneFile.Get(row.GetComponent<DialPuzzleInputRow>(), "_touchable")).gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1125f, 150f);
            return row.GetComponent<DialPuzzleInputRow>();
        }).ToArray();
        Point(input, "_dials", rows);
        SceneFile.Set(input, "_domains", rows.Select(r => 1f).ToArray());
    }

    /// <summary>
    /// The crash strip's puzzles: its render camera with the blurs the tuners drive, and in each puzzle
    /// its picture quad and one tuner dial a list of behaviours, the dials side by side under the
    /// picture, each under its fader (Tuner0, Tuner1...) as the "Dial" the fader looks for, with a box
    /// to touch and its own renderer, starting 0.3 off the solution.
    /// </summary>
    public static VisualTuner[] CrashStrip(CrashLevel level, params Type[][] dials)
    {
        var camera = ((Component)SceneFile.Get(level, "_renderTexture")).gameObject;
        foreach (var effect in new[] { typeof(Colorful.GaussianBlur), typeof(Colorful.GrainyBlur), typeof(TuningBlurBehaviourHandler) }) camera.AddComponent(effect);
        var tuners = new System.Collections.Generic.List<VisualTuner>();
        foreach (var puzzle in (CrashPuzzle[])SceneFile.Get(level, "_puzzles"))
        {
            SceneFile.Add(puzzle, "Quad", typeof(MeshRenderer));
            for (int i = 0; i < dials.Length; i++)
            {
                var fader = SceneFile.Add(puzzle, "Tuner" + i, typeof(VisualTunerFader));
                fader.transform.localPosition = new Vector3((i - (dials.Length - 1) / 2f) * 0.25f, -0.3f);
                var dial = SceneFile.Add(fader.transform, "Dial", new[] { typeof(VisualTuner), typeof(MeshRenderer), typeof(BoxCollider) }.Concat(dials[i]).ToArray());
                dial.GetComponent<BoxCollider>().size = Vector3.one * 0.2f;
                var tuner = dial.GetComponent<VisualTuner>();
                Point(tuner, "tunerRenderer", dial.GetComponent<MeshRenderer>());
                tuner.initialValue = 0.3f;
                tuners.Add(tuner);
            }
        }
        return tuners.ToArray();
    }

    /// <summary>A paint-to-reveal puzzle's art: its pictures 256 pixels square (the canvas takes their size) and a round brush a quarter as wide.</summary>
    public static void Dream(DreamPuzzle puzzle)
    {
        SceneFile.Set(puzzle, "_beforeTexture", new Texture2D(256, 256));
        SceneFile.Set(puzzle, "_afterTexture", new Texture2D(256, 256));
        var brush = new Texture2D(64, 64);
        for (int y = 0; y < 64; y++)
        {
            for (int x = 0; x < 64; x++) brush.SetPixel(x, y, new Color(1f, 1f, 1f, new Vector2(x - 31.5f, y - 31.5f).magnitude < 32f ? 1f : 0f));
        }
        SceneFile.Set(puzzle, "_brushTexture", brush);
    }

    /// <summary>A collage puzzle on its canvas (a unit a canvas pixel): the paper above, the two swatches below it.</summary>
    public static void Collage(ArtPuzzle puzzle)
    {
        ((RectTransform)SceneFile.Get(puzzle, "_collageRegion")).localPosition = new Vector3(0f, 300f);
        var swatches = (ArtPuzzleSwatch[])SceneFile.Get(puzzle, "_swatches");
        swatches[0].transform.localPosition = new Vector3(-150f, -300f);
        swatches[1].transform.localPosition = new Vector3(150f, -300f);
    }

    /// <summary>An addition puzzle on its canvas: the question above, the answer field beside it, the number pieces' template (touched on its image) in its grid below.</summary>
    public static void Addition(MathPuzzle puzzle)
    {
        var template = (MathPuzzlePiece)SceneFile.Get(puzzle, "_pieceTemplate");
        template.transform.SetParent(SceneFile.Add(puzzle, "pieces", typeof(GridLayoutGroup)).transform, false);
        template.transform.localPosition = new Vector3(0f, -300f);
        SceneFile.Set(template, "_targets", new Graphic[] { template.gameObject.AddComponent<Image>() });
        ((Image)SceneFile.Get(puzzle, "_answerField")).transform.localPosition = new Vector3(0f, 300f);
    }

    /// <summary>
    /// A photo made on its canvas (a unit a canvas pixel): its dot, an image, pinned there; the finger
    /// shakes the photo on its own image, which rises with it over the view.
    /// </summary>
    public static PhotoPuzzle Photo(Component canvas, string name, Vector2 dot)
    {
        var photo = SceneFile.Add(canvas, name, typeof(PhotoPuzzle)).GetComponent<PhotoPuzzle>();
        photo.Dot.transform.localPosition = dot;
        photo.Dot.gameObject.AddComponent<Image>();
        var touchable = (Component)SceneFile.Get(photo, "_touchable");
        touchable.transform.SetParent(((Component)SceneFile.Get(photo, "_polaroid")).transform, false);
        touchable.gameObject.AddComponent<Image>().rectTransform.sizeDelta = new Vector2(400f, 500f);
        return photo;
    }
}
