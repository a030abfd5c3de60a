/*
 * Tests the note spawner of the Rediscovery music timeline. StartedSpawner builds the timeline
 * outside a canvas, gives it a content node and a camera path, and boxes the note prefab's
 * touchable. It then starts the puzzle and keeps the timeline and the prefab in fields. ShownNotes
 * lists the pooled copies of that prefab whose _hidden flag is false, which the tests tap or
 * count.
 */
using System.Collections.Generic;
using System.Linq;
using Levels.Rediscovery;
using Levels.Shared.Discovery;
using Xunit;

public class MusicSpawnerTests : GameTest
{
    /// <summary>
    /// Set by StartedSpawner and read after it by each test.
    /// </summary>
    private RediscoveryMusicTimelineController _timeline;
    private MusicNote _prefab;

    // The spawner as Rediscovery's music timeline holds it (in its content node, the camera on a path),
    // each note touched on its art, a sixth of a unit square.
    private MusicSpawner StartedSpawner()
    {
        _timeline = MinigameScene.Build<RediscoveryMusicTimelineController>(t =>
        {
            t.gameObject.AddComponent<ContentNode>();
            SceneFile.Set(t, "_cameraPath", SceneFile.Add(t, "CameraPath", typeof(NodePath)).GetComponent<NodePath>());
            var note = MinigameScene.Part<MusicNote>(MinigameScene.Part<MusicSpawner>(t, "_musicSpawner"), "_notePrefab");
            MinigameScene.Box(MinigameScene.Part<Touchable>(note, "_touchable"), 0.16f, 0.16f);
        }, ui: false);
        // The spawner and the prefab are read after Build, from the woken timeline.
        var spawner = MinigameScene.Part<MusicSpawner>(_timeline, "_musicSpawner");
        _prefab = MinigameScene.Part<MusicNote>(spawner, "_notePrefab");
        _timeline.StartPuzzle();
        Play(1.5f);
        return spawner;
    }

    internal static List<MusicNote> ShownNotes(MusicNote prefab)
    {
        return ObjectPool.GetSpawned(prefab, null, false).Where(n => !(bool)SceneFile.Get(n, "_hidden")).ToList();
    }

    [Fact]
    public void TappingTheNotesPlaysTheMusicTimelineToTheEnd()
    {
        var spawner = StartedSpawner();
        int taps = 0;
        bool complete = false;
        spawner.OnNoteTap += () => taps++;
        _timeline.OnTimelineComplete += () => complete = true;

        // Up to 20 rounds tap every shown note, stopping as soon as the timeline reports its end.
        for (int i = 0; i < 20 && !complete; i++)
        {
            foreach (var note in ShownNotes(_prefab)) Tap(MinigameScene.Part<Touchable>(note, "_touchable"));
            Play(0.5f);
        }
        // Six more seconds let the ending play out before the checks.
        Play(6f);

        Assert.True(complete);
        // The tap count must fall between 9 and 20.
        Assert.InRange(taps, 9, 20);
        Assert.Equal(ContentNode.State.Complete, _timeline.GetComponent<ContentNode>().CurrentState);
        // When it is done, no copy of the note prefab remains spawned in the pool.
        Assert.Empty(ObjectPool.GetSpawned(_prefab, null, false));
        AssertNoExceptions();
    }

    [Fact]
    public void NoMoreNotesComeUntilTheFirstIsTapped()
    {
        StartedSpawner();
        // After five seconds with no tap, only one note may be shown.
        Play(5f);

        Assert.Single(ShownNotes(_prefab));
    }
}
