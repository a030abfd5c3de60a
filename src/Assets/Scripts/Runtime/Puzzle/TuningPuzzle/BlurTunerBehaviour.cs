/*
 * Drives a Gaussian blur found in the scene from the tuner value. The value is clamped, optionally
 * folded by LinearPingPong, and curved into a 0→1→0 cycle. The low part of that curve fades the
 * blur amount in, and the rest raises the downscaling.
 */
using UnityEngine;

namespace Puzzles.Tuning {
    public class BlurTunerBehaviour : AbstractTunerBehaviour {
        public bool midpointSolution = false;
        private Colorful.GaussianBlur blur;
        [Range(1f, 16f)]
        public float blurDownscalingMin = 1f;
        [Range(1f, 16f)]
        public float blurDownscalingMax = 16f;
        [Range(0f, 10f)]
        public int blurPasses = 5;

        public float fadeThreshold = 0.1f;

        protected override void Awake() {
            base.Awake();
            // Takes the first GaussianBlur found at Awake; all instances of this behaviour drive
            // that same one.
            blur = FindObjectOfType<Colorful.GaussianBlur>();
        }

        public override void OnPuzzleStart(float initialValue) {
            base.OnPuzzleStart(initialValue);
            SetBlur(ClampValue(initialValue));
        }
        public override void OnPuzzleEnd() {
            base.OnPuzzleEnd();
            // Amount 0 when the puzzle ends.
            SetBlur(0f);
        }
        public override void OnUpdate(float value) {
            base.OnUpdate(value);
            SetBlur(ClampValue(value));
        }

        private void SetBlur(float value) {
            if (midpointSolution) {
                value = LinearPingPong(value);
            }
            var value2 = GetPeriodicCurvedValue(value);
            var i = 1f;
            var j = blurDownscalingMin;
            // With fadeThreshold 0.1 and downscaling 1..16: a curved 0.05 gives amount 0.5 at
            // downscaling 1, and a curved 0.55 gives amount 1 at downscaling 8.5.
            if (value2 < fadeThreshold) {
                i = Mathf.Lerp(0f, 1f, value2 / fadeThreshold);
            } else {
                j = Mathf.Lerp(blurDownscalingMin, blurDownscalingMax, Mathf.InverseLerp(fadeThreshold, 1f, value2));
            }
            blur.Amount = i;
            blur.Downscaling = j;
            blur.Passes = blurPasses;
        }
    }
}
