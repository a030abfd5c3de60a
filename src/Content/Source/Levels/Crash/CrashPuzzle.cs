/*
 * A tuning puzzle drawn on a quad that shows a live camera render while it is being solved. Setup
 * hands it the shared CrashRenderTexture, and starting the puzzle enables its tuners and points
 * the quad's material at that camera's texture. On completion the tuners are frozen and a frame
 * capture is requested. When the capture arrives, the quad switches to the replacement material
 * showing its own copy of that frame, and OnRenderTextureSavedEvent passes the copy on.
 */
using Puzzles.Tuning;
using UnityEngine;

namespace Levels.Crash
{
    public class CrashPuzzle : AbstractTuningPuzzle
    {
        private const string ALPHA_PROPERTY_NAME = "_Alpha";

        public delegate void RenderTextureEvent(Texture texture);
        public RenderTextureEvent OnRenderTextureSavedEvent;

        [SerializeField]
        private Material _replacementMaterial;
        [SerializeField]
        private Renderer _renderer;
        [SerializeField]
        private TuningRenderContent _renderContent;

        private CrashRenderTexture _crashRenderTexture;
        private Vector3 _rendererInitialPosition;

        private RenderTexture _solvedTexture;

        [SerializeField]
        private float _zoom = 20f;

        public bool IsCurrentPuzzle { get; private set; }

        protected override void Awake()
        {
            base.Awake();

            // The serialized _renderer is replaced by the child named Quad, so that child must
            // exist; its local position is kept for Show and HideImmediately.
            _renderer = transform.Find("Quad").GetComponent<Renderer>();
            _rendererInitialPosition = _renderer.transform.localPosition; //Remember the intial position

            foreach (AbstractTunerBehaviour tuner in GetComponentsInChildren<AbstractTunerBehaviour>())
            {
                // Every tuner in the hierarchy is bound to the same render content before the
                // puzzle starts.
                tuner.Setup(_renderContent);
            }
        }

        internal void Setup(CrashRenderTexture renderTexture)
        {
            // Must run before OnPuzzleStart or OnPuzzleComplete, since both use
            // _crashRenderTexture; CrashLevel calls it in its Start.
            _crashRenderTexture = renderTexture;
        }

        protected override void OnPuzzleStart()
        {
            base.OnPuzzleStart();

            Debug.Log("Puzzle started " + name);

            IsCurrentPuzzle = true;

            EnableTuners();
            SetRenderTexture();
            _renderContent.SetCamera();
        }

        protected override void OnPuzzleShow()
        {
            base.OnPuzzleShow();

            Show();
        }

        protected override void OnPuzzleComplete()
        {
            base.OnPuzzleComplete();

            IsCurrentPuzzle = false;
            FreezeTuners();

            // The capture happens in a later OnRenderImage, which clears all subscribers after
            // firing, so this handler runs once.
            _crashRenderTexture.OnFrameCapturedEvent += SwapOutMaterial;
            _crashRenderTexture.SaveCurrentFrame();
        }

        private void SetRenderTexture()
        {
            Material material = _renderer.material;
            material.mainTexture = _crashRenderTexture.renderTexture;
        }

        private void SwapOutMaterial(RenderTexture savedFrame)
        {
            _renderer.material = _replacementMaterial;
            // Copied because savedFrame is shared and overwritten by the next capture, so each
            // completed puzzle keeps its own frame.
            _solvedTexture = new RenderTexture(savedFrame.width, savedFrame.height, savedFrame.depth);
            Graphics.Blit(savedFrame, _solvedTexture);
            _renderer.material.mainTexture = _solvedTexture;

            if (OnRenderTextureSavedEvent != null)
            {
                OnRenderTextureSavedEvent(_solvedTexture);
            }
        }

        private void FreezeTuners()
        {
            foreach (AbstractTuner abstractTuner in tuners)
            {
                VisualTuner tuner = abstractTuner as VisualTuner;
                tuner.active = false;
            }
        }

        private void EnableTuners()
        {
            foreach (AbstractTuner abstractTuner in tuners)
            {
                VisualTuner tuner = abstractTuner as VisualTuner;
                tuner.active = true;
            }
        }

        private void Show()
        {
            _renderer.transform.TweenLocalPosition(_rendererInitialPosition, _rendererInitialPosition, 1f, Easing.Type.QuadOut);
        }

        private void HideImmediately()
        {
            _renderer.material.SetFloat(ALPHA_PROPERTY_NAME, 0f);
            _renderer.transform.position = _rendererInitialPosition;
        }

        private void SetColor(float t)
        {
            _renderer.material.SetFloat(ALPHA_PROPERTY_NAME, t);
        }
    }
}
