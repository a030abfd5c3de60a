/*
 * Steps through every node of the scene's content sequence. It waits until each node is the
 * current one and running, then taps its timeline controller's centre button until the node
 * completes. Afterwards the scene must stay and the crush level must not be saved as complete.
 */
using Levels.Crush;
using Xunit;

public class CrushLevelTests : LevelPlaythroughTest
{
    // CrushLevel is empty: its timelines play through, and nothing completes the chapter.
    [Fact]
    public void TimelinesPushedThroughAndTheChapterStays()
    {
        EnterChapter(Scenes.scene_crush);
        var sequence = Find<ContentSequence>();
        foreach (var node in sequence.Nodes)
        {
            PlayUntil(() => sequence.CurrentNode == node.node && sequence.CurrentState == ContentSequence.State.Running);
            var button = Field<UISimpleButton>(node.node.GetComponent<CrushLevelTimelineController>(), "_buttonCenter");
            for (int i = 0; node.node.CurrentState != ContentNode.State.Complete; i++)
            {
                // A cap of 300 taps per node turns a stuck node into a failure that names it.
                Assert.True(i < 300, node.node.name + " never completes");
                Tap(button);
            }
        }
        Play(5f);
        Assert.Equal("scene_crush", ActiveScene);
        Assert.False(PlayerData.Data.IsLevelComplete("crush"));
        AssertNoExceptions();
    }
}
