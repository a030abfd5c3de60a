/*
 * Renderer that turns the dial values into blur and depth. A secondary camera renders through a
 * Gaussian blur into its own texture, which is shown in a separate raw image, and two transforms
 * are moved along z. The further the dials are from their solutions, the more the blur and the z
 * positions change, both driven by an average over all dials.
 */
using UnityEngine;
using Colorful;

namespace Puzzles.Dial
{
	public class Frame1DialRenderer : AbstractDialPuzzleRenderer
	{
		#region consts

        [Header("Blur properties")]
        [Range(1, 10)] [SerializeField] private int _passes = 8;
        [Range(1, 16)] [SerializeField] private float _downscaling = 16;

		#endregion
	
		#region references
		
        [Header("Object references")]
        [SerializeField] private Camera _secondaryRenderCamera;
        [SerializeField] private UnityEngine.UI.RawImage _secondaryRenderTarget;
        [SerializeField] private RangedFloat _blurCurve;

        [Header("Zoom distance")]
        [SerializeField] private Transform _krish;
        [SerializeField] private RangedFloat _krishZPosition;
        [SerializeField] private Transform _background;
        [SerializeField] private RangedFloat _backgroundZPosition;

		#endregion
		
		#region fields
		
        private GaussianBlur _blur;
        private RenderTexture _renderTexture;

        #endregion

        #region lifecycle_methods

        protected override void Start()
        {
            base.Start();

            _renderTexture = new RenderTexture(1024, 1024, 24);
            _secondaryRenderCamera.targetTexture = _renderTexture;
            // The secondary camera stays off until the puzzle start event turns it on in
            // OnPuzzleStart.
            _secondaryRenderCamera.enabled = false;
            _blur = _secondaryRenderCamera.gameObject.AddComponent<GaussianBlur>();
            _blur.Passes = _passes;
            _blur.Downscaling = _downscaling;
            _secondaryRenderTarget.texture = _renderTexture;
        }

        protected override void OnPuzzleStart(AbstractPuzzle puzzle)
        {
            base.OnPuzzleStart(puzzle);
            _secondaryRenderCamera.enabled = true;
        }
        #endregion

        #region methods

        internal override void UpdateRenderTexture(float[] values, RenderTexture renderTexture)
		{
            float blurValue = 0;

            //Blur
            foreach (var value in values)
            {
                // Dials at exactly 0 add nothing, but the sum is still divided by the full count,
                // so solved dials pull the average down.
                if(value > 0)
                    blurValue += _blurCurve.Evaluate(PingPong(value));
            }
            blurValue = blurValue / values.Length;
            // Full blur strength is reached once the average reaches 0.3; for example, four dials
            // whose curve gives 0.6, 0.6, 0 and 0 average 0.3 and blur fully.
            _blur.Amount = Mathf.Lerp(0, 1, Mathf.InverseLerp(0, 0.3f, blurValue));
            _blur.Downscaling = Mathf.Lerp(1, _downscaling, Mathf.Clamp01(blurValue));

            //parallax
            blurValue = 0;
            // The same averaging, with a sine ease-out instead of the blur curve, drives the z
            // positions.
            foreach (var value in values)
            {
                if(value > 0)
                    blurValue += ApplySoftCurve(PingPong(value));
            }
            blurValue = blurValue / values.Length;
            _krish.SetLocalPosition(z: _krishZPosition.Evaluate(blurValue));
            _background.SetLocalPosition(z: _backgroundZPosition.Evaluate(blurValue));
        }

        protected float ApplySoftCurve(float value)
        {
            return Easing.EaseOutSine(0.0f, 1.0f, value);
        }
        #endregion
    }
}
