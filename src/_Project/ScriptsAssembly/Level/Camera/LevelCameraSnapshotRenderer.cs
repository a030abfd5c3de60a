/*
 * Captures one rendered frame on request. CaptureFrame raises a flag. On the next OnRenderImage
 * the frame is passed through unchanged and also copied into a temporary RenderTexture of the same
 * size, which is handed to the current subscribers. All subscribers are then removed, so each
 * subscription serves a single capture.
 */
#pragma warning disable CS0067

using UnityEngine;
using UnityEngine.Utility;

/// <summary>
/// Captures a rendered frame of the level camera on request.
/// </summary>
public class LevelCameraSnapshotRenderer : AbstractMonoBehaviour
{
    public static LevelCameraSnapshotRenderer Instance { get; private set; }

    public delegate void FrameCaptureHandler(RenderTexture texture);
    public event FrameCaptureHandler OnFrameCapturedEvent;

    private bool _captureNextFrame;

    protected override void Awake()
    {
        base.Awake();

        // The first instance to wake keeps Instance. Later ones do not replace it.
        if (Instance == null)
            Instance = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (Instance == this)
            Instance = null;
    }

    public void CaptureFrame()
    {
        _captureNextFrame = true;
    }

    protected virtual void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        // Always passes the image through, so the screen is unaffected whether or not a capture is
        // pending.
        Graphics.Blit(src, dest);

        if (_captureNextFrame)
        {
            // Same width and height as the source frame.
            var snapshot = RenderTexture.GetTemporary(src.width, src.height);
            Graphics.Blit(src, snapshot);
            if (OnFrameCapturedEvent != null)
                OnFrameCapturedEvent(snapshot);
            // Clears every handler after the capture. Callers must subscribe again before each
            // CaptureFrame.
            OnFrameCapturedEvent = null;

            _captureNextFrame = false;
        }
    }
}
