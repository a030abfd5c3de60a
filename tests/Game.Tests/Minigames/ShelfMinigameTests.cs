/*
 * Tests the Moving In 2 kitchen panel, where items leave a tray for two kitchen shelves or a
 * storage shelf. Kitchen takes a shelf width, lays out the panel's two shelves and two tray items,
 * starts the panel and returns its node. The tests drag items and the storage shelf to world
 * points, then read each item's ShelfID and the node's state.
 */
using Levels.Minigames.Shelf;
using Levels.Moving.In;
using UnityEngine;
using Xunit;

public class ShelfMinigameTests : GameTest
{
    // A Moving In kitchen: the tray, two shelves side by side (each a line of this width, with a box
    // that catches drops) and the two items the panel puts in the tray.
    private static (ContentNode, ShelfMinigame[], ShelfMinigameItem[]) Kitchen(float shelfWidth)
    {
        var panel = MinigameScene.Begin("Kitchen", typeof(ContentNode), typeof(MovingIn2LevelPanelKitchen)).GetComponent<MovingIn2LevelPanelKitchen>();
        MinigameScene.Add(null, "Tray", typeof(ShelfMinigameTray));
        var shelves = (ShelfMinigame[])SceneFile.Get(panel, "_kitchenShelves");
        var items = (ShelfMinigameItem[])SceneFile.Get(panel, "_trayedItems");
        for (int i = 0; i < 2; i++)
        {
            // The shelves start at x -0.25 and 0.05. The box offset of half the width makes each
            // catch drops from its start to its start plus the width, so with width 0.2 they cover
            // -0.25 to -0.05 and 0.05 to 0.25.
            shelves[i].transform.position = new Vector3(-0.25f + 0.3f * i, 0f);
            SceneFile.Set(shelves[i], "_end", new Vector2(shelfWidth, 0f));
            MinigameScene.Box(shelves[i], shelfWidth, 0.2f, shelfWidth / 2f);
            MinigameScene.Box(items[i], 0.1f, 0.1f);
            items[i].gameObject.AddComponent<Touchable>();
        }
        MinigameScene.Start(panel);
        Play(1.5f);
        return (panel.GetComponent<ContentNode>(), shelves, items);
    }

    [Fact]
    public void ItemsTakenFromTheTrayAndStorageOntoTheShelvesCompleteThePanel()
    {
        var (node, _, items) = Kitchen(0.2f);
        var storage = Object.FindObjectOfType<ShelfMinigameTrayStorageShelf>();

        MinigameScene.DragTo(items[1], storage.transform.position.x, storage.transform.position.y);
        Play(0.5f);
        // The item moved to storage reports the STORAGE shelf ID.
        Assert.Equal("STORAGE", items[1].ShelfID);
        // The storage shelf itself is dragged onto the first shelf, and its item is expected to
        // end up on a kitchen shelf along with the other item.
        MinigameScene.DragTo(storage, -0.2f, 0f);
        MinigameScene.DragTo(items[0], -0.1f, 0f);
        Play(1f);

        Assert.All(items, item => Assert.Equal("DEFAULT", item.ShelfID));
        Assert.Equal(ContentNode.State.Complete, node.CurrentState);
        AssertNoExceptions();
    }

    [Fact]
    public void AShelfTakesNoMoreThanItsWidthHolds()
    {
        var (node, shelves, items) = Kitchen(0.15f);

        // With width 0.15 the first shelf covers -0.25 to -0.1. Both drops land on it, but two
        // items 0.1 wide don't fit, so the second stays in the tray.
        MinigameScene.DragTo(items[0], -0.2f, 0f);
        MinigameScene.DragTo(items[1], -0.15f, 0f);
        Play(1f);
        Assert.Equal("TRAY", items[1].ShelfID);
        Assert.Equal(ContentNode.State.Started, node.CurrentState);

        // Dropped at 0.1, inside the second shelf's 0.05 to 0.2, the item is taken and the panel
        // completes.
        MinigameScene.DragTo(items[1], 0.1f, 0f);
        Play(1f);
        Assert.Equal(1, shelves[1].ItemCount);
        Assert.Equal(ContentNode.State.Complete, node.CurrentState);
    }
}
