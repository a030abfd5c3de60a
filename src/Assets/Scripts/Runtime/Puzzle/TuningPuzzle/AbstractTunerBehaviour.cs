using UnityEngine;

namespace Puzzles.Tuning {
    public abstract class AbstractTunerBehaviour : AbstractMonoBehaviour {
        protected AbstractTuner _tuner;
        protected TuningRenderContent _tuningRenderContent;
        public float solutionThreshold = 0.02f;

        public virtual void OnUpdate(float value) { }
        public virtual void OnPuzzleStart(float initialValue) { }
        public virtual void OnPuzzleEnd() { }

        /// <summary>Mono.Behaviour: Awake</summary>
        protected override void Awake() {
            base.Awake();
            // The tuner must be on the same GameObject.
            _tuner = GetComponent<AbstractTuner>();
        }

        public void Setup(TuningRenderContent renderContent) {
            _tuningRenderContent = renderContent;
        }

        protected virtual float ClampValue(float value) {
            // Dead zones of half the threshold at each end snap to 0 and 1, and the middle is
            // rescaled. With 0.02, values below 0.01 give 0, above 0.99 give 1, and 0.255 gives
            // 0.25.
            var threshold = solutionThreshold / 2f;
            if (value < threshold) {
                return 0f;
            } else if (value > 1f - threshold) {
                return 1f;
            }
            return Mathf.InverseLerp(threshold, 1f - threshold, value);
        }

        /// <summary>Gets a value (from 0 to max) that curves the value into a 0 => 1 => 0 sequence.</summary>
        /// <param name="value">Value from the abstract tuner.</param>
        /// <param name="max">Maximum the value goes to.</param>
        protected float GetPeriodicCurvedValue(float value, float max = 1f) {
            // Uses the fractional part, so 1 maps back to 0, and the sign of a negative input is
            // kept. The result rises to 1 at 0.5 and falls back to 0. Both 0.25 and 0.75 give the
            // eased value of 0.5.
            var value2 = value % 1f;
            if (value2 > 0.5f) {
                value2 = Easing.EaseOutQuint(0, 1, (1f - value2) * 2f);
            } else {
                value2 = Easing.EaseOutQuint(0, 1, value2 * 2f);
            }
            return value2 * max;
        }

        /// <summary>Returns a value that eases from 0 to 1 within each quarter of the period.</summary>
        /// <param name="value">Value ranging from 0 to 1.</param>
        /// <param name="max">Multiplier for the value.</param>
        /// <returns>Eased value from 0 to max.</returns>
        protected float GetPeriodicPingPongCurvedValue(float value, float max = 1f) {
            var value2 = value % 1f;
            // Each quarter restarts at 0 and eases to 1. Exact 0.25 and 0.5 fall to the last
            // branch and give 0.
            if (value2 < 0.25f) {
                value2 = Easing.EaseOutQuint(0, 1, Mathf.InverseLerp(0f, 0.25f, value2));
            } else if (value2 > 0.25f && value2 < 0.5f) {
                value2 = Easing.EaseOutQuint(0, 1, Mathf.InverseLerp(0.25f, 0.5f, value2));
            } else if (value2 > 0.5f && value2 < 0.75f) {
                value2 = Easing.EaseOutQuint(0, 1, Mathf.InverseLerp(0.5f, 0.75f, value2));
            } else {
                value2 = Easing.EaseOutQuint(0, 1, Mathf.InverseLerp(0.75f, 1f, value2));
            }
            return value2 * max;
        }

        /// <summary>Returns a value that eases from 0 to 1 within each quarter of the first half of the period, and from 0 to -1 within each quarter of the second half.</summary>
        /// <param name="value">Value ranging from 0 to 1.</param>
        /// <param name="max">Multiplier for the value.</param>
        /// <returns>Eased value from -max to max.</returns>

        protected float GetPeriodicMinusOneToOneCurvedValue(float value, float max = 1f) {
            var value2 = value % 1f;
            // Same as the ping-pong curve, but the second half is negated. Exact boundaries also
            // give 0.
            if (value2 < 0.25f) {
                value2 = Easing.EaseOutQuint(0, 1, Mathf.InverseLerp(0f, 0.25f, value2));
            } else if (value2 > 0.25f && value2 < 0.5f) {
                value2 = Easing.EaseOutQuint(0, 1, Mathf.InverseLerp(0.25f, 0.5f, value2));
            } else if (value2 > 0.5f && value2 < 0.75f) {
                value2 = -Easing.EaseOutQuint(0, 1, Mathf.InverseLerp(0.5f, 0.75f, value2));
            } else {
                value2 = -Easing.EaseOutQuint(0, 1, Mathf.InverseLerp(0.75f, 1f, value2));
            }
            return value2 * max;
        }

        protected float LinearPingPong(float value) {
            // Maps 0 to 0, 0.5 to 1 and 1 to 0; both 0.25 and 0.75 give 0.5.
            if (value < 0.5f) {
                return value * 2f;
            }
            return (1f - value) * 2f;
        }
    }
}
