/*
 * Saves a small collage to a kept save file, restarts and loads the end landing scene, which must
 * show it as the butterfly, open a URL for each of five link buttons and continue to the start
 * scene.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EndSceneTests : MenuTest
{
    [Fact]
    public void TheSavedCollageIsTheButterflyTheLinksOpenAndContinueGoesBackToTheStart()
    {
        KeepSaves();
        GameCore.Init();
        var collage = new Texture2D(4, 2);
        collage.SetPixels32(Enumerable.Repeat(new Color32(200, 10, 10, 255), 8).ToArray());
        CollageData.Data.SaveCollageImageTexture(collage);

        Restart();
        LoadScene("scene_end_landing");
        var butterfly = (Texture2D)Named("butterflyImage").GetComponent<RawImage>().texture;
        // All eight pixels share one colour, so the last one, index 7, shows the whole image was
        // read back.
        Assert.Equal(new Color32(200, 10, 10, 255), butterfly.GetPixels32()[7]);
        Play(2f);
        Tap("butterflyButton");
        Play(2f);
        Assert.True(Named("butterflyPanel").GetComponent<CanvasGroup>().alpha > 0.9f);
        var log = Log(() => { foreach (var button in new[] { "buttonSocialFacebook", "buttonSocialTwitter", "buttonSocialInstagram", "buttonSocialEmail", "buttonReview" }) Tap(button); });
        Assert.Equal(5, log.Split('\n').Count(l => l.StartsWith("[Application] OpenURL ")));
        Tap("buttonContinue");
        PlayUntil("scene_start");
        AssertNoExceptions();
    }
}
