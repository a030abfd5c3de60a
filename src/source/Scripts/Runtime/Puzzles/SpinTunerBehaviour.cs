/*
 * Spins the shared tuning render content. In Manual style it sets the spin angle from the value.
 * In Speed style it sets a spin speed from the base periodic curve of the clamped value, with
 * maxSpeed as its second argument. The content is reset and spin enabled at puzzle start, and spin
 * is disabled at puzzle end.
 */
using UnityEngine;

namespace Puzzles
{
    namespace Tuning
    {
        public class SpinTunerBehaviour : AbstractTunerBehaviour
        {
            public enum SpinStyle
            {
                Speed,
                Manual
            }
            public SpinStyle spinStyle;
            public float maxSpeed = 0.5f;

            public override void OnUpdate(float value)
            {
                base.OnUpdate(value);
                // % 360 keeps the sign, so 370 gives 10 but -30 stays -30.
                if (spinStyle == SpinStyle.Manual) _tuningRenderContent.SpinValue = (value) % 360;
                else _tuningRenderContent.spinSpeed = GetPeriodicCurvedValue(ClampValue(value), maxSpeed);
            }

            public override void OnPuzzleStart(float initialValue)
            {
                base.OnPuzzleStart(initialValue);
                // The shared content is reset before spin is enabled and its initial value set.
                _tuningRenderContent.ResetContent();
                _tuningRenderContent.spin = true;
                if (spinStyle == SpinStyle.Manual) _tuningRenderContent.SpinValue = (initialValue);
                else _tuningRenderContent.spinSpeed = initialValue;
            }

            public override void OnPuzzleEnd()
            {
                base.OnPuzzleEnd();
                _tuningRenderContent.spin = false;
            }
        }
    }
}
