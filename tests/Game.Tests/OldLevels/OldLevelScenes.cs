// Stand-in for the scene files of the older levels (Deprecated/) and the developers' test levels
// (Unity engine's scene data): what each scene holds beyond its roots' filled fields, with the
// values its designer set. These scenes are in no level list and no scene table: a test registers one.
using System.Linq;
using Levels.CSMTest;
using Levels.ImageSlicerTest;
using Levels.JigsawTest;
using Levels.LettingGo;
using Levels.Map;
using Levels.Map2;
using Levels.Map3;
using Puzzles.Jigsaw;
using Puzzles.PhotoApp;
using Puzzles.Polaroid;
using Renmelor.CSM;
using UnityEngine;

public static class OldLevelScenes
{
    /// <summary>Registers the level's scene (the level camera rig, the level, what finish lays out) as scene_test_NAME and loads it.</summary>
    public static T Load<T>(System.Action<GameObject[]> finish = null) where T : Component
    {
        // The scene is loaded and played first, so the search below finds the level that scene
        // built.
        Load(typeof(T), finish);
        // FindObjectOfType returns one active T, or null if the scene holds none.
        return Object.FindObjectOfType<T>();
    }

    public static void Load(System.Type level, System.Action<GameObject[]> finish = null)
    {
        // The name comes only from the type's short name, e.g. CSMTestLevel gives
        // "scene_test_csmtestlevel".
        string scene = "scene_test_" + level.Name.ToLowerInvariant();
        // Every level gets the camera rig as a root beside it, which Framed and
        // LevelCamera.Instance rely on.
        EngineHost.RegisterScene(scene, finish, typeof(LevelCamera), level);
        EngineHost.LoadScene(scene);
        // A tenth of a second at the program's frame time lets the scene start before a test reads
        // or touches it.
        EngineHost.Play(0.1f, Program.FrameTime);
    }

    // The walk's background, a tiled strip; the end region frames the whole beach below; the camera rig
    // framing the walk, the start button below her and the end button at the foot of the end region.
    public static void LettingGo(GameObject[] roots)
    {
        var level = SceneFile.Root<LettingGoLevel>(roots);
        // The rig is placed before the buttons, so the camera frames the walk from the start.
        Framed(roots);
        ((SpriteRenderer)SceneFile.Get(level, "_background")).size = new Vector2(8f, 4f);
        ((Component)SceneFile.Get(level, "_endCameraRegion")).transform.position = new Vector3(0f, -2f);
        ((Component)SceneFile.Get(level, "_startButton")).transform.position = new Vector3(0f, -0.35f);
        ((Component)SceneFile.Get(level, "_endButton")).transform.position = new Vector3(0f, -2.35f);
    }

    // An intro node the start button leaves, then the photos' node.
    private static void Intro(object level)
    {
        var sequence = (ContentSequence)SceneFile.Get(level, "_contentSequence");
        SceneFile.Sequence(sequence, typeof(BasicTimedContent), typeof(ContentNode));
        // Node 0 is the timed intro; without auto-continue it waits for the start button instead
        // of its timer.
        SceneFile.Set(sequence.Nodes[0], "_autoContinue", false);
    }

    // The photos' dots on the map, apart.
    private static readonly Vector2[] Dots = { new Vector2(-120f, 150f), new Vector2(120f, -150f) };

    // Two polaroids on the map, each at its dot (touched on a box that size), each shown in its
    // puzzle's dimensions in the middle of the view, its image touched on a box the photo's size.
    public static void Map(GameObject[] roots)
    {
        var level = SceneFile.Root<MapLevel>(roots);
        Intro(level);
        for (int i = 0; i < 2; i++)
        {
            var puzzle = SceneFile.Add(level, "Polaroid" + i, typeof(PolaroidPuzzle)).GetComponent<PolaroidPuzzle>();
            puzzle.transform.position = Dots[i] / 1000f;
            var dimensions = (Component)SceneFile.Get(puzzle, "_dimensions");
            // The puzzle's dimensions sit at the world origin, the middle of the view, whichever
            // dot the polaroid is at.
            dimensions.transform.position = Vector3.zero;
            var image = (Component)SceneFile.Get(puzzle, "_image");
            SceneFile.Set(image, "_dimensions", dimensions);
            ((Component)SceneFile.Get(puzzle, "_dot")).gameObject.AddComponent<BoxCollider2D>().size = Vector2.one * 0.08f;
            // 0.4 by 0.5 units is the same 400 by 500 pixel box that Map3 gives its photos.
            image.GetComponentInChildren<Touchable>().gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.5f);
        }
    }

    // A world-space canvas (a thousand pixels a unit) over the map, with the level's photos made on it.
    private static Transform PhotoCanvas<T>(Component level, System.Func<Canvas, string, Vector2, T> photo) where T : Component
    {
        var canvas = SceneFile.Add(level, "Canvas", typeof(Canvas)).GetComponent<Canvas>();
        canvas.renderMode = RenderMode.WorldSpace;
        // A scale of 0.001 gives a thousand canvas pixels to a world unit.
        canvas.transform.localScale = Vector3.one * 0.001f;
        // One photo per dot, named Photo0 and Photo1, in dot order, and that array becomes the
        // level's _puzzles.
        PuzzleScenes.Point(level, "_puzzles", Dots.Select((dot, i) => photo(canvas, "Photo" + i, dot)).ToArray());
        return canvas.transform;
    }

    // The photos, each pinned by its dot; its fake dates in a row of their own on the canvas.
    public static void Map2(GameObject[] roots)
    {
        var level = SceneFile.Root<Map2Level>(roots);
        Intro(level);
        var dates = SceneFile.Add(PhotoCanvas(level, PuzzleScenes.Photo), "Dates");
        // Passing false keeps each date's local layout, so the row moves onto the canvas as
        // designed.
        foreach (var date in (RectTransform[])SceneFile.Get(level, "_fakeDates")) date.SetParent(dates.transform, false);
    }

    // The camera rig framing the map; the photo apps, each at its dot, its photo touched on its own
    // image once taken; the first framed by the first collage frame's renderer, whose slider and
    // shutter button lie at the foot of the view.
    public static void Map3(GameObject[] roots)
    {
        var level = SceneFile.Root<Map3Level>(roots);
        Framed(roots);
        PhotoCanvas(level, (canvas, name, dot) =>
        {
            var photo = SceneFile.Add(canvas, name, typeof(PhotoAppPuzzle)).GetComponent<PhotoAppPuzzle>();
            // The dot is in canvas pixels, so it is used unscaled here.
            photo.Dot.transform.localPosition = dot;
            photo.Dot.gameObject.AddComponent<UnityEngine.UI.Image>();
            var touchable = (Component)SceneFile.Get(photo, "_touchable");
            // Reparenting with local values kept puts the touch area on the polaroid, so the photo
            // is touched on its own image once taken.
            touchable.transform.SetParent(((Component)SceneFile.Get(photo, "_polaroid")).transform, false);
            touchable.gameObject.AddComponent<UnityEngine.UI.Image>().rectTransform.sizeDelta = new Vector2(400f, 500f);
            return photo;
        });
        // This is Photo0, because PhotoCanvas filled _puzzles in dot order.
        var first = ((PhotoAppPuzzle[])SceneFile.Get(level, "_puzzles"))[0];
        var frame = SceneFile.Add(first, "FrameOne", typeof(Map3LevelRendererFrameOne)).GetComponent<Map3LevelRendererFrameOne>();
        PuzzleScenes.Point(first, "_renderer", frame);
        var ui = SceneFile.Get(frame, "_ui");
        var button = (Component)SceneFile.Get(ui, "_button");
        // This is a local offset under the frame's UI, below the slider at -260.
        button.transform.localPosition = new Vector3(0f, -380f);
        button.gameObject.AddComponent<UnityEngine.UI.Image>();
        var slider = (Component)SceneFile.Get(SceneFile.Get(ui, "_slider"), "_touchable");
        slider.transform.localPosition = new Vector3(0f, -260f);
        slider.gameObject.AddComponent<UnityEngine.UI.Image>().rectTransform.sizeDelta = new Vector2(400f, 80f);
    }

    // Three timed nodes a unit apart, left to right, joined by the two custom transitions the level overrides.
    public static void CSMTest(GameObject[] roots)
    {
        var level = SceneFile.Root<CSMTestLevel>(roots);
        var nodes = SceneFile.Sequence(level.ContentSequence, typeof(BasicTimedContent), typeof(BasicTimedContent), typeof(BasicTimedContent));
        // The nodes sit at x 0, 1 and 2, which are the camera positions the CSMTest test expects.
        for (int i = 0; i < nodes.Length; i++) nodes[i].transform.position = new Vector3(i, 0f);
        // Zip stops at the shorter sequence, so only the first two nodes' transitions become
        // custom and the last node's is left as set.
        foreach (var (node, id) in level.ContentSequence.Nodes.Zip(new[] { "custom_test_CRASH", "custom_test_GROUND" }))
        {
            node.ToNext.type = TransitionType.Custom;
            SceneFile.Set(node.ToNext.Custom, "_id", id);
        }
    }

    public static void ImageSlicerTest(GameObject[] roots)
    {
        var level = SceneFile.Root<ImageSlicerTestLevel>(roots);
        ((Component)SceneFile.Get(level, "_startingRegion")).transform.position = new Vector3(2f, 1f);
    }

    // The camera rig as the scene places it: back from the origin, framing a default region.
    private static void Framed(GameObject[] roots)
    {
        var rig = SceneFile.Root<LevelCamera>(roots);
        rig.ValidateChildren();
        // z is the distance a default CameraRegion needs for this camera, so the rig frames that
        // region from the origin.
        rig.Camera.transform.localPosition = new Vector3(0f, 0f, new CameraRegion().GetPerspectiveDistance(rig.Camera));
    }

    // Two jigsaws of two pieces, named, the inner above the outer, their pieces pushed out of place.
    public static void JigsawTest(GameObject[] roots)
    {
        var level = SceneFile.Root<JigsawPuzzleTestLevel>(roots);
        Framed(roots);
        // The inner jigsaw is at y 0.3 and the outer at y -0.3, far enough apart that their pieces
        // can be told apart on screen.
        foreach (var (field, y) in new[] { ("_inner", 0.3f), ("_outer", -0.3f) })
        {
            var puzzle = SceneFile.Add(level, field, typeof(JigsawPuzzle)).GetComponent<JigsawPuzzle>();
            puzzle.transform.position = new Vector3(0f, y);
            PuzzleScenes.Jigsaw(puzzle, 0.2f);
            // Pieces are pushed only after Jigsaw has laid them out, so each starts 0.15 from its
            // place.
            puzzle.PushPieces(0.15f);
            // Dropping the underscore gives "inner" and "outer", the names the JigsawTest test
            // looks for in the log.
            puzzle.Name = field.Substring(1);
            SceneFile.Set(level, field, puzzle);
        }
    }

    // Two coloured backs side by side below, a front piece above them.
    public static void TestInput(GameObject[] roots)
    {
        var level = SceneFile.Root<LevelTestInput>(roots);
        Framed(roots);
        // The backs are at x -0.25 and 0.25, y -0.2, and the front is at (0, 0.2); the input test
        // drops the front onto the back at 0.25.
        foreach (var (type, x, y) in new[] { (typeof(LevelTestInputPieceBack), -0.25f, -0.2f), (typeof(LevelTestInputPieceBack), 0.25f, -0.2f), (typeof(LevelTestInputPieceFront), 0f, 0.2f) })
        {
            var piece = SceneFile.Add(level, type.Name, type, typeof(MeshRenderer), typeof(BoxCollider2D));
            piece.transform.position = new Vector3(x, y);
            // Each piece gets a 0.2 unit square so it can be touched.
            piece.GetComponent<BoxCollider2D>().size = Vector2.one * 0.2f;
        }
    }
}
