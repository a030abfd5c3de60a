/*
 * Drives a dial puzzle frame that combines a material distortion with opposing layer motion. Each
 * UpdateRenderTexture call averages two curved dial values into the _Distortion shader value and
 * builds blur and rotation weights from them. It then places _front and _back at opposite points
 * on a circle whose radius follows the blur weight and whose angle advances by the rotation
 * weight. Start attaches a DialPuzzleCameraEffect set up with the serialized material and hides
 * the blinker; OnPuzzleComplete shows the blinker again.
 */
using UnityEngine;

using Colorful;

namespace Puzzles.Dial {
	public class Frame4DialRenderer : AbstractDialPuzzleRenderer {

        private const string PROPERTY = "_Distortion";
        private const string NOISE_TEXTURE_PROPERTY = "_NoiseOffset";

        private const float MAX_OFFSET_X = 0.05f;
        private const float MAX_OFFSET_Y = 0.05f;

        private const float SPEED = 0.5f;

        [SerializeField] private Material _material;
        [SerializeField] private Transform _front, _back;
        [SerializeField] private Blinker _blinker;

        private float _rotation;
        private DialPuzzleCameraEffect _effect;

        protected override void Start() {
            base.Start();
            _effect = _camera.gameObject.AddComponent<DialPuzzleCameraEffect>();
            _effect.Setup( _material );
            _blinker.gameObject.SetActive( false );
        }

        protected override void OnPuzzleComplete( AbstractPuzzle puzzle ) {
            base.OnPuzzleComplete( puzzle );
            _blinker.gameObject.SetActive( true );
        }

        internal override void UpdateRenderTexture( float[] values , RenderTexture renderTexture ) {

            // ApplyCurve comes from the base renderer; averaging the two results keeps the
            // distortion between the two curved values.
            float distortion = (ApplyCurve( PingPong( values[0] ) ) + ApplyCurve( PingPong( values[1] ) ) ) / 2;
            _effect.SetValue( PROPERTY , distortion );

            float blur = 0f;
            if( values[0] > 0 ) {
                // The weights read values[1] and values[2] while the guards test values[0] and
                // values[1], so the array needs at least three entries.
                blur += ApplySoftCurve( PingPong( values[1] ) ) * 1.4f;
            }
            if( values[1] > 0 ) {
                blur += ApplySoftCurve( PingPong( values[2] ) ) * 0.6f;
            }
            blur /= values.Length;

            float rotationOffset = 0f;
            if( values[0] > 0 ) {
                rotationOffset += ApplySoftCurve( PingPong( values[1] ) ) * 0.6f;
            }
            if( values[1] > 0 ) {
                rotationOffset += ApplySoftCurve( PingPong( values[2] ) ) * 1.4f;
            }
            rotationOffset /= values.Length;

            // offset is the circle's radius. At full blur it is 0.075, which puts the two layers
            // 0.15 apart.
            float offset = Mathf.Lerp(0f,0.075f,blur);
            // The lower bound is 0, so when both weights are zero the layers stop circling and
            // keep their last angle.
            _rotation += Mathf.Lerp(0.0f,0.003f,rotationOffset) ;

            _front.SetLocalPosition( Mathf.Cos(Mathf.PI * _rotation) * offset , Mathf.Sin(Mathf.PI * _rotation) * offset );
            _back.SetLocalPosition( -Mathf.Cos(Mathf.PI * _rotation) * offset , -Mathf.Sin(Mathf.PI * _rotation) * offset );

        }// Update Render Texture

        protected float ApplySoftCurve( float value ) {
            return Easing.EaseOutSine( 0f , 1f , value );
        }
        

	}// End Script
	
}// End Namespace
