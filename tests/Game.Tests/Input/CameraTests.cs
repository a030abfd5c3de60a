/*
 * Drives the level camera and two scrollers in the bare input scene: each test loads it through
 * InputScene, moves time with Play and fingers with PlayerInput, then reads the camera rig's
 * position or the camera's region, state and zoom.
 */
using UnityEngine;
using Xunit;

public class CameraTests : GameTest
{
    private static Transform CameraRig
    {
        get { return LevelCamera.Instance.transform; }
    }

    [Fact]
    public void LevelCameraFramesARegionWholeAndStopsFollowingWhileItAnimates()
    {
        var camera = InputScene.Load();
        // A tall region, 1 by 4 units: the asserts expect its height to be framed exactly, while
        // the width only has to take in the region's one unit, with the screen's shape deciding
        // the rest.
        camera.Set(new CameraRegion { Size = new Vector2(1f, 4f), Position = new Vector3(2f, 1f, 0f) });
        Play(0.1f);
        Assert.Equal(new Vector3(2f, 1f, 0f), camera.transform.position);
        Assert.Equal(4f, camera.CurrentRegion.Size.y, 2);
        Assert.InRange(camera.CurrentRegion.Size.x, 1f, 3f);
        // The wide region, 3 by 1, is matched on its width instead.
        camera.Set(new CameraRegion { Size = new Vector2(3f, 1f) });
        Play(0.1f);
        Assert.Equal(3f, camera.CurrentRegion.Size.x, 2);

        // The tween runs to a zoom of 8 over one second: it is still animating at 0.5 s and back
        // to following at 1.1 s.
        camera.TweenDistanceZoom(8f, 1f, Easing.Type.Linear);
        Play(0.5f);
        Assert.Equal(LevelCamera.State.Animating, camera.CurrentState);
        Play(0.6f);
        Assert.Equal(LevelCamera.State.Following, camera.CurrentState);
        Assert.Equal(8f, camera.DistanceZoom, 2);
        AssertNoExceptions();
    }

    [Fact]
    public void ContentScrollerScrollsTheCameraFromItsStartRegionToItsEnd()
    {
        var scroller = InputScene.Scroller();
        bool atEnd = false;
        scroller.OnScrolledToEnd += () => atEnd = true;

        // A 300 pixel drag moves the camera only part of the way toward the end region, which
        // InputScene.Scroller places at y -0.5.
        PlayerInput.Touch(new Vector2(375f, 400f), new Vector2(0f, 300f));
        Assert.InRange(CameraRig.position.y, -0.4f, -0.1f);
        Assert.False(atEnd);
        // A 900 pixel drag, given 3 s to settle, brings it to rest on the end region and raises
        // OnScrolledToEnd.
        PlayerInput.Touch(new Vector2(375f, 200f), new Vector2(0f, 900f));
        Play(3f);
        Assert.True(atEnd);
        Assert.Equal(-0.5f, CameraRig.position.y, 2);
        AssertNoExceptions();
    }

    [Fact]
    public void ContentScrollerIgnoresTouchesOnObjectsAndWhileItsInputIsOff()
    {
        var scroller = InputScene.Scroller();
        var box = InputScene.Add<Touchable>(0f, 0f, typeof(BoxCollider2D));
        Play(0.1f);

        // A drag that starts on the collider must not scroll, nor may a drag on empty screen once
        // input is off, so the rig stays at y 0.
        PlayerInput.Drag(box.gameObject, new Vector2(0f, 400f));
        scroller.SetInput(false);
        PlayerInput.Touch(new Vector2(375f, 200f), new Vector2(0f, 400f));
        Play(1f);
        Assert.Equal(0f, CameraRig.position.y, 3);
    }

    [Fact]
    public void StripScrollerScrollsDownAsFarAsThePanelsStartedAndCompletesItsEndPanel()
    {
        ContentNode[] nodes = null;
        // Set before the scene starts: the scroll may reach the start-max node at y -0.5; the two
        // panels wait below at -1 and -1.5, and the lower one is the end node.
        InputScene.Load(roots =>
        {
            var strip = SceneFile.Root<StripScroller>(roots);
            SceneFile.Set(strip, "_startEnabled", true);
            nodes = (ContentNode[])SceneFile.Get(strip, "_nodes");
            ((ContentNode)SceneFile.Get(strip, "_startMaxNode")).transform.position = new Vector3(0f, -0.5f, 0f);
            nodes[0].transform.position = new Vector3(0f, -1f, 0f);
            nodes[1].transform.position = new Vector3(0f, -1.5f, 0f);
            SceneFile.Set(strip, "_endNode", nodes[1]);
        }, typeof(StripScroller));
        Play(0.1f);

        // Each long drag stops at the lowest started panel: -0.5, then -1 after nodes[0] starts,
        // then -1.5 after nodes[1]; only that last pass completes the end node.
        for (int i = 0; i < 3; i++)
        {
            PlayerInput.Touch(new Vector2(375f, 100f), new Vector2(0f, 1200f));
            Play(3f);
            Assert.Equal(-0.5f * (i + 1), CameraRig.position.y, 2);
            Assert.Equal(i == 2, nodes[1].CurrentState == ContentNode.State.Complete);
            if (i < 2) nodes[i].StartNode();
        }
        AssertNoExceptions();
    }
}
