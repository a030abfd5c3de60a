/*
 * Renders the window dial puzzle as a blur-based focus pull between two camera images. Start
 * routes the inherited _camera into a foreground texture and _secondaryRenderCamera into a
 * background texture, each with its own GaussianBlur, and hands the foreground texture to
 * _material. Each UpdateRenderTexture call reduces the dial values to one focus amount. That
 * amount sets both blurs, the foreground and background depths and the material blend. The call
 * then composites the background through the material into the given texture.
 */
namespace Levels.WakeUp {
    using UnityEngine;
    using Colorful;
    using Puzzles.Dial;
    public class WakeUpLevelPanelWindowDialRenderer : AbstractDialPuzzleRenderer {
        [Header("Object references")]
        [SerializeField]
        private Camera _secondaryRenderCamera;

        [Header("Composite material")]
        [SerializeField]
        private Material _material;

        [Header("Blur properties")]
        [SerializeField, Range(1, 10)]
        private int _passes = 8;
        [SerializeField, Range(1, 16)]
        private float _downscaling = 16f;

        [Header("Zoom distance")]
        [SerializeField]
        private SpriteRenderer _foreground;
        [SerializeField]
        private RangedFloat _foregroundZPosition;
        [SerializeField]
        private RangedFloat _foregroundAlpha;

        [SerializeField]
        private Transform _background;
        [SerializeField]
        private RangedFloat _backgroundZPosition;

        private GaussianBlur _blurBackground;
        private GaussianBlur _blurForeground;
        /// <summary>
        /// Created in Start at 1024×1024 with a 24-bit depth buffer, and released in OnDestroy.
        /// </summary>
        private RenderTexture _renderTextureBackground;
        private RenderTexture _renderTextureForeground;

        protected override void Start () {
            base.Start();

            _renderTextureBackground = new RenderTexture(1024, 1024, 24);
            _renderTextureForeground = new RenderTexture(1024, 1024, 24);

            _camera.targetTexture = _renderTextureForeground;
            _secondaryRenderCamera.targetTexture = _renderTextureBackground;
            // The background camera stays off until OnPuzzleStart enables it.
            _secondaryRenderCamera.enabled = false;

            _blurBackground = _secondaryRenderCamera.gameObject.AddComponent<GaussianBlur>();
            _blurBackground.Passes = _passes;
            _blurBackground.Downscaling = _downscaling;

            _blurForeground = _camera.gameObject.AddComponent<GaussianBlur>();
            _blurForeground.Passes = _passes;
            _blurForeground.Downscaling = _downscaling;

            // Shader property from which the composite reads the foreground; the background
            // arrives as the Blit source.
            _material.SetTexture("_Foreground", _renderTextureForeground);
        }

        protected override void OnDestroy () {
            base.OnDestroy();
            _renderTextureBackground.Release();
            _renderTextureForeground.Release();
        }

        protected override void OnPuzzleStart (AbstractPuzzle puzzle) {
            base.OnPuzzleStart(puzzle);
            _secondaryRenderCamera.enabled = true;
        }

        internal override void UpdateRenderTexture (float[] values, RenderTexture renderTexture) {
            // Averages the curved dial values. Non-positive values add nothing but still count in
            // the divisor. Example: three values curving to 1, 0.5 and 0 give 1.5 / 3 = 0.5.
            float totalValue = 0f;
            foreach (float t in values) {
                if (t > 0) {
                    totalValue += ApplySoftCurve(PingPong(t));
                }
            }
            totalValue /= values.Length;

            // As the focus amount rises, blur moves from the background to the foreground. At 0.5
            // with downscaling 16, both blurs get amount 0.5 and downscaling 8.5, and _Lerp gets
            // 0.5.
            _blurForeground.Amount = Mathf.Lerp(0f, 1f, totalValue);
            _blurForeground.Downscaling = Mathf.Lerp(1f, _downscaling, Mathf.Clamp01(totalValue));
            _blurBackground.Amount = Mathf.Lerp(1f, 0f, totalValue);
            _blurBackground.Downscaling = Mathf.Lerp(_downscaling, 1f, Mathf.Clamp01(totalValue));

            _foreground.transform.SetLocalPosition(z: _foregroundZPosition.Evaluate(totalValue));
            _background.SetLocalPosition(z: _backgroundZPosition.Evaluate(totalValue));
            _material.SetFloat("_Lerp", Mathf.Lerp(0.8f, 0.2f, totalValue));

            // Draws the background texture into the output through _material, which also samples
            // _Foreground.
            Graphics.Blit(_renderTextureBackground, renderTexture, _material);
        }

        /// <summary>
        /// Shapes a value with a sine ease-out from 0 to 1 before averaging.
        /// </summary>
        protected float ApplySoftCurve (float value) {
            return Easing.EaseOutSine(0f, 1f, value);
        }
    }
}
