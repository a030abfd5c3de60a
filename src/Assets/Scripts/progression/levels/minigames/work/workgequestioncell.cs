/*
 * A single cell of the matching grid: it shows a dollar amount, tints its background by selection
 * and result, and turns a press-and-release into OnClickEvent for WorkMinigame. Init must run
 * first, because IsSelected asks the controller. Setup deals a new value after a short random
 * delay with an elastic pop-in, while SetupInstant does the same at once. Solve marks the cell
 * solved and counts its amount down to zero in grey. Solve and Incorrect both start a half-second
 * colour flash that Update blends toward.
 */
using System.Collections;
using RektTransform;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Levels.Minigames.Work
{
    public class WorkMinigameCell : AbstractMonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        // Delegates/Events
        public delegate void OnClickHandler(WorkMinigameCell cell);
		public event OnClickHandler OnClickEvent;

		// Constants
		private static readonly Color COLOR_BG_INACTIVE = new Color32(255, 255, 255, 0);
		private static readonly Color COLOR_BG_SELECTED = new Color32(109, 208, 247, 255);
		private static readonly Color COLOR_BG_CORRECT = new Color32(188, 247, 109, 255);
		private static readonly Color COLOR_BG_INCORRECT = new Color32(249, 73, 73, 255);

		/// <summary>
		/// A custom numeric format: '$' is copied as is and '0' is the rounded integer part, so 42
		/// displays as "$42".
		/// </summary>
		private const string TEXT_FORMAT = "$0";
        public const float SELECTED_SCALE = 1.2f;
		public const float SOLVED_SCALE = 0.7f;

		public const float SCALE_LERP_SPEED = 10f;

		// Serialized Values
		[SerializeField] private Text _text = null;
		[SerializeField] private RectTransform _textContainer = null;
		[SerializeField] private Image _background = null;
		[SerializeField] private CanvasGroup _backgroundCanvasGroup = null;

		// External Data
		private WorkMinigame _controller = null;

		// Component Data
		private RectTransform _rectTransform = null;
		private CanvasGroup _canvasGroup = null;

		// Data
		private bool _isPressed = false;
		private float _value = 0f;
		private bool _isSolved = false;

		private Color _stateColor;
		private float _lastStateTime = float.MinValue;

        /// Properties
        public float Value { get { return _value; } }

        /// <summary>
        /// IsSelected comes from the controller's selection list, so it reads the controller on
        /// every call.
        /// </summary>
        public bool IsSelected { get { return _controller.IsCellSelected(this); } }
        public bool IsSolved { get { return _isSolved; } }

        /// Lifecycle
        protected override void Awake()
        {
            base.Awake();

			_canvasGroup = GetComponent<CanvasGroup>();
			_rectTransform = GetComponent<RectTransform>();

			_isSolved = false;
		}
        protected override void Update()
        {
            base.Update();

			Color wantedColor = COLOR_BG_INACTIVE;
			if(IsSelected)
				wantedColor = COLOR_BG_SELECTED;
			// For half a second after Solve or Incorrect the flash colour overrides the selected
			// or inactive colour; float.MinValue keeps this from triggering before any result.
			if(Time.time - _lastStateTime < 0.5f)
				wantedColor = _stateColor;

			// The colour eases toward the target each frame instead of snapping, except that Solve
			// and Incorrect set the flash colour directly.
			_background.color = Color.Lerp(_background.color, wantedColor, LocalDeltaTime * SCALE_LERP_SPEED);
        }

		/// Methods
		public void Init(WorkMinigame controller, Vector2 size, Vector2 position, int index)
		{
			gameObject.name = "[Cell] " + index;

			_controller = controller;
			_rectTransform.SetSize(size);
			_rectTransform.anchoredPosition = position;
		}

		public void SetupInstant(float value)
		{
			// Same as Setup but without the random delay or pop-in animation.
			ResetCell();

			_value = value;
			_text.text = value.ToString(TEXT_FORMAT);
		}
		public void Setup(float value)
		{
			StartCoroutine(coroutine_Setup(value));
		}

		private void ResetCell()
		{
			_isPressed = false;
			_isSolved = false;
			_value = 0f;
			_text.text = string.Empty;
			_text.color = Color.black;
			_lastStateTime = float.MinValue;
		}

		public void Solve()
		{
			StartCoroutine(coroutine_Solve());

			_stateColor = COLOR_BG_CORRECT;
			_background.color = COLOR_BG_CORRECT;
			_lastStateTime = Time.time;
		}
		public void Incorrect()
		{
			_stateColor = COLOR_BG_INCORRECT;
			_background.color = COLOR_BG_INCORRECT;
			_lastStateTime = Time.time;
		}

        public void OnPointerDown(PointerEventData eventData)
        {
			// A press is accepted only on an unsolved cell while the controller is Interactive;
			// the release then fires the click with no state check.
			if(_isSolved)
				return;
			if(_controller == null || _controller.CurrentState != WorkMinigame.State.Interactive)
                return;

			_isPressed = true;
        }
        public void OnPointerUp(PointerEventData eventData)
        {
			if(!_isPressed)
				return;

			// A cell that became solved between press and release does not fire a click.
			if(!_isSolved && OnClickEvent != null)
				OnClickEvent(this);

			_isPressed = false;
		}

		private IEnumerator coroutine_Setup(float value)
		{
            // The random delay of up to 0.3 s staggers the pop-in across cells; until ResetCell
            // runs after it, the cell keeps its old solved flag and value.
            yield return WaitForSeconds(Random.Range(0f, 0.3f));

			ResetCell();

			_value = value;
			_text.text = value.ToString(TEXT_FORMAT);

			const float TIME = 1.1f;
			float t = 0f;
			while (t < TIME)
			{
				float val = (t / TIME);

				// The text scales from 0 to 1 with an elastic overshoot over 1.1 s and is then
				// snapped to exactly 1.
				_textContainer.localScale = Vector3.one * Easing.Ease(Easing.Type.ElasticOut, 0f, 1f, val);

				t += LocalDeltaTime;
				yield return null;
			}
			_textContainer.localScale = Vector3.one;
		}
		private IEnumerator coroutine_Solve()
		{
			// This runs as soon as StartCoroutine is called, before the first yield, so IsSolved
			// is already true when Solve returns and GetRemainingCount sees it at once.
			_isSolved = true;

            const float TIME = 0.4f;
			float t = 0f;

			float start = _value;
			float end = 0f;

			Color startColor = _text.color;
			Color endColor = new Color(0.5f, 0.5f, 0.5f, 1f);

			while (t < TIME)
			{
				float val = (t / TIME);

				_text.text = Mathf.Lerp(start, end, val).ToString(TEXT_FORMAT);
				_text.color = Color.Lerp(startColor, endColor, val);

				t += LocalDeltaTime;
				yield return null;
			}
			_value = 0f;
			// The literal format string displays the same text that a formatted 0 would.
			_text.text = TEXT_FORMAT;
			_text.color = endColor;
		}
	}
}
