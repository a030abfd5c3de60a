/*
 * Renderer that applies a material effect and a Gaussian blur to the base camera and scales a
 * transform. All three are driven by one average of eased dial distances from their solutions.
 */
using System;
using UnityEngine;
using Colorful;

namespace Puzzles.Dial
{
	public class Frame2DialRenderer : AbstractDialPuzzleRenderer
	{
        #region consts

	    private const float SPIN_SPEED = 0.005f;
        private const string BRIGHTNESS_PROPERTY = "_Brightness";

        #endregion
	
		#region references
		
		[SerializeField] private Material _material;

        [SerializeField] private Transform _scaleTransform;
		#endregion
		
		#region fields
		
        private DialPuzzleCameraEffect _effect;
        private GaussianBlur _blur;

        #endregion
		
		#region methods

        protected override void Start()
        {
            base.Start();
            _effect = this._camera.gameObject.AddComponent<DialPuzzleCameraEffect>();
            _effect.Setup(_material);
            _blur = this._camera.gameObject.AddComponent<GaussianBlur>();
            _blur.Passes = 6;
            // Starts at the blur set for amount 1, the furthest from solved, until the first
            // UpdateRenderTexture call.
            SetBlurValues(1.0f);
        }

        internal override void UpdateRenderTexture(float[] values, RenderTexture renderTexture)
		{
            // Despite its name this holds an average: the sum of eased PingPong values over dials
            // above 0, divided by the total dial count, so it is 0 when every dial is exactly
            // solved.
            float max = 0.0f;
            foreach (var value in values)
            {
                if (value > 0)
                    max += ApplySoftCurve(PingPong(value));
            }
            max = max / values.Length;

            SetBlurValues(max);
            SetScaleValues(max);
            _effect.SetValue(BRIGHTNESS_PROPERTY, Mathf.Clamp01(max));
        }

        private void SetScaleValues(float amount)
        {
            // Both axes ease on the clamped amount, x with a sine-in curve and y with a sine-out
            // curve; z stays 1.
            var value = Easing.Ease(Easing.Type.SineIn, 1.0f, 1.0f, Mathf.Clamp01(amount));
            var otherValue = Easing.Ease(Easing.Type.SineOut, 1.0f, 2.0f, Mathf.Clamp01(amount));
            this._scaleTransform.SetScale(value, otherValue, 1.0f);
        }

        private void SetBlurValues(float amount)
        {
            _blur.Amount = Easing.Ease(Easing.Type.CubicIn, 0.0f, 1.0f, Mathf.Clamp01(amount));
            // Downscaling eases linearly with the clamped amount, starting at 1.
            _blur.Downscaling = Easing.Ease(Easing.Type.Linear, 1, 3, Mathf.Clamp01(amount));
        }

        private float EaseInOut(float value)
        {
            return Easing.Ease(Easing.Type.SineInOut, 0.0f, 1.0f, value);
        }

        protected float ApplySoftCurve(float value)
        {
            return Easing.EaseOutSine(0.0f, 1.0f, value);
        }
        #endregion
    }
}
