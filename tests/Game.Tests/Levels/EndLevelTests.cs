using Levels.End;
using Levels.Minigames.Shelf;
using Puzzles.Photo;
using UnityEngine;
using Xunit;

public class EndLevelTests : LevelTest
{
    [Fact]
    public void PolaroidsArtStoreDeskBoxAndArtShowThenTheCredits()
    {
        EnterChapter(Scenes.scene_end);
        var level = Find<EndLevel>();
        Play(1.5f);
        Tap(level);
        TapWhenShown(Field<NavButton>(level, "_buttonToPolaroids"));
        var polaroids = Field<EndLevelPanelPolaroids>(level, "_puzzlePolaroids");
        foreach (var photo in Field<PhotoPuzzle[]>(polaroids, "_puzzles"))
        {
            PlayUntil(() => photo.Dot.gameObject.activeInHierarchy);
            Play(1f);
            Tap(photo.Dot);
            Play(4.1f);
            OldLevelTest.Shake(40);
            Play(1.1f);
            Tap(photo);
            Play(1f);
        }
        var dream = Field<Puzzles.Dream.DreamPuzzle>(level, "_puzzleMakeArt");
        Paint(dream);
        TapWhenShown(Field<NavButton>(level, "_buttonMakeArt"));
        var store = Field<NavButton>(level, "_buttonOnlineStore");
        Play(2.5f);
        ScrollUntil(() => store.gameObject.activeInHierarchy && Camera.main.transform.position.y < store.transform.position.y + 0.1f);
        TapWhenShown(store);

        var desk = AwaitPanel(Field<EndLevelPanelClearDesk>(level, "_puzzleClearDesk"));
        Play(1f);
        foreach (var item in Field<ShelfMinigameItem[]>(desk, "_herItems")) Shelve(item, Field<Component>(Find<ShelfMinigameTray>(), "_storage"));
        Play(2.5f);
        Tap(Field<Touchable>(desk, "_polaroid"));
        Play(7f);
        Tap(level);
        Play(2.5f);
        Tap(level);

        var box = AwaitPanel(Field<EndLevelPanelBox>(level, "_puzzleClearDeskBox"));
        Play(1f);
        Shelve(Field<ShelfMinigameItem>(box, "_polaroid"), Field<ShelfMinigame>(box, "_shelfBottom"));
        PlayUntil(() => Field<bool>(box, "_isComplete"));
        SwingBoxFlaps(box);
        TapWhenShown(Field<NavButton>(level, "_buttonClearDesk"));
        var show = AwaitPanel(Field<EndLevelPanelArtShow>(level, "_puzzleArtShow"));
        Play(1f);
        Tap(Field<Component>(show, "_cameraButton"));
        Play(4.5f);
        foreach (var frame in Field<EndLevelPanelArtShowFrame[]>(show, "_frames"))
        {
            Play(1f);
            Tap(Field<Component>(frame, "_button"));
        }
        TapWhenShown(Field<NavButton>(show, "_endButton"));
        PlayUntil(() => ActiveScene == "scene_credits");
        Assert.True(PlayerData.Data.IsLevelComplete("end"));
        Assert.Equal(1, PlayerData.Data.GamePlaythroughCount);
        AssertNoExceptions();
    }

    [Fact]
    public void TheButterflyMemoriesSavedHangsInTheArtShowAndOnTheEndScreen()
    {
        MemoriesLevelTests.PlayThrough();
        var saved = CollageData.Data.CollageImage.GetPixels32();
        typeof(CollageData).GetField("_data", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        LoadScene("scene_end");
        var butterfly = Find<SavedTexture>().GetComponent<Renderer>();
        Assert.True(butterfly.enabled);
        Assert.Equal(saved, ((Texture2D)butterfly.material.mainTexture).GetPixels32());

        LoadScene("scene_end_landing");
        Assert.Equal(saved, ((Texture2D)Named("butterflyImage").GetComponent<UnityEngine.UI.RawImage>().texture).GetPixels32());
        AssertNoExceptions();
    }
}
