/*
 * Checks that the butterfly image saved by playing the Memories chapter shows up again. Its pixels
 * are read and the saves forgotten. Then a test scene holding a SavedTexture and the end landing
 * scene must both show exactly those pixels.
 */
using UnityEngine;
using Xunit;

public class CollageTests : LevelPlaythroughTest
{
    // A scene with a saved-texture renderer, as a scene showing her butterfly holds one.
    private static void SavedTextureScene(GameObject[] roots)
    {
        // SavedTexture is looked up later through GetComponent<Renderer>, so the scene's first
        // root needs a renderer.
        roots[0].AddComponent<MeshRenderer>();
    }

    [Fact]
    public void TheButterflyMemoriesSavedShowsOnASavedTextureAndOnTheEndScreen()
    {
        MemoriesLevelTests.PlayThrough();
        var saved = CollageData.Data.CollageImage.GetPixels32();
        ForgetSaves();

        EngineHost.RegisterScene("scene_test_saved_texture", SavedTextureScene, typeof(SavedTexture));
        LoadScene("scene_test_saved_texture");
        var butterfly = Find<SavedTexture>().GetComponent<Renderer>();
        Assert.True(butterfly.enabled);
        Assert.Equal(saved, ((Texture2D)butterfly.material.mainTexture).GetPixels32());

        LoadScene("scene_end_landing");
        Assert.Equal(saved, ((Texture2D)Named("butterflyImage").GetComponent<UnityEngine.UI.RawImage>().texture).GetPixels32());
        AssertNoExceptions();
    }
}
