/*
 * Pans the shared tuning render content while the puzzle runs. In Manual style it sets the pan
 * offset directly. In Speed style it sets a signed pan speed derived from the value. Panning is
 * switched on at puzzle start and off at puzzle end.
 */
using UnityEngine;

namespace Puzzles
{
    namespace Tuning
    {
        public class PanTunerBehaviour : AbstractTunerBehaviour
        {
            public enum PanStyle
            {
                Speed,
                Manual
            }
            public PanStyle panStyle;
            public float maxSpeed = 0.5f;

            public override void OnUpdate(float value)
            {
                base.OnUpdate(value);
                // Keeps only the fractional part of the value. C# % keeps the sign, so 1.25
                // becomes 0.25 but -0.25 stays -0.25.
                if (panStyle == PanStyle.Manual) _tuningRenderContent.PanOffset = (value) % 1;
                else
                {
                    // Lerp(0, maxSpeed, |sin|) times the sign equals maxSpeed times sin. For
                    // example, 0.25 gives +maxSpeed, 0.75 gives -maxSpeed, and 0 or 0.5 give about
                    // zero.
                    float sin = Mathf.Sin(value * 2 * Mathf.PI);
                    _tuningRenderContent.panSpeed = Mathf.Lerp(0, maxSpeed, Mathf.Abs(sin)) * (sin > 0 ? 1 : -1);
                }
            }

            public override void OnPuzzleStart(float initialValue)
            {
                base.OnPuzzleStart(initialValue);
                _tuningRenderContent.pan = true;
                if (panStyle == PanStyle.Manual) _tuningRenderContent.PanOffset = (initialValue);
                else _tuningRenderContent.panSpeed = initialValue;
            }

            public override void OnPuzzleEnd()
            {
                base.OnPuzzleEnd();
                _tuningRenderContent.pan = false;
            }
        }
    }
}
