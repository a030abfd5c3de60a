/*
 * Base for the renderers that turn normalized dial values into an image on a render texture.
 * DialPuzzle calls Setup from its Awake, which targets the camera at the texture, hides the
 * camera, and hooks the puzzle's events: start turns the camera back on, and completion switches
 * off the camera's script components. Subclasses implement UpdateRenderTexture, which is called
 * each frame.
 */
using UnityEngine;

namespace Puzzles.Dial
{
    public abstract class AbstractDialPuzzleRenderer : AbstractMonoBehaviour
    {
        #region consts

        private const bool DISABLE_CAMERA = false;

        #endregion

        #region references

        [SerializeField] protected Camera _camera;

        #endregion

        #region methods

        internal abstract void UpdateRenderTexture(float[] values, RenderTexture renderTexture);

        #endregion

        #region methods

        internal void Setup(DialPuzzle puzzle, RenderTexture renderTexture)
        {
            puzzle.OnPuzzleCompleteEvent += OnPuzzleComplete;
            puzzle.OnPuzzleStartEvent += OnPuzzleStart;

            _camera.targetTexture = renderTexture;

            //disable the camera and gameObject by default
            _camera.enabled = false;
            _camera.gameObject.SetActive(false);
        }

        private void EnableRender()
        {
            _camera.gameObject.SetActive(true);
            _camera.enabled = true;
        }

        /// <summary>
        /// called when puzzle starts
        /// </summary>
        protected virtual void OnPuzzleStart(AbstractPuzzle puzzle)
        {
            EnableRender();
        }

        /// <summary>
        /// called when the puzzle is complete
        /// </summary>
        protected virtual void OnPuzzleComplete(AbstractPuzzle puzzle)
        {
            // Only MonoBehaviour components are disabled; the Camera is not one, so it stays
            // enabled.
            var components = _camera.GetComponents<MonoBehaviour>();
            for (int i = 0; i < components.Length; i++)
            {
                components[i].enabled = false;
            }
        }

        /// <summary>
        /// 0 and 1 give 0, 0.5 gives 1, and 0.25 and 0.75 both give 0.5, so the result is the
        /// scaled distance from the nearer end. InverseLerp clamps, so values outside 0..1 give 0.
        /// </summary>
        public static float PingPong(float value)
        {
            if (value > 0.5f)
            {
                return Mathf.InverseLerp(1.0f, 0.5f, value);
            }
            else
                return Mathf.InverseLerp(0.0f, 0.5f, value);
        }

        /// <summary>
        /// Returns 1 once any dial's PingPong exceeds thresshold, otherwise the largest PingPong
        /// divided by thresshold: with thresshold 0.5 and values 0.1 and 0.2, the largest is 0.4,
        /// which gives 0.8.
        /// </summary>
        protected float GetPingPongedSolutionInfluence(float[] values, float thresshold)
        {
            float max = 0.0f;

            foreach (var value in values)
            {
                float p = PingPong(value);
                if (p > thresshold)
                {
                    return 1f;
                }
                else if (p > max)
                {
                    max = p;
                }
            }

            return Mathf.Lerp(0, 1, max / thresshold);
        }
        
        protected float ApplyCurve(float value)
        {
            return Easing.EaseOutQuad(0.0f, 1.0f, value);
        }

        #endregion
    }
}
