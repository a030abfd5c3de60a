/*
 * Merges blur values from several CompoundBlurTunerBehaviour instances into one per frame and
 * applies it to the GaussianBlur and GrainyBlur on this object. Each behaviour calls SetValue
 * during the frame, and only its latest value is kept. LateUpdate averages the values, applies the
 * result and clears the table. A behaviour therefore counts only in frames where it calls. A frame
 * with no calls leaves the blur as it was.
 */
using System.Collections.Generic;
using Colorful;
using UnityEngine;

namespace Puzzles.Tuning
{
    public class TuningBlurBehaviourHandler : AbstractMonoBehaviour
    {
        [Range(1, 16)]
        public float blurDownscalingMin = 1;

        [Range(1, 16)]
        public float blurDownscalingMax = 16;
        
        [Range(0, 10)]
        public int blurPasses = 5;

        public float radius = 32;

        public float fadeThreshold = 0.1f;

        private bool _hasRun;
        private GaussianBlur _blur;
        private GrainyBlur _grainy;

        /// <summary>
        /// Keyed by behaviour, so repeated calls from one behaviour in a frame count once in the
        /// average.
        /// </summary>
        private Dictionary<CompoundBlurTunerBehaviour, float> _behaviours; 
        
        protected override void Awake()
        {
            base.Awake();
            _blur = GetComponent<GaussianBlur>();
            _grainy = GetComponent<GrainyBlur>();
            _behaviours = new Dictionary<CompoundBlurTunerBehaviour, float>();
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();
            
            if (_behaviours.Count < 1)
            {
                return;
            }

            float value = 0;

            foreach (KeyValuePair<CompoundBlurTunerBehaviour, float> kvp in _behaviours)
            {
                value += kvp.Value;
            }

            value /= _behaviours.Count;
            SetBlur(value);
            _behaviours.Clear();

        }

        public void SetValue(float value, CompoundBlurTunerBehaviour behaviour)
        {
            _behaviours[behaviour] = value;
        }

        private void SetBlur(float value)
        {
            if (_blur != null)
            {
                float blurAmount = value;
                float amount = 1f;
                float blurDownscaling = blurDownscalingMin;

                // Below fadeThreshold, the blur fades in through Amount at minimum downscaling.
                // Above it, Amount stays 1 and downscaling rises toward the max.
                if (blurAmount < fadeThreshold)
                {
                    amount = Mathf.Lerp(0, 1, blurAmount / fadeThreshold);
                }
                else
                {
                    // With the defaults, value 0.05 gives amount 0.5 and downscaling 1. Value 0.55
                    // gives InverseLerp 0.5, so downscaling is 1 + 15 × 0.5 = 8.5.
                    blurDownscaling = Mathf.Lerp(blurDownscalingMin, blurDownscalingMax,
                        Mathf.InverseLerp(fadeThreshold, 1, blurAmount));
                }

                _blur.Amount = amount;
                _blur.Downscaling = blurDownscaling;
                _blur.Passes = blurPasses;
            }

            if (_grainy != null)
            {
                // Grainy radius scales linearly; for example 0.55 × 32 = 17.6.
                _grainy.Radius = value * radius;
            }
        }
    }
}
