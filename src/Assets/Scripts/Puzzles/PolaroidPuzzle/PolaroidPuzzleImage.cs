/*
 * Drives one polaroid photo of the puzzle: it fades the photo through a shader float, fades its
 * caption by alpha, and animates it in and out. Show activates the object, hides the caption and
 * starts a coroutine that places the photo at the start pose from _dimensions, waits the
 * configured delay, then tweens position, scale and rotation to the end pose. AnimateSolved later
 * tweens the photo from that end pose towards the parent's local origin at a smaller scale. Both
 * animations read their poses and timings from the same _dimensions object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Puzzles.Polaroid
{
    public class PolaroidPuzzleImage : AbstractMonoBehaviour
    {
        #region Definitions

        /// <summary>
        /// Name of the shader float that SetFade writes, so the renderer's material must expose a
        /// property with this exact name.
        /// </summary>
        private const string FADE_PROPERTY_NAME = "_FadeValue";
        #endregion

        #region Component references
        [Header("Component references")]
        [SerializeField]
        private Renderer _renderer;

        [SerializeField]
        private Text _text;
        #endregion

        #region Values
        /// <summary>
        /// Supplies the start and end poses, scales and timings for both the show and the solved
        /// animation, so it must be set before Show or AnimateSolved runs.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        private PolaroidPuzzleImageExpandedDimensions _dimensions;
        #endregion

        #region Misc
        private Touchable _touchable;
        #endregion

        /// <summary>
        /// Uniform scale the photo shrinks to when solved; with EndScale 1 and this 0.2, it ends at
        /// a fifth of its shown size.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        private float _solvedScale = 0.2f;

        [SerializeField]
        [HideInInspector]
        private float _solvedAnimationTime = 2;

        [SerializeField]
        [HideInInspector]
        private Easing.Type _solvedAnimationEase = Easing.Type.QuadOut;
        #region Properties

        public Renderer Renderer
        {
            get { return _renderer; }
        }
        #endregion

        #region Methods
        public void SetFade(float value)
        {
            // Reading Renderer.material gives this renderer its own material instance, so the fade
            // changes only this photo and not others sharing the asset.
            _renderer.material.SetFloat(FADE_PROPERTY_NAME, value);
        }


        public void SetTextFade(float value)
        {
            // Keeps the caption's RGB and replaces only its alpha, so 0 hides the text and 1 makes
            // it fully opaque.
            _text.color = new Color(_text.color.r, _text.color.g, _text.color.b, value);
        }
        #endregion

        public void Show()
        {
            // A coroutine cannot start on an inactive object, so activation has to come first, and
            // the caption starts invisible.
            gameObject.SetActive(true);
            SetTextFade(0);
            StartCoroutine(Coroutine_Show());
        }

        public void AnimateSolved()
        {
            Debug.Log("Animating solved!");
            // Position and scale share the solved time and ease, while the rotation below uses the
            // show timing from _dimensions, so the rotation can finish at a different moment.
            transform.TweenLocalPosition(transform.localPosition, Vector3.zero, _solvedAnimationTime, _solvedAnimationEase);
            transform.TweenScale(Vector3.one * _dimensions.EndScale, Vector3.one * _solvedScale, _solvedAnimationTime, _solvedAnimationEase);
            transform.TweenLocalRotation(_dimensions.EndRotation, Quaternion.identity, _dimensions.ShowAnimationTime, _dimensions.ShowAnimationEase);
        }

        #region Coroutine
        private System.Collections.IEnumerator Coroutine_Show ()
        {
            // Snapping to the start pose before the delay keeps the photo off its final spot while
            // it waits.
            this.transform.position = _dimensions.StartPosition;
            yield return new WaitForSeconds(_dimensions.ShowAnimationDelay);
            this.transform.TweenPosition(_dimensions.StartPosition, _dimensions.EndPosition, _dimensions.ShowAnimationTime, _dimensions.ShowAnimationEase);
            this.transform.TweenScale(Vector3.one * _dimensions.StartScale, Vector3.one * _dimensions.EndScale, _dimensions.ShowAnimationTime, _dimensions.ShowAnimationEase);
            this.transform.TweenLocalRotation(_dimensions.StartRotation, _dimensions.EndRotation, _dimensions.ShowAnimationTime, _dimensions.ShowAnimationEase);
        }
        #endregion
    }
}
