/*
 * Zooms and moves this object in steps from its initial scale and position toward the target ones,
 * one step for each puzzle solved in the parent frame group. Each completion raises _currentIndex
 * and lerps a new destination; with 4 puzzles, the first solve aims 25% of the way and the last
 * aims at the full target. The tweens start from the current transform, so a new step begins
 * wherever the previous one had reached.
 */
namespace Levels.Bubbles {
	using Puzzles;
	using UnityEngine;

	public class BubblesLevelFrameZoomBehaviour : AbstractMonoBehaviour {
		[Header("Zoom properties")]
		[SerializeField] private Vector3 _initialPosition;
		[SerializeField] private Vector3 _initialScale;
		[SerializeField] private Vector3 _targetScale;
		[SerializeField] private Vector3 _targetPosition;

		private Vector3 _currentScale;
		private Vector3 _destinationScale;
		private Vector3 _currentPosition;
		private Vector3 _destinationPosition;
		private BubblesLevelFrameGroup _frameGroup;
		private int _puzzleCount;
		private int _currentIndex;

		[Header("Animation")]
		[SerializeField] private float _zoomTime = 2f;
		[SerializeField] private Easing.Type _zoomEase = Easing.Type.QuadOut;
		[SerializeField] private float _moveTime = 3f;
		[SerializeField] private Easing.Type _moveEase = Easing.Type.QuadInOut;

		protected override void Awake() {
			base.Awake();
			transform.localScale = _initialScale;
			transform.localPosition = _initialPosition;
			_frameGroup = GetComponentInParent<BubblesLevelFrameGroup>();
		}

		protected override void Start() {
			base.Start();

			// Read in Start, after the frame group's Awake has filled Puzzles.
			foreach(AbstractPuzzle puzzle in _frameGroup.Puzzles) {
				puzzle.OnPuzzleCompleteEvent += OnPuzzleComplete;
			}

			_puzzleCount = _frameGroup.Puzzles.Length;
		}

		private void OnPuzzleComplete(AbstractPuzzle puzzle) {
			_currentIndex++;
			_currentScale = transform.localScale;
			_currentPosition = transform.localPosition;
			float t = Mathf.InverseLerp(0f, _puzzleCount, _currentIndex);
			_destinationScale = Vector3.Lerp(_initialScale, _targetScale, t);
			_destinationPosition = Vector3.Lerp(_initialPosition, _targetPosition, t);
			// Stops any coroutine on this component, then starts fresh scale and position tweens,
			// each with its own time and ease.
			StopAllCoroutines();
			Easing.TweenValue(0f, 1f, _zoomTime, _zoomEase, SetZoom);
			Easing.TweenValue(0f, 1f, _moveTime, _moveEase, SetPosition);
		}

		private void SetZoom(float t) {
			transform.localScale = Vector3.Lerp(_currentScale, _destinationScale, t);
		}

		private void SetPosition(float t) {
			transform.localPosition = Vector3.Lerp(_currentPosition, _destinationPosition, t);
		}
	}
}
