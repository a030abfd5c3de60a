/*
 * Runs a timed tug-of-war between the player's jigsaw puzzles and AI-solved puzzles, tracked as
 * one score in [-1, 1] where positive favours Florence and negative favours Krish. StartActivity
 * starts both loops after a one-second delay. Each finished player puzzle shrinks away, scores for
 * Florence and brings the next one, while coroutine_IterateThroughHisBubbles shows, solves and
 * scores AI puzzles one at a time for Krish. The panel ends when the target score reaches ±1, when
 * the timeout passes or when S is pressed. Update eases the score and tilts _rotationContainer
 * toward the leading side.
 */
using FMODUnity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Puzzles;
using Puzzles.AIJigsaw;
using Puzzles.Jigsaw;

namespace Levels.Argument {
	public class ArgumentLevelPanelPhaseTwo : AbstractMonoBehaviour {

		public delegate void PanelCompleteAction(Player winner);


		/*================================================================================
		* Enums
		================================================================================*/
		public enum Player {
			Florence,
			Krish
		}

		private const string FLASH_PROPERTY = "_FlashValue";
		private const float COLOR_FADE_SMOOTHING = 1.5f;
		private const float ROTATION_SMOOTHING = 1.5f;


		/*================================================================================
		* Editor properties
		================================================================================*/
		[SerializeField, Range(0, 1)] private float _winThreshold;
		/// <summary>
		/// Smooths _targetScore into _currentScore each frame in Update, and OnPanelComplete picks
		/// the winner from this smoothed value rather than from the target.
		/// </summary>
		[SerializeField] private ArrivalBehaviour _smoothing;

		/// <summary>
		/// Each point's step size grows from _scoreMultiplierStart to _scoreMultiplierEnd over
		/// _timeout seconds after StartActivity, and _maxRotation is the tilt in degrees at a full
		/// score.
		/// </summary>
		[Header("Scoring properties")]
		[SerializeField, Range(0, 1)] private float _scoreMultiplierStart = 0.2f;
		[SerializeField, Range(0, 1)] private float _scoreMultiplierEnd = 0.6f;
		[SerializeField] private float _timeout = 30;
		[SerializeField] private float _maxRotation = 30;

		[Header("Object references")]
		[SerializeField] private Transform _rotationContainer;
		[SerializeField] private CameraRegionComponent _cameraRegion;
		[SerializeField] private ArgumentLevelBubblePool _bubblePool;

		[SerializeField] private JigsawPuzzle[] _herPuzzleTemplates;
		[SerializeField] private AIJigsawPuzzle[] _hisPuzzleTemplates;

		[SerializeField] private ArgumentLevelCharacterAnimator _characerAnimator;

		[Header("Audio")]
		[SerializeField] private FMODUnity.StudioEventEmitter _stingFlorence;
		[SerializeField] private FMODUnity.StudioEventEmitter _stingKrish;
		[SerializeField] private ArgumentLevelPuzzleAudio _audioSubscriber;



		/*================================================================================
		* Private properties
		================================================================================*/
		private bool _isComplete;
		private bool _isStarted;

		private ContentNode _contentNode;

		private bool _interruptingHim;
		private bool _interruptingHer;

		private JigsawPuzzle _activeHerPuzzle;
		private AIJigsawPuzzle _activeHisPuzzle;

		/// <summary>
		/// _targetScore jumps on each point; _currentScore trails it through _smoothing and drives
		/// both the tilt and the winner.
		/// </summary>
		private float _targetScore;
		private float _currentScore;
		private float _startTime;

		private float _currentRotation;
		private float _targetRotation;



		/*================================================================================
		* Public properties
		================================================================================*/
		public PanelCompleteAction OnPanelCompleteEvent;


		/*================================================================================
		* Getters & setters
		================================================================================*/
		public ContentNode ContentNode {
			get { return _contentNode; }
		}

		public CameraRegion CameraRegion {
			get { return _cameraRegion.region; }
		}

		/// <summary>
		/// Grows linearly over the _timeout seconds after _startTime and then holds, because
		/// InverseLerp clamps. With the defaults and a 30 s timeout, 15 s in gives Lerp(0.2, 0.6,
		/// 0.5) = 0.4.
		/// </summary>
		private float _scoreMultiplier {
			get { return Mathf.Lerp(_scoreMultiplierStart, _scoreMultiplierEnd, Mathf.InverseLerp(_startTime, _startTime + _timeout, Time.time)); }
		}


		/*================================================================================
		* Lifecycle
		================================================================================*/
		protected override void Awake() {
			base.Awake();

			// The templates stay inactive so that only the clones made by NextPuzzle and the AI
			// coroutine are seen, and those clones are activated as they are made.
			foreach (JigsawPuzzle puzzle in _herPuzzleTemplates) {
				puzzle.limitPiecesToBounds = false;
				puzzle.gameObject.SetActive(false);
			}

			foreach (AIJigsawPuzzle puzzle in _hisPuzzleTemplates) {
				puzzle.gameObject.SetActive(false);
			}

			_contentNode = GetComponent<ContentNode>();
		}

		protected override void Update() {
			base.Update();

			if (!_isStarted || _isComplete)
				return;

			// Handle puzzle timeout
			if (Time.time > _startTime + _timeout) {
				// Ends the panel at the timeout whatever the score; the player's unfinished puzzle
				// fades out and her small bubble hides.
				OnPanelComplete();

				if (_activeHerPuzzle != null)
					FadePuzzle(_activeHerPuzzle);

				_bubblePool.HideHerSmallBubble();
			}

			// This is tested again because the timeout above may have just completed the panel
			// this frame. S ends the panel at once and stops every coroutine on this object,
			// including the AI loop.
			if (_isStarted && !_isComplete) {
				if (Input.GetKeyDown(KeyCode.S)) {
					OnPanelComplete();
					StopAllCoroutines();
				}
			}

			// Rotate
			_currentScore = _smoothing.UpdatePosition(_targetScore);
			// Maps a score of -1 to +_maxRotation and +1 to -_maxRotation. With 30°, a score of
			// 0.5 gives InverseLerp 0.75 and a target of -15°.
			_targetRotation = Mathf.Lerp(_maxRotation, -_maxRotation, Mathf.InverseLerp(-1, 1, _currentScore));
			// Each frame the tilt covers a deltaTime × 1.5 share of the remaining gap, so it eases
			// instead of snapping.
			_currentRotation = Mathf.Lerp(_currentRotation, _targetRotation, Time.deltaTime * ROTATION_SMOOTHING);

			_rotationContainer.SetLocalEulerAngles(z: _currentRotation);
		}


		/*================================================================================
		* Event listeners
		================================================================================*/
		private void OnPuzzleComplete(AbstractPuzzle puzzle) {
			// The event passes the base type; this handler is subscribed only in NextPuzzle, and
			// only to JigsawPuzzle clones.
			StartCoroutine(coroutine_HideBubble(puzzle as JigsawPuzzle));
		}

		private void OnHisPuzzleComplete(AIJigsawPuzzle puzzle) { }


		/*================================================================================
		* Internal functionality
		================================================================================*/
		private void OnPanelComplete() {
			// A smoothed score of exactly 0 goes to Krish.
			Player winner = _currentScore > 0 ? Player.Florence : Player.Krish;

			if (OnPanelCompleteEvent != null)
				OnPanelCompleteEvent(winner);

			// Once set, this stops Update and both puzzle coroutines from scoring further and
			// makes NextPuzzle do nothing.
			_isComplete = true;

			if (_contentNode != null)
				_contentNode.CompleteNode();
		}



		/*================================================================================
		* External functionality
		================================================================================*/
		public void StartActivity() {
			// Only the first call counts. _startTime, and with it the timeout and the multiplier,
			// counts from now, while the puzzles begin one second later.
			if (!_isStarted) {
				_isStarted = true;

				_characerAnimator.HideAll(false);
				_characerAnimator.SetFrames(0, true);

				_startTime = Time.time;
				TimeDelayedCallback(1, () => {
					NextPuzzle();
					StartCoroutine(coroutine_IterateThroughHisBubbles());
				});
			}
		}

		private void NextPuzzle() {
			if (!_isComplete) {
				// Drops the previous player puzzle before cloning a random template under this
				// panel. The audio component is hooked to each clone because its own Awake covers
				// only its serialized list.
				if (_activeHerPuzzle != null)
					Destroy(_activeHerPuzzle.gameObject);

				_activeHerPuzzle = Instantiate(_herPuzzleTemplates.PickRandom(), transform);
				_activeHerPuzzle.OnPuzzleCompleteEvent += OnPuzzleComplete;
				_activeHerPuzzle.name = "[HER PUZZLE]";
				_activeHerPuzzle.gameObject.SetActive(true);

				_audioSubscriber.SubscribePuzzle(_activeHerPuzzle);
				 
				StartCoroutine(coroutine_ShowPuzzle(_activeHerPuzzle));

				_bubblePool.ShowHerSmallBubble();
			}
		}

		private void FadePuzzle(JigsawPuzzle puzzle) {
			Debug.Log("Fading puzzle", puzzle);

			// Sprite renderers fade through their color. Each piece then has its collider disabled
			// and its JigsawPuzzlePiece component destroyed, and it fades through its material
			// color.
			SpriteRenderer[] renderers = puzzle.GetComponentsInChildren<SpriteRenderer>();

			foreach (SpriteRenderer renderer in renderers) {
				Easing.TweenValue(1, 0, 1, Easing.Type.QuadOut, (t) => {
					renderer.color = renderer.color.ToAlpha(t);
				});
			}

			foreach (JigsawPuzzlePiece piece in puzzle.Pieces) {
				Renderer renderer = piece.GetComponent<Renderer>();

				piece.GetComponent<Collider2D>().enabled = false;
				Destroy(piece);

				Easing.TweenValue(1, 0, 1, Easing.Type.QuadOut, (t) => {
					renderer.material.color = renderer.material.color.ToAlpha(t);
				});
			}
		}

		/// <summary>
		/// A point for the trailing side flips the score to that side at the current multiplier. A
		/// point for a side already at or past _winThreshold sets ±1. Otherwise the score covers a
		/// multiplier share of the gap to ±1; for example, Florence at 0.3 with multiplier 0.4
		/// gives 0.3 + 0.7 × 0.4 = 0.58. The lerp lands on ±1 only when the multiplier is 1.
		/// </summary>
		private void IncrementScore(Player player) {
			if (player == Player.Florence) {
				if (_targetScore < 0) {
					_targetScore = _scoreMultiplier;
				} else if (_targetScore >= _winThreshold) {
					_targetScore = 1;
				} else {
					_targetScore = Mathf.Lerp(_targetScore, 1, _scoreMultiplier);
				}
			} else {
				if (_targetScore > 0) {
					_targetScore = -_scoreMultiplier;
				} else if (_targetScore <= -_winThreshold) {
					_targetScore = -1;
				} else {
					_targetScore = Mathf.Lerp(_targetScore, -1, _scoreMultiplier);
				}
			}
		}


		/*================================================================================
		* Animation functions
		================================================================================*/
		private IEnumerator coroutine_IterateThroughHisBubbles() {
			// Waits for each AI puzzle's coroutine to return before starting the next, until the
			// panel completes.
			while (!_isComplete) {
				yield return StartCoroutine(coroutine_ShowAndSolveHisBubble());
			}
		}

		private IEnumerator coroutine_ShowAndSolveHisBubble() {
			_activeHisPuzzle = Instantiate(_hisPuzzleTemplates.PickRandom(), transform);
			_activeHisPuzzle.gameObject.SetActive(true);
			_activeHisPuzzle.name = "[HIS PUZZLE]";
			_activeHisPuzzle.OnPuzzleCompleteEvent += OnHisPuzzleComplete;

			_audioSubscriber.SubscribeAIPuzzle(_activeHisPuzzle);

			yield return null;

			_bubblePool.ShowHisSmallBubble();

			yield return StartCoroutine(_activeHisPuzzle.coroutine_Show());
			yield return StartCoroutine(_activeHisPuzzle.coroutine_Solve());
			// Hiding starts without waiting, so the scoring below overlaps it.
			StartCoroutine(_activeHisPuzzle.coroutine_Hide());

			// Rechecked after each wait, because the player's side or the timeout can end the
			// panel while this coroutine is suspended.
			if (_isComplete)
				yield break;

			yield return new WaitForSeconds(0.5f);

			_stingKrish.Play();

			_bubblePool.SpawnHisBubble();

			if (_isComplete)
				yield break;

			IncrementScore(Player.Krish);

			// A Krish point that reaches -1 ends the panel here; the player's unfinished puzzle
			// fades and her small bubble hides.
			if (Mathf.Abs(_targetScore) >= 1) {
				OnPanelComplete();

				if (_activeHerPuzzle != null)
					FadePuzzle(_activeHerPuzzle);

				_bubblePool.HideHerSmallBubble();

				yield break;
			}

			yield return new WaitForSeconds(0.5f);

			// Reached only when the panel goes on; the loop then makes the next AI puzzle.
			Destroy(_activeHisPuzzle.gameObject);
		}

		private IEnumerator coroutine_HideBubble(JigsawPuzzle puzzle) {
			JigsawPuzzlePiece[] pieces = puzzle.Pieces;

			foreach (JigsawPuzzlePiece piece in pieces) {
				// Each piece's material is made fully opaque, and its _FlashValue shader property
				// is tweened from 1 to 0 alongside the 0.7 s shrink below.
				Material material = piece.GetComponent<Renderer>().material;

				material.color = new Color(material.color.r, material.color.g, material.color.b, 1);

				Easing.TweenValue(1, 0, 0.7f, Easing.Type.QuadOut, (t) => {
					material.SetFloat(FLASH_PROPERTY, t);
				});

			}

			// The sting and the large bubble fire 0.5 s in, partway through the 0.7 s shrink.
			TimeDelayedCallback(0.5f, _stingFlorence.Play);
			TimeDelayedCallback(0.5f, _bubblePool.SpawnHerBubble);

			Vector3 originalScale = puzzle.transform.localScale;
			float time = Time.time;
			while (Time.time < time + 0.7f) {
				float t = Mathf.InverseLerp(time, time + 0.7f, Time.time);

				// BackIn dips below 0 before rising to 1, and LerpUnclamped lets the puzzle swell
				// slightly past its scale before it collapses.
				puzzle.transform.localScale = Vector3.LerpUnclamped(originalScale, Vector3.zero, Easing.Ease(Easing.Type.BackIn, 0, 1, t));

				yield return null;
			}

			// The loop exits before t reaches 1, so the scale is set to zero exactly.
			puzzle.transform.localScale = Vector3.zero;
			if (_isComplete)
				yield break;

			// Scoring waits until the shrink finishes, so a panel that ended in the meantime
			// awards nothing.
			IncrementScore(Player.Florence);

			if (Mathf.Abs(_targetScore) >= 1) {
				OnPanelComplete();
				_bubblePool.HideHisSmallBubble();

				yield break;
			}

			// Half a second after scoring, NextPuzzle destroys this puzzle and spawns the next.
			yield return new WaitForSeconds(0.5f);

			NextPuzzle();
		}

		private IEnumerator coroutine_ShowPuzzle(JigsawPuzzle puzzle) {
			Vector3 puzzlePosition = puzzle.transform.localPosition;

			// Slides the puzzle up 0.5 units into its placed local position; pieces are limited to
			// the bounds only once it has arrived.
			yield return Easing.TweenLocalPosition(
				puzzle.transform,
				puzzlePosition + Vector3.down * 0.5f,
				puzzlePosition,
				0.5f,
				Easing.Type.ExpoOut
			);

			puzzle.limitPiecesToBounds = true;
		}


		/// <summary>
		/// Jitters the transform by up to 0.02 units per axis, shrinking linearly to nothing over
		/// 0.4 s of LocalDeltaTime, then restores the start position.
		/// </summary>
		private IEnumerator coroutine_Shake(Transform transform) {
			float t = 0;
			Vector3 startPosition = transform.localPosition;

			while (t < 0.4f) {
				float val = (t / 0.4f);

				transform.localPosition = startPosition + new Vector3(UnityEngine.Random.Range(-0.02f, 0.02f), UnityEngine.Random.Range(-0.02f, 0.02f)) * (1 - val);

				t += LocalDeltaTime;
				yield return null;
			}

			transform.localPosition = startPosition;
			yield return null;
		}
	}
}
