/*
 * Writes the tuner value, clamped and optionally folded, into a float property on the material of
 * the render content's renderer, and of its second renderer when present; the puzzle end sets both
 * to 0. Setup must supply the TuningRenderContent before OnPuzzleStart, which caches the renderers
 * that OnUpdate and OnPuzzleEnd use.
 */
using UnityEngine;

namespace Puzzles.Tuning {
    public class DistortTunerBehaviour : AbstractTunerBehaviour {
        private Renderer _renderer;
        private Renderer _secondRenderer;
        public string propertyName = "_Distortion";
        /// <summary>
        /// When true, 0.25 becomes ClampValue ≈0.245, then LinearPingPong ≈0.49; 0.5 reaches 1.
        /// </summary>
        public bool pingPong = true;

        public DistortTunerBehaviour()
            : base() {
        }

        protected float PingPong(float value) {
            if (pingPong) {
                return LinearPingPong(value);
            }
            return value;
        }

        public override void OnPuzzleStart(float initialValue) {
            base.OnPuzzleStart(initialValue);
            _secondRenderer = _tuningRenderContent.secondRenderer;
            _renderer = _tuningRenderContent.Renderer;
            // Writing through .material gives each renderer its own instance, so other objects
            // sharing the material are not changed.
            _renderer.material.SetFloat(propertyName, PingPong(ClampValue(initialValue)));
            if (_secondRenderer != null) {
                _secondRenderer.material.SetFloat(propertyName, PingPong(ClampValue(initialValue)));
            }
        }
        public override void OnPuzzleEnd() {
            base.OnPuzzleEnd();
            _renderer.material.SetFloat(propertyName, 0f);
            if (_secondRenderer != null) {
                _secondRenderer.material.SetFloat(propertyName, 0f);
            }
        }
        public override void OnUpdate(float value) {
            base.OnUpdate(value);
            _renderer.material.SetFloat(propertyName, PingPong(ClampValue(value)));
            if (_secondRenderer != null) {
                _secondRenderer.material.SetFloat(propertyName, PingPong(ClampValue(value)));
            }
        }
    }
}
