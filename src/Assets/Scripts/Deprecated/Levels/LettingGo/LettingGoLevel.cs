/*
 * Plays a walking scene driven by one shared value, _timelineValue, which runs from 0 to 1.
 * Coroutines are the only code that writes it, and Update reads it every frame to move and fade
 * Krish, lower the cello volume and hide the title. After the start button is pressed,
 * coroutine_Walk raises the timeline over twenty seconds. A touch stops the walk and
 * coroutine_Wait rewinds the timeline toward zero, then walking starts again. If the walk reaches
 * 1 without a touch, EndLevel slides Flo, fades the background, zooms the camera and shows the end
 * button.
 */
using System.Collections;
using UnityEngine;
using FMODUnity;

namespace Levels.LettingGo {

	public class LettingGoLevel : AbstractLevel {
		private const float BACKGROUND_COLOR_SPEED = 2f;
		private const float BACKGROUND_MOVE_SPEED = 0.02f;
		private const float TITLE_COLOR_SPEED = 2f;
		private const float KRISH_FADE_DISTANCE = 1f;
		private const float TITLE_FADE_TIMELINE_TIME = 0.15f;

		[Header("Characters")]
		[SerializeField]
		private GameObject _flo;
		[SerializeField]
		private GameObject _krish;

		[Header("Footprints")]
		[SerializeField]
		private LettingGoFootprintSpawner _footprints;
	
		[Header("End Camera")]
		[SerializeField]
		private CameraRegionComponent _endCameraRegion;

		[Header("UI")]
		[SerializeField]
		private CanvasGroup _title;
		[SerializeField]
		private NavButton _startButton;
		[SerializeField]
		private NavButton _endButton;	
		
		[Header("Background")]
		[SerializeField]
		private SpriteRenderer _background;
		
		[Header("Outro")]
		[SerializeField]
		private LettingGoOutroPanel _outroPanel;
		[SerializeField]
		private ContentNode _puzzleNode;

		[Header("Audio")]
		[SerializeField]
		private StudioEventEmitter _bgmKrishAmbience;
		[SerializeField]
		private StudioEventEmitter _bgmKrishCello;
		[SerializeField]
		private StudioEventEmitter _bgmOutro;

		private bool _showTitle;
		/// <summary>
		/// Progress value from 0 to 1. Update maps it onto Krish's position and alpha, the cello
		/// volume and the title cutoff.
		/// </summary>
		private float _timelineValue;
		private bool _started;
		private bool _ending;
		private Vector3 _titleStartPosition;
		/// <summary>
		/// Seconds that coroutine_Wait takes to rewind from timeline 1 to 0. Shorter rewinds take a
		/// proportional share of this time.
		/// </summary>
		private float _fadeInTime = 6f; 
		/// <summary>
		/// Seconds of walking with no touch that coroutine_Walk needs to take the timeline from 0
		/// to 1 and end the level.
		/// </summary>
		private float _fadeOutTime = 20f; 

		/// <summary>
		/// Half the background sprite's width. The scroll offset wraps back to zero after this
		/// span.
		/// </summary>
		private float _backgroundWidth;
		private float _backgroundPosition;
		private float _backgroundStart;

		/// <summary>
		/// Counts the touches that interrupted the walk. EndLevel reports the total to analytics.
		/// </summary>
		private int _touches = 0;

		// Flo
		private bool _floWalking;
		private SpriteRenderer _floRenderer;
		private Animator _floAnimator;
		private Vector3 _floStartPosition;
		private Vector3 _floEndPosition;
		
		// Krish
		private bool _krishWalking;
		private SpriteRenderer _krishRenderer;
		private Animator _krishAnimator;
		private Color _krishStartColor;
		private Vector3 _krishStartPosition;
		private Vector3 _krishEndPosition;

		/// <summary>
		/// Handle to the running walk coroutine, kept so StopWalk can cancel it before a new walk
		/// or the ending starts.
		/// </summary>
		private IEnumerator _walkCoroutine;

		protected override void Awake() {
			base.Awake();
			_showTitle = false;
			_started = false;
			_ending = false;
			_title.alpha = 0f;
			_titleStartPosition = _title.transform.localPosition;
			
			_floWalking = true;
			_floRenderer = _flo.GetComponent<SpriteRenderer>();
			_floAnimator = _flo.GetComponent<Animator>();
			_floStartPosition = _flo.transform.localPosition;
			_floEndPosition = Vector3.zero;
			
			_krishWalking = true;
			_krishRenderer = _krish.GetComponent<SpriteRenderer>();
			_krishAnimator = _krish.GetComponent<Animator>();
			_krishStartColor = _krishRenderer.color;
			_krishStartPosition = _krish.transform.localPosition;
			// Krish's end position is KRISH_FADE_DISTANCE (one unit) to the right, so the distance
			// between start and end is always 1.
			_krishEndPosition = _krishStartPosition + new Vector3(KRISH_FADE_DISTANCE, 0f, 0f);
			
			_outroPanel.OnNodeStartEvent += OnOutroStart;  

			// Setup background parallax stuff
			_backgroundWidth = _background.size.x / 2f;
			// The parallax scroll is added to this authored x each frame instead of building up on
			// the current position.
			_backgroundStart = _background.transform.localPosition.x;
		}

		protected override void Start() {
			base.Start();
			_startButton.OnClickEvent += OnStartClicked;
			_endButton.OnClickEvent += OnEndClicked; 

			// Disables the start button
			_startButton.SetStateImmediate(NavButtonState.Hidden);

			// These touch subscriptions stay live all the time. OnTouchBegin itself filters out
			// touches before the start button is pressed and during the ending.
			TouchInputManager.Instance.OnTouchBeginEvent += OnTouchBegin;
			TouchInputManager.Instance.OnTouchEndEvent += OnTouchEnd; 

			// coroutine_Start runs the intro and launches the first walk.
			StartCoroutine(coroutine_Start());
		}

		private void OnStartClicked() {
			_started = true;
		}

		private void OnNextClicked() {
			_puzzleNode.CompleteNode();
			_bgmOutro.Play();

			TweenValue(0f, 1f, 2f, Easing.Type.Linear, (value) => {
				_bgmOutro.SetParameter("volume", value);
				_bgmKrishAmbience.SetParameter("volume", 1f-value);
			});
		}

		private void OnEndClicked() {
			CompleteLevel();
		}

		protected override void Update() {
			base.Update();

			// Update audio
			_bgmKrishCello.SetParameter("volume", 1f-_timelineValue);

			// Hide title once timeline hits threshold
			if (_timelineValue > TITLE_FADE_TIMELINE_TIME) {
				_showTitle = false;
			}
			
			// Update title color
			_title.alpha = Mathf.Lerp(_title.alpha, _showTitle ? 1 : 0, LocalDeltaTime * TITLE_COLOR_SPEED);

			// Move krish and fade him out
			_krish.transform.SetLocalPosition(x: Easing.Ease(Easing.Type.Linear, _krishStartPosition.x, _krishEndPosition.x, _timelineValue));
			// Only the alpha channel is scaled. At timeline 0.25, Krish keeps 75% of his starting
			// alpha, and at 1 he is invisible.
			_krishRenderer.color = _krishStartColor * new Color(1f, 1f, 1f, Mathf.Lerp(1f, 0f, _timelineValue));

			// Update background position if flo is walking
			if (_floWalking) {
				_backgroundPosition	+= Time.deltaTime * BACKGROUND_MOVE_SPEED;
				// Mathf.Repeat keeps the offset in [0, _backgroundWidth). With a 10-unit-wide
				// sprite the offset loops every 5 units, which is 250 seconds at 0.02 per second.
				_backgroundPosition = Mathf.Repeat(_backgroundPosition, _backgroundWidth);
			}

			// Move background position for parallax
			_background.transform.SetLocalPosition(x: _backgroundStart + _backgroundPosition);

			// Update walk animation
			if (_ending) {
				// After the ending begins, the animator bool and the footprint motion are no
				// longer written and keep their last values.
				return;
			}
			_floAnimator.SetBool("walking", _floWalking);
			_footprints.IsMoving = _floWalking;
		}

		private void OnTouchBegin(TouchInfo touch) {
			if (!_started || _ending) {
				return;
			}
			HapticFeedback.Trigger(HapticFeedbackPattern.ImpactLight);
			_floWalking = false;
			// StartWait cancels the walk before the rewind begins, so the two never write the
			// timeline at the same time.
			StartWait();
			_touches ++;
		}

		private void OnTouchEnd(TouchInfo touch) {

		}

		private void StartWait() {
			StopWalk();
			StartCoroutine(coroutine_Wait());
		}

		private void StopWalk() {
			if (_walkCoroutine != null) {
				// StopCoroutine needs the same IEnumerator instance that was passed to
				// StartCoroutine, which is why StartWalk keeps it.
				StopCoroutine(_walkCoroutine);
			}
			_walkCoroutine = null;
		}

		private void StartWalk() {
			StopWalk();
			_walkCoroutine = coroutine_Walk();
			StartCoroutine(_walkCoroutine);
		}

		private void EndLevel() {
			StopWalk();
			StartCoroutine(coroutine_End());
			StartCoroutine(coroutine_ZoomCameraEnd());

			// The analytics call receives the number of interruptions counted in _touches.
			AnalyticsManager.OnLettingGoLevelComplete(_touches);
		}

		private void OnOutroStart() {

		}
		
		private IEnumerator coroutine_Start() {
			yield return WaitForSeconds(0.4f);
			_showTitle = true;
			_startButton.SetState(NavButtonState.Visible);
			
			// Wait until start button is clicked
			while (!_started) {
				// Checks once per frame until OnStartClicked sets _started.
				yield return null;
			}
			_startButton.SetState(NavButtonState.Hidden);
			
			yield return WaitForSeconds(1f);
			StartWalk();
		}

		private IEnumerator coroutine_Wait() {
			// Flo is not walking so hit him with the idle animation
			_floWalking = false;
			_krishWalking = true;
			
			float maxDistance = Vector2.Distance(_krishStartPosition, _krishEndPosition);
			float currentDistance = Vector2.Distance(_krish.transform.localPosition, _krishEndPosition); 
			// Krish sits at a distance of (1 - timeline) from the end, so this works out to
			// _fadeInTime × timeline. For example, timeline 0.5 gives 6 × 0.5 = 3 seconds. At
			// timeline 0 the time is 0 and the loop is skipped.
			float time = _fadeInTime * (1f - currentDistance/maxDistance);
			float t = 0f;

			float timelineFrom = _timelineValue;
			while (t < time) {
				float val = t/time;
				_showTitle = true;
				// The rewind eases from the value at the moment of the touch down to 0. The title
				// is also forced visible again.
				_timelineValue = Mathf.Lerp(timelineFrom, 0f, val);
				t += LocalDeltaTime;
				yield return null;
			}
			_floWalking = false;
			_krishWalking = false;
			yield return WaitForSeconds(0.1f);

			// Start walking again
			StartWalk();
		}

		private IEnumerator coroutine_Walk() {
			float t = 0f;
			_krishWalking = true;
			_floWalking = true;
			while (t < _fadeOutTime) {
				float val = t/_fadeOutTime;
				// The walk always restarts the timeline from 0, which matches where the rewind
				// left it.
				_timelineValue = Mathf.Lerp(0f, 1f, val);
				t += LocalDeltaTime;
				yield return null;
			}
			EndLevel();
		}

		private IEnumerator coroutine_End() {
			// Setting _ending first blocks further touches and stops Update from changing the
			// animator and footprints.
			_ending = true;
			_showTitle = false;

			float t = 0f;
			while(t < 2f) {
				float val = t / 2f;
				// Over two seconds, Flo eases from her authored x to x 0 while the background
				// alpha falls from 1 to 0.
				_flo.transform.SetLocalPosition(x: Easing.Ease(Easing.Type.SineInOut, _floStartPosition.x, _floEndPosition.x, val));
				_background.color = _background.color.ToAlpha(1f-val);
				
				t += LocalDeltaTime;
				yield return null;
			}
		}

		private IEnumerator coroutine_ZoomCameraEnd() {
			float startTime = Time.time;
			float endTime = startTime + 5f;
			CameraRegion startRegion = LevelCamera.Instance.CurrentRegion;
			CameraRegion endRegion = _endCameraRegion.region;

			// Uses Time.time across a fixed five-second window instead of LocalDeltaTime.
			while (Time.time < endTime) {
				float t = Mathf.InverseLerp(startTime, endTime, Time.time);
				LevelCamera.Instance.Lerp(startRegion, endRegion, Easing.Ease(Easing.Type.HalfSineInOut, 0f, 1f, t));
				yield return null;
			}

			// Sets the end region exactly, because the loop stops before the eased value reaches
			// 1.
			LevelCamera.Instance.Set(endRegion);
			
			// Show end button
			_endButton.SetState(NavButtonState.Visible);
		}
	}
}
