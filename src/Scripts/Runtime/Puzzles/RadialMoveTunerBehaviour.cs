/*
 * Moves the shared tuning render content in a circle whose radius and speed follow the tuner
 * value. The radial motion is enabled at puzzle start and disabled at puzzle end.
 */
using UnityEngine;

namespace Puzzles
{
    namespace Tuning
    {
        public class RadialMoveTunerBehaviour : AbstractTunerBehaviour
        {
            public float maxRadius = 0.1f;
            public float maxSpeed = 1;
            public float minSpeed = 0.5f;
            public override void OnUpdate(float value)
            {
                base.OnUpdate(value);
                // Maps the clamped value through sin(value·π). A value of 0.5 gives 1, which means
                // maxSpeed and maxRadius. Values of 0 or 1 give 0, which means minSpeed and zero
                // radius.
                float perVal = Mathf.Sin((ClampValue(value)) * Mathf.PI);
                _tuningRenderContent.radialSpeed = Mathf.Lerp(minSpeed, maxSpeed, perVal);
                _tuningRenderContent.radius = Mathf.Lerp(0, (maxRadius), Mathf.Abs(perVal));
            }

            public override void OnPuzzleStart(float initialValue)
            {
                base.OnPuzzleStart(initialValue);
                _tuningRenderContent.radial = true;
            }

            public override void OnPuzzleEnd()
            {
                base.OnPuzzleEnd();
                _tuningRenderContent.radial = false;
            }
        }
    }
}
