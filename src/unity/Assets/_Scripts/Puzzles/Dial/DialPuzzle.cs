/*
 * Drives a dial puzzle: each frame it reads the normalized dial values from DialPuzzleInput and
 * hands them to the renderer, whose output texture is also shown in a preview image. Awake wires
 * the renderer and texture before Start sets up the input. The puzzle's own start and complete
 * events slide the preview in and flash the fader. Once the input reports every dial solved, a
 * zeroed array is rendered once and Update stops feeding values.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Game;


namespace Puzzles.Dial
{
    /// <summary>
    /// controller for any type of dial puzzle
    /// </summary>
	public class DialPuzzle : AbstractPuzzle
    {
        #region consts

        private const float IMAGE_HIDE_DISTANCE = 1024.0f;
        private const float IMAGE_SHOW_TIME = 1.0f;
        private const float IMAGE_SHOW_DELAY = 1.3f;

        #endregion

		#region references
		
        [SerializeField] private AbstractDialPuzzleRenderer _dialPuzzleRenderer;
        [SerializeField] private CanvasGroup _imageContainer;
		[SerializeField] private RawImage _image;
        [SerializeField] private Image _fader;
        [SerializeField] private DialPuzzleInput _dialPuzzleInput;
        [SerializeField] private bool _doNotHideImageOnStart;
        [SerializeField] private RenderTexture _renderTexture;
        [SerializeField] private FMODUnity.StudioEventEmitter _sfxComplete;

		#endregion

		#region fields

		/// <summary>
		/// After the first unsolved Update this holds the same array instance as
		/// DialPuzzleInput.Values, not a copy.
		/// </summary>
		private float[] _dialValues;

		#endregion
		
		#region properties

		public float[] DialValues { get { return _dialValues; } }

		public int DialCount { get { return _dialPuzzleInput.Count; } }
		
		#endregion
	
		#region methods
		
		protected override void Awake()
		{
			base.Awake();
			
			CreateRenderTexture();
			SetImageTexture();
			if(!_doNotHideImageOnStart)
			{
				DisableImage();
			}
			
            OnPuzzleStartEvent += OnPuzzleStart;
            OnPuzzleCompleteEvent += OnPuzzleComplete;
		}

        protected override void Start()
        {
            base.Start();
            _dialPuzzleInput.Setup(this);
        }
		
		protected override void Update()
		{
			base.Update();
			
			//check if is complete
			if(!_isSolved)
			{
                // Besides the dials, pressing S while the content node is in its Started state
                // also marks the puzzle solved.
                if (_dialPuzzleInput.IsSolved || ((this.ContentNode.CurrentState == ContentNode.State.Started) && Input.GetKeyDown(KeyCode.S)))
				{
					_isSolved = true;
					// An all-zero array renders every dial as exactly on its solution, since
					// PingPong(0) is 0.
					_dialPuzzleRenderer.UpdateRenderTexture(new float[4], _renderTexture);
				}
				else
				{
					_dialValues = _dialPuzzleInput.Values;
					_dialPuzzleRenderer.UpdateRenderTexture(_dialValues, _renderTexture);
				}
			}
		}
        #endregion

        #region callbacks

        private void OnPuzzleStart(AbstractPuzzle puzzle)
        {
            ShowImage();

            //notify the node immdieatly
            this.ContentNode.StartNode();
        }

        private void OnPuzzleComplete(AbstractPuzzle puzzle)
        {
            StartCoroutine(coroutine_FlashPuzzle());

            if (_sfxComplete != null)
            {
                _sfxComplete.Play();
            }

            // Disabling this component stops Update, but coroutines started on it, such as the
            // flash, keep running.
            enabled = false;
        }

        #endregion

        #region methods

        /// <summary>
        /// Created the render texture at proper size or supplies it with the input supplied one
        /// </summary>
        private void CreateRenderTexture()
        {
			if (_dialPuzzleRenderer)
			{
				if (_renderTexture == null)
				{
					// Created only when no texture is assigned in the inspector. Without a
					// renderer no texture is created, and SetImageTexture then assigns whatever is
					// set.
					_renderTexture = new RenderTexture(1024, 1024, 24);
				}
				_dialPuzzleRenderer.Setup(this, _renderTexture);
			}
        }

		/// <summary>
		/// Sets the render texture to the preview image
		/// </summary>
		private void SetImageTexture()
		{
			_image.texture = _renderTexture;
		}

		/// <summary>
		/// disables the preview image
		/// </summary>
		private void DisableImage()
		{
			_imageContainer.gameObject.SetActive(false);
		}

        /// <summary>
        /// animates a slide-in image show
        /// </summary>
        private void ShowImage()
        {
            // With the image never hidden there is nothing to slide in.
            if (_doNotHideImageOnStart)
                return;

            StartCoroutine(coroutine_ShowImage());
        }

        private void SetFaderAlpha(float alpha)
        {
            _fader.color = new Color(_fader.color.r, _fader.color.g, _fader.color.b, alpha);
        }

		#endregion

		#region coroutines

        private IEnumerator coroutine_ShowImage()
        {
            yield return new WaitForSeconds(IMAGE_SHOW_DELAY);
            _imageContainer.gameObject.SetActive(true);
            // The container is placed IMAGE_HIDE_DISTANCE below its resting y and slid back up to
            // it over IMAGE_SHOW_TIME, with only the y component given.
            yield return Easing.TweenLocalPosition(_imageContainer.transform, new Nullable3(null, _imageContainer.transform.localPosition.y - IMAGE_HIDE_DISTANCE, null), new Nullable3(null, _imageContainer.transform.localPosition.y, null), IMAGE_SHOW_TIME, Easing.Type.QuadOut);
        }

        private IEnumerator coroutine_FlashPuzzle()
        {
            _fader.enabled = true;
            // A zero-length tween sets the fader fully opaque at once, and the next step fades it
            // out over 0.6 seconds.
            yield return Easing.TweenValue(from: 0, to: 1, duration: 0, type: Easing.Type.Linear, updateHandler: SetFaderAlpha);
            yield return Easing.TweenValue(from: 1, to: 0, duration: 0.6f, type: Easing.Type.Linear, updateHandler: SetFaderAlpha);
            _fader.enabled = false;
        }
		#endregion
    }
}
