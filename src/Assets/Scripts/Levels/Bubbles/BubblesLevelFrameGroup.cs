/*
 * Groups a frame's puzzles under a ContentNode and reveals them one at a time. Awake collects
 * every AbstractPuzzle in the children and listens for their completion and for the node's start.
 * Start hides this object unless _startVisible is set, and it hides every puzzle. When the node
 * starts, StartFrameGroup activates the object and slides it up from below. The optional bubble
 * group then calls ShowNextPuzzle, which slides in the next puzzle and starts it. Once every
 * puzzle reports IsSolved, the node is completed.
 */
namespace Levels.Bubbles {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using Puzzles;
	using Puzzles.Jigsaw;
	using UnityEngine;

	[RequireComponent(typeof(ContentNode))]
	public class BubblesLevelFrameGroup : AbstractMonoBehaviour {
		public AbstractPuzzle[] Puzzles { get { return _puzzles; } }
		public ContentNode ContentNode { get { return _contentNode; } }
		public bool HasStarted { get { return _hasStarted; } }

		public Action OnFrameScrolled;
		/// <summary>
		/// Raised on each puzzle completion, before the check for whether the whole group is
		/// solved.
		/// </summary>
		public Action OnFramePuzzleComplete;

		/// <summary>
		/// Distance below the rest position that frames and puzzles start from; with 1.5, a frame
		/// resting at y 0 starts at y -1.5 and tweens back up to 0.
		/// </summary>
		[SerializeField] private float _offset = 1.5f;
		[SerializeField] private float _frameShowDelay = 2f;
		[SerializeField] private float _frameShowTime = 2f;
		[SerializeField] private float _puzzleShowDelay = 0.5f;
		[SerializeField] private float _puzzleShowTime = 1f;
		[SerializeField] private Easing.Type _showEase = Easing.Type.QuadOut;
		[SerializeField] private bool _startVisible;
		[SerializeField] private BubblesLevelBubbleGroup _bubbleGroup;

		/// <summary>
		/// Index of the next puzzle to reveal; it only grows, and once it reaches _puzzles.Length,
		/// ShowNextPuzzle does nothing more.
		/// </summary>
		private int _currentPuzzleIndex;
		private bool _hasStarted;
		private Vector3 _cameraRegionOffset;
		private ContentNode _contentNode;
		private AbstractPuzzle[] _puzzles;

		protected override void Awake() {
			base.Awake();
			_contentNode = GetComponent<ContentNode>();
			_puzzles = GetComponentsInChildren<AbstractPuzzle>();

			foreach(AbstractPuzzle puzzle in _puzzles) {
				puzzle.OnPuzzleCompleteEvent += OnPuzzleComplete;
			}

			// Subscribed in Awake, so the handler is in place even though Start may deactivate
			// this object.
			_contentNode.OnStartEvent += StartFrameGroup;
			_cameraRegionOffset = _contentNode.CameraRegion.Offset;
		}

		protected override void Start() {
			base.Start();

			_hasStarted = _startVisible;
			gameObject.SetActive(_startVisible);

			for(int i = 0; i < _puzzles.Length; i++) {
				AbstractPuzzle puzzle = _puzzles[i];
				puzzle.gameObject.SetActive(false);
			}

			if(_bubbleGroup != null) {
				_bubbleGroup.Setup(this);
				_bubbleGroup.OnNextPuzzleShow += ShowNextPuzzle;
			}
		}

		private void OnPuzzleComplete(AbstractPuzzle completePuzzle) {
			if(OnFramePuzzleComplete != null) {
				OnFramePuzzleComplete();
			}

			// Any unsolved puzzle stops here; the node is completed only when every puzzle is
			// solved.
			foreach(AbstractPuzzle puzzle in _puzzles) {
				if(!puzzle.IsSolved) {
					return;
				}
			}

			_contentNode.CompleteNode();
		}

		public void StartFrameGroup() {
			Debug.Log("Starting frame group " + gameObject.name, this);

			_hasStarted = true;
			gameObject.SetActive(true);

			// A group that starts visible is already in place, so it skips the slide.
			if(!_startVisible) {
				StartCoroutine(coroutine_MoveFrames());
			}
		}

		public void FrameScrolled() {
			if(OnFrameScrolled != null) {
				OnFrameScrolled();
			}
		}

		public void ShowNextPuzzle() {
			if(_currentPuzzleIndex >= _puzzles.Length) {
				return;
			}
			Debug.Log("Showing next puzzle", _puzzles[_currentPuzzleIndex]);

			// The coroutine runs up to its first yield right away, so it reads _currentPuzzleIndex
			// before the increment below; swapping these two lines would reveal the wrong puzzle.
			StartCoroutine(coroutine_MovePuzzle());
			_currentPuzzleIndex++;
		}

		protected override void Update() {
			base.Update();

			// Pressing S instantly solves the last revealed puzzle, at index _currentPuzzleIndex -
			// 1, if it is still unsolved.
			if(_hasStarted && _currentPuzzleIndex > 0 && Input.GetKeyDown(KeyCode.S) && !_puzzles[_currentPuzzleIndex-1].IsSolved) {
				Debug.Log("Solving " + _puzzles[_currentPuzzleIndex-1].name, _puzzles[_currentPuzzleIndex-1]);
				foreach(JigsawPuzzlePiece piece in (_puzzles[_currentPuzzleIndex-1] as JigsawPuzzle).Pieces) {
					piece.SolveImmediately();
				}
			}
		}

		private IEnumerator coroutine_MoveFrames() {
			Vector3 position = transform.localPosition;
			transform.localPosition = position + Vector3.down * _offset;

			yield return new WaitForSeconds(_frameShowDelay);

			yield return transform.TweenLocalPosition(position + Vector3.down * _offset, position, _frameShowTime, _showEase);
		}

		private IEnumerator coroutine_MovePuzzle() {
			AbstractPuzzle puzzle = _puzzles[_currentPuzzleIndex];
			JigsawPuzzle jigsaw = puzzle as JigsawPuzzle;

			Vector3 position = puzzle.transform.localPosition;
			puzzle.transform.localPosition = position + Vector3.down * _offset;
			puzzle.gameObject.SetActive(true);

			// Piece bounds limiting stays off while the puzzle slides in and is turned back on
			// before StartPuzzle.
			jigsaw.limitPiecesToBounds = false;

			yield return new WaitForSeconds(_puzzleShowDelay);

			yield return puzzle.transform.TweenLocalPosition(position + Vector3.down * _offset, position, _puzzleShowTime, _showEase);

			jigsaw.limitPiecesToBounds = true;

			puzzle.StartPuzzle();
		}
	}
}
