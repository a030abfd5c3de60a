/*
 * Passes this tuner's clamped and folded value to a shared TuningBlurBehaviourHandler instead of
 * driving a blur itself. OnPuzzleStart finds the handler, sends the start value and copies this
 * behaviour's blur settings onto it. Each update sends the value again with this behaviour as its
 * source.
 */
using UnityEngine;

namespace Puzzles.Tuning {
    public class CompoundBlurTunerBehaviour : AbstractTunerBehaviour {

        private TuningBlurBehaviourHandler _handler;
        [Range(1f, 16f)]
        public float blurDownscalingMin = 1f;
        [Range(1f, 16f)]
        public float blurDownscalingMax = 16f;
        [Range(0f, 10f)]
        public int blurPasses = 5;
        public float radius = 32f;

        public float fadeThreshold = 0.1f;

        public override void OnPuzzleStart(float initialValue) {
            base.OnPuzzleStart(initialValue);
            // The handler is found only here, so OnUpdate relies on OnPuzzleStart having run
            // first.
            _handler = FindObjectOfType<TuningBlurBehaviourHandler>();

            _handler.SetValue(LinearPingPong(ClampValue(initialValue)), this);
            _handler.blurDownscalingMax = blurDownscalingMax;
            _handler.blurDownscalingMin = blurDownscalingMin;
            _handler.blurPasses = blurPasses;
            _handler.fadeThreshold = fadeThreshold;
            _handler.radius = radius;
        }

        public override void OnUpdate(float value) {
            base.OnUpdate(value);
            // Same transform as the start value: clamped, then folded.
            _handler.SetValue(LinearPingPong(ClampValue(value)), this);
        }
    }
}
