/*
 * Grows the music stream the same way as the LineRenderer version, but passes the fraction to the
 * material's _Value shader float instead of rebuilding vertices. Each Update eases the fraction
 * toward its target, writes it and scrolls the texture. Once Progress reaches 1, a ten-second
 * QuadOut tween takes the fraction from _endPosition to 1. Setup must run before Update.
 */
namespace Levels.Discovery2 {
    using UnityEngine;

    public class Discovery2LevelMusicStreamMesh : AbstractMonoBehaviour {
        //============================================================
        // CONSTANTS
        //============================================================
        private const string PROPERTY_NAME = "_Value";
        private const Easing.Type END_STREAM_FILL_EASE = Easing.Type.QuadOut;
        private const float END_STREAM_FILL_TIME = 10f;
        private const float SMOOTHING = 1f;
        private const float START_BUFFER = 0.01f;

        //============================================================
        // FIELDS
        //============================================================
        //--------------------------------------
        // Serialized Fields	
        //--------------------------------------
        [SerializeField] private Renderer _renderer;
        [SerializeField] [Range(0f, 1f)] private float _endPosition = 0.8f;

        //--------------------------------------
        // Private
        //--------------------------------------
        private float _lineProgress;
        private Discovery2LevelTimelineController _timeline;
        private bool _levelEnded;

        //============================================================
        // UNITY METHODS
        //============================================================
        protected override void Update() {
            base.Update();
            UpdateProgress();
            UpdateLineRenderer();
            UpdateTexture();

            if (!_levelEnded && _timeline.Progress >= 1f) {
                LevelEndAnimation();
            }
        }

        //============================================================
        // PUBLIC METHODS
        //============================================================
        internal void Setup(Discovery2LevelTimelineController timeline) {
            _timeline = timeline;
        }

        //============================================================
        // PRIVATE METHODS
        //============================================================
        private void UpdateProgress() {
            if (!_levelEnded) {
                // The target is 0 until Progress passes DeadBatteryLocation + 0.01, then rises
                // linearly to _endPosition at Progress 1. With the default 0.8, the fill at
                // Progress 1 eases toward 0.8.
                _lineProgress = Mathf.Lerp(_lineProgress,
                                            Mathf.Lerp(0, _endPosition, Mathf.InverseLerp(_timeline.DeadBatteryLocation + START_BUFFER, 1f, _timeline.Progress)),
                                            Time.deltaTime * SMOOTHING);
                // The renderer stays hidden while the fraction is exactly 0, which holds until the
                // timeline passes the start point.
                _renderer.enabled = _lineProgress > 0;
            }
        }

        private void UpdateTexture() {
            // Scrolls the texture horizontally by 0.05 per second, wrapping every 20 seconds.
            _renderer.material.mainTextureOffset = new Vector2(Mathf.Repeat(Time.time * 0.05f, 1f), 0);
        }

        private void UpdateLineRenderer() {
            _renderer.material.SetFloat(PROPERTY_NAME, _lineProgress);
        }

        private void LevelEndAnimation() {
            _levelEnded = true;

            // From here on, UpdateProgress skips its easing and only the tween changes the
            // fraction.
            Easing.TweenValue(_endPosition, 1f, END_STREAM_FILL_TIME, END_STREAM_FILL_EASE, t => {
                _lineProgress = t;
            });
        }
    }
}
