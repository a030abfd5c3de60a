/*
 * Renders through its camera into a 512 × 512 texture and, when the linked art puzzle completes,
 * copies one rendered frame into a Texture2D exposed as ButterflyTexture. A capture request only
 * sets a flag. The copy happens in OnPostRender after the camera has drawn, and then the flag is
 * cleared.
 */
using Puzzles.Art;
using UnityEngine;
using UnityEngine.UI;

namespace Levels.Memories
{
    public class MemoriesLevelRenderCamera : AbstractMonoBehaviour 
    {
        private const int HEIGHT = 512;
        private const int WIDTH = 512;

        [SerializeField] private ArtPuzzle _puzzle;

        public Texture2D ButterflyTexture => _butterflyTexture;
        public RenderTexture RenderTexture => _renderedFrame;
        
        private RenderTexture _renderedFrame;
        private Camera _camera;
        private bool _renderThisFrame;
        private Texture2D _butterflyTexture;

        protected override void Awake()
        {
            base.Awake();
            
            _renderedFrame = new RenderTexture(WIDTH, HEIGHT, 24);
            
            _camera = GetComponent<Camera>();
            _camera.targetTexture = _renderedFrame;
            
            _puzzle.OnPuzzleCompleteEvent += OnPuzzleComplete;
        }

        private void OnPuzzleComplete(AbstractPuzzle puzzle)
        {
            CaptureFrame();
        }

        public void CaptureFrame()
        {
            _renderThisFrame = true;
        }

        private void HandleCaptureFrame()
        {
            // ReadPixels reads from the active render texture, so this camera's target is made
            // active and the previous one is restored afterwards.
            var cache = RenderTexture.active;

            RenderTexture.active = _renderedFrame;

            // A new texture is made on every capture; ButterflyTexture stays null until the first.
            _butterflyTexture = new Texture2D(WIDTH, HEIGHT);
            _butterflyTexture.ReadPixels(new Rect(0, 0, WIDTH, HEIGHT), 0, 0);
            
            RenderTexture.active = cache;
        }

        protected override void OnPostRender()
        {
            base.OnPostRender();
            
            if (!_renderThisFrame) return;
            
            HandleCaptureFrame();
                
            _renderThisFrame = false;
        }
    }
}
