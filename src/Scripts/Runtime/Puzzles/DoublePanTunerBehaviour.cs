/*
 * Overlays a second renderer on the shared tuning render content and drives a double-pan value
 * from the tuner value while the puzzle runs. OnPuzzleStart resets the content, enables double
 * panning, sets the initial value and gives the second renderer the assigned material and alpha.
 * OnUpdate passes each clamped value through the base periodic curve with offsetMax. OnPuzzleEnd
 * disables double panning and hides the second renderer.
 */
using UnityEngine;

namespace Puzzles
{
  namespace Tuning
  {
    public class DoublePanTunerBehaviour : AbstractTunerBehaviour
    {
        public Material material;
        public bool useUVs;
        public string alphaProperty = "_Alpha";
        public float alphaValue = 0.5f;
        [Range(0,1)]
        public float offsetMax = 0.5f;
        

        public override void OnUpdate(float value)
        {
            base.OnUpdate(value);
            _tuningRenderContent.DoublePanValue = GetPeriodicCurvedValue(ClampValue(value), offsetMax);
        }

        public override void OnPuzzleStart(float initialValue)
        {
          base.OnPuzzleStart(initialValue);
          _tuningRenderContent.ResetContent();
          _tuningRenderContent.doublePan = true;
          _tuningRenderContent.DoublePanValue = GetPeriodicCurvedValue(ClampValue(initialValue), offsetMax );
          _tuningRenderContent.secondRenderer.gameObject.SetActive(true);
          _tuningRenderContent.secondRenderer.material = material;
          _tuningRenderContent.secondRenderer.material.SetFloat(alphaProperty, alphaValue);
          _tuningRenderContent.doublePanUV = useUVs;
        }

        public override void OnPuzzleEnd()
        {
            base.OnPuzzleEnd();
            _tuningRenderContent.doublePan = false;
            _tuningRenderContent.secondRenderer.gameObject.SetActive(false);
        }
    }
  }
}
