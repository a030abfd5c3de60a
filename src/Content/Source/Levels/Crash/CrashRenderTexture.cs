/*
 * Makes the attached camera render into a square texture as wide as the screen and captures a
 * single frame on request. SaveCurrentFrame sets a flag, and the next OnRenderImage copies the
 * image into savedFrame, notifies subscribers and then removes them all.
 */
using UnityEngine;

namespace Levels.Crash
{
    public class CrashRenderTexture : AbstractMonoBehaviour
    {
        public delegate void FrameCaptureHandler(RenderTexture texture);

        private Camera _camera;

        private bool _saving;

        public RenderTexture renderTexture { get; private set; }
        public RenderTexture savedFrame { get; private set; }

        public event FrameCaptureHandler OnFrameCapturedEvent;

        protected override void Awake()
        {
            base.Awake();

            int size = Screen.width; //Make it square :/

            renderTexture = new RenderTexture(size, size, 0);
            savedFrame = new RenderTexture(size, size, 0);

            _camera = GetComponent<Camera>();

            _camera.targetTexture = renderTexture;
        }

        public void SaveCurrentFrame()
        {
            _saving = true;
        }

        protected void OnRenderImage(RenderTexture src, RenderTexture dest)
        {
            if (_saving)
            {
                Graphics.Blit(src, savedFrame);
                _saving = false;

                if (OnFrameCapturedEvent != null)
                {
                    OnFrameCapturedEvent(savedFrame);
                }

                OnFrameCapturedEvent = null;
            }

            // The image is passed through on every frame, whether or not a capture happened.
            Graphics.Blit(src, dest);
        }
    }
}
