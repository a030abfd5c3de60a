/*
 * Tests the Moving In 3 kitchen panel, where items dragged out of a tray go either into a cupboard
 * grid or into tray storage. Kitchen builds the tray, the cupboard and the boxed items, starts the
 * panel and returns its node. Each test then drags with MinigameScene.DragTo, which turns a world
 * point into a screen drag from the item's screen position.
 */
using Levels.Minigames.Grid;
using Levels.MovingIn3;
using UnityEngine;
using Xunit;

public class GridMinigameTests : GameTest
{
    // A Moving In kitchen: the tray, a cupboard of 2x2 cells of 0.1 above the tray, and the two items
    // the panel puts in the tray.
    private static (ContentNode, GridMinigame, GridMinigameItem[]) Kitchen()
    {
        var panel = MinigameScene.Begin("Kitchen", typeof(ContentNode), typeof(MovingIn3LevelPanelKitchen)).GetComponent<MovingIn3LevelPanelKitchen>();
        MinigameScene.Add(null, "Tray", typeof(GridMinigameTray));
        var cupboard = MinigameScene.Add(panel.gameObject, "Cupboard", typeof(GridMinigame)).GetComponent<GridMinigame>();
        // The tests drop at heights 0.25 and 0.15, which lie 0.05 above and below this height.
        cupboard.transform.position = new Vector3(0f, 0.2f);
        var items = (GridMinigameItem[])SceneFile.Get(panel, "_trayedItems");
        // Each item gets a 0.1 square box to be grabbed by.
        foreach (var item in items) MinigameScene.Box(item, 0.1f, 0.1f);
        MinigameScene.Start(panel);
        Play(1f);
        return (panel.GetComponent<ContentNode>(), cupboard, items);
    }

    [Fact]
    public void ItemsPlacedInTheCupboardOrStoredEmptyTheTrayAndCompleteThePanel()
    {
        var (node, cupboard, items) = Kitchen();
        var storage = Object.FindObjectOfType<GridMinigameTrayStorageGrid>().transform.position;

        MinigameScene.DragTo(items[0], -0.05f, 0.25f);
        // With only one item placed, the panel is still running.
        Assert.Equal(ContentNode.State.Started, node.CurrentState);
        MinigameScene.DragTo(items[1], storage.x, storage.y);
        Play(0.1f);

        // The assertions expect a drop at (-0.05, 0.25) to land in cell [0, 0].
        Assert.Same(items[0], cupboard.GridItems[0, 0]);
        Assert.True(items[1].IsStorred);
        Assert.Equal(ContentNode.State.Complete, node.CurrentState);
        AssertNoExceptions();
    }

    [Fact]
    public void AnItemDroppedOnATakenCellStaysInTheTray()
    {
        var (_, cupboard, items) = Kitchen();

        MinigameScene.DragTo(items[0], 0.05f, 0.15f);
        MinigameScene.DragTo(items[1], 0.05f, 0.15f);
        // The second item, dropped where the first already sits, is expected back in the tray.
        Assert.True(items[1].IsTrayed);

        MinigameScene.DragTo(items[1], -0.05f, 0.15f);
        // Moved 0.1 to the left at the same height, it lands in cell [0, 1]. Compared with the
        // first test, the second index follows height.
        Assert.Same(items[1], cupboard.GridItems[0, 1]);
    }
}
