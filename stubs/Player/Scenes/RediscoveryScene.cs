// Stand-in for the scene file of the Rediscovery chapter (Unity engine's scene data): the intro (done as
// soon as shown), the music and mural timelines (each in its node, with the camera's path a unit long to
// its right, and the mural's walk beside it with its two stops), the outro and the phone's node (its phone
// on a screen canvas, its time above its answer and end buttons' images) in the sequence; every node but
// the phone's waits for a button. The music's note spawner stands where the camera starts (the camera
// carries it from there), its notes touched on a round collider. The intro and mural buttons are shown;
// the one next button serves every step, riding at the foot of the camera's view.
using Levels.Minigames.PhoneAnswering;
using Levels.Rediscovery;
using Levels.Shared.Discovery;
using Renmelor.CSM;
using UnityEngine;
using UnityEngine.UI;

public static class RediscoveryScene
{
    public static void Finish(GameObject[] roots)
    {
        var level = SceneFile.Root<RediscoveryLevel>(roots);
        var intro = SceneFile.Add(level, "intro", typeof(ContentNode), typeof(BasicTimedContent));
        intro.GetComponent<BasicTimedContent>().duration = 0f;
        var music = Timeline(level, "_musicController", 1f);
        var mural = Timeline(level, "_muralController", 3f);
        var spawner = (Component)SceneFile.Get(music, "_musicSpawner");
        spawner.transform.position = intro.transform.position;
        ((Component)SceneFile.Get(SceneFile.Get(spawner, "_notePrefab"), "_touchable")).gameObject.AddComponent<CircleCollider2D>().radius = 0.1f;
        PuzzleScenes.Point(mural, "_characterPath", Path(mural, "characterPath"));
        var stops = (NavButton[])SceneFile.Get(SceneFile.Get(mural, "_input"), "_nodes");
        for (int i = 0; i < stops.Length; i++)
        {
            stops[i].transform.position = mural.transform.position + Vector3.right * (i + 1) / stops.Length;
            SceneFile.Set(stops[i], "_state", NavButtonState.Visible);
        }

        var outro = (ContentNode)SceneFile.Get(level, "_outroNode");
        outro.gameObject.AddComponent<BasicTimedContent>().duration = 0f;
        outro.transform.position = Vector3.right * 5f;
        var phoneNode = (ContentNode)SceneFile.Get(level, "_phoneNode");
        phoneNode.transform.position = Vector3.right * 6f;
        var canvas = SceneFile.Add(phoneNode, "PhoneCanvas", typeof(Canvas));
        var phone = SceneFile.Add(canvas.transform, "phone", typeof(PhoneAnsweringMinigame)).GetComponent<PhoneAnsweringMinigame>();
        PuzzleScenes.Point(level, "_phone", phone);
        ((Component)SceneFile.Get(phone, "_answeredTimeText")).transform.localPosition = new Vector3(0f, 300f);
        foreach (var (button, x) in new[] { ("_answerButton", -150f), ("_endButton", 150f) })
        {
            var image = ((Component)SceneFile.Get(phone, button)).gameObject.AddComponent<Image>();
            image.transform.localPosition = new Vector3(x, -300f);
        }

        var sequence = (ContentSequence)SceneFile.Get(level, "_contentSequence");
        SceneFile.Sequence(sequence, intro, music.transform.parent.gameObject, mural.transform.parent.gameObject, outro.gameObject, phoneNode.gameObject);
        ChapterScene.Manual(sequence, 0, 1, 2, 3);
        SceneFile.Set(SceneFile.Get(level, "_introButton"), "_state", NavButtonState.Visible);
        var next = (Component)SceneFile.Get(level, "_uiNextButton");
        SceneFile.Set(next, "_isSingleUse", false);
        next.transform.SetParent(SceneFile.Root<LevelCamera>(roots).transform, false);
        next.transform.localPosition = Vector3.down * 0.4f;
    }

    // A timeline controller in a node of its own at x, the camera's path from there a unit to the right.
    private static Component Timeline(Component level, string field, float x)
    {
        var controller = (Component)SceneFile.Get(level, field);
        var node = SceneFile.Add(level, field.TrimStart('_') + "Node", typeof(ContentNode));
        node.transform.position = Vector3.right * x;
        controller.transform.SetParent(node.transform, false);
        PuzzleScenes.Point(controller, "_cameraPath", Path(controller, "cameraPath"));
        return controller;
    }

    private static NodePath Path(Component owner, string name)
    {
        var path = SceneFile.Add(owner, name, typeof(NodePath)).GetComponent<NodePath>();
        ((Transform[])SceneFile.Get(path, "_nodes"))[1].localPosition = Vector3.right;
        return path;
    }
}
