/*
 * Drives a dial puzzle's visual feedback from the dial values. Each UpdateRenderTexture call turns
 * the first two values into a blur amount and a rotation step, then moves the _front and _back
 * transforms to opposite points on a slowly turning circle and sets the strength of a Gaussian
 * blur on the base renderer's camera. Start adds that blur component, so it has to run before the
 * first UpdateRenderTexture call. OnPuzzleComplete recentres both layers and turns the blur off.
 */
using System;
using UnityEngine;

using Colorful;

namespace Puzzles.Dial {
	public class Frame3DialRenderer : AbstractDialPuzzleRenderer {

        [SerializeField] private Transform _front, _back;
        private float _rotation;
        private GaussianBlur _blur;

        protected override void Start() {
            base.Start();
            _blur = _camera.gameObject.AddComponent<GaussianBlur>();
            _blur.Passes = 2;
            _blur.Downscaling = 3f;
        }

        protected override void OnPuzzleComplete( AbstractPuzzle puzzle ) {
            _front.localPosition = Vector3.zero;
            _back.localPosition = Vector3.zero;
            _blur.enabled = false;
            base.OnPuzzleComplete( puzzle );
        }

        internal override void UpdateRenderTexture( float[] values , RenderTexture renderTexture ) {
            float blur = 0f;
            if( values[0] > 0 ) {
                blur += ApplySoftCurve( PingPong( values[0] ) ) * 1.2f;
            }
            if( values[1] > 0 ) {
                blur += ApplySoftCurve( PingPong( values[1] ) ) * 0.8f;
            }
            // The sum is divided by the array length, not by the count of positive values. With
            // three values and both curved terms at 1, blur is (1.2+0.8)/3 ≈ 0.67.
            blur /= values.Length;

            float rotationOffset = 0f;
            if( values[0] > 0 ) {
                rotationOffset += ApplySoftCurve( PingPong( values[0] ) ) * 0.8f;
            }
            if( values[1] > 0 ) {
                rotationOffset += ApplySoftCurve( PingPong( values[1] ) ) * 1.2f;
            }
            rotationOffset /= values.Length;

            float offset = Mathf.Lerp(0f,0.075f,blur);
            // _rotation only grows, by 0.001 to 0.003 per call, so the angle PI*_rotation keeps
            // advancing even when neither dial contributes.
            _rotation += Mathf.Lerp(0.001f,0.003f,rotationOffset) ;
            // _front and _back sit at opposite ends of the same radius, so the two layers are
            // 2*offset apart: up to 0.15 units at full blur.
            _front.SetLocalPosition( Mathf.Cos(Mathf.PI * _rotation) * offset, Mathf.Sin(Mathf.PI * _rotation) * offset );
            _back.SetLocalPosition( -Mathf.Cos(Mathf.PI * _rotation) * offset, -Mathf.Sin(Mathf.PI * _rotation) * offset );

            float blurStrength = Easing.Ease( Easing.Type.SineOut , 0f , 1f , blur );
            _blur.Amount = blurStrength;
        }

        protected float ApplySoftCurve( float value ) {
            return Easing.EaseOutSine( 0f , 1f , value );
        }

    }
}
