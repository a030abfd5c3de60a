/*
 * Animates a rotation shader property on the tuning renderers from elapsed game time. The tuner
 * value passed to OnUpdate is not used.
 */
using UnityEngine;
using Puzzles.Tuning;

namespace Puzzles
{
    namespace Tuning
    {
        public class RotationOverTimeTunerBehaviour : AbstractTunerBehaviour
        {
            public string propertyName = "_Rotation";
            public float rotationsPerSecond = 0.05f;
            private Renderer _renderer;
            private Renderer _secondRenderer;

            /// <summary>
            /// Caches the renderers once, after base.Start, so OnUpdate depends on Start having
            /// run. The second renderer may be absent, so it is null-checked before use.
            /// </summary>
            protected override void Start()
            {
                base.Start();
                _secondRenderer = _tuningRenderContent.secondRenderer;
                _renderer = _tuningRenderContent.Renderer;
            }
            public override void OnUpdate(float value)
            {
                base.OnUpdate(value);
                // This value grows without bound: at 0.05 it reaches 1 after 20 seconds of
                // Time.time.
                float anim = Time.time * rotationsPerSecond;
                _renderer.material.SetFloat(propertyName, anim);
                if (_secondRenderer != null)
                    _secondRenderer.material.SetFloat(propertyName, anim);
            }
        }
    }
}
