/*
 * Jigsaw level whose pieces drift away while the player assembles them. Awake attaches a
 * DriftingLevelPiece to each puzzle piece, keeps those components in a reordered list, and leaves
 * the puzzle disabled until its content node starts. After the start button is pressed, a
 * coroutine periodically sets the front piece of the list drifting and moves it to the back, up to
 * _maxPiecesToDrift at a time. Touched pieces also move to the back, so the pieces the player has
 * not handled drift first. When every piece lies within _solutionDistance and no touch is active,
 * the camera eases to the pieces and the end button appears.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Puzzles.Jigsaw;
using UnityEngine;

namespace Levels.Drifting
{
	public class DriftingLevel : AbstractLevel
	{
		#region Intro exported variables

		[Header("Intro properties")]
		[SerializeField] private        ContentSequence         _contentSequence;
		[SerializeField] private     NavButton _startButton = default;
        [SerializeField] private     CameraRegionComponent     _startCameraRegion = default;
		[SerializeField] private	CameraRegionComponent 	 _endCameraRegion = default;
        [SerializeField]
        internal Vector2 _driftBoundsMargin = default;
        [SerializeField]
        private     NavButton _endButton = default;
        #endregion
        #region Drifting level exported variables

        [Header("Drifting Level")]
        [SerializeField] private JigsawPuzzle           _puzzle = default;
		[SerializeField] private CameraRegionComponent  _cameraRegion = default;

		[Header("Drift properties")]
		[SerializeField]
		internal  float  _driftMaxSpeed = 0.01f;
		[SerializeField]
		internal  float  _driftAcceleration = 0.1f;
		[SerializeField]
		internal  float  _driftMaxTime = 10;

		[Header("Drift conditions")]
		[SerializeField]
		internal  int    _maxPiecesToDrift     = 4;
		[SerializeField]
		internal  float  _timeBetweenDrifts    = 4;

        [Header("Solution")]
        [SerializeField]
        internal  float  _solutionDistance = 1;

        #endregion

        #region End exported variables

        [Header("End of level properties")]
        [SerializeField] private float _cameraMoveTime = 3;
        [SerializeField] private Easing.Type _cameraMoveEase = Easing.Type.QuadOut;

        #endregion

        #region Non exported variables

        // Drifting level
        private List<DriftingLevelPiece> _pieces;
		/// <summary>
		/// Incremented by the coroutine and decremented through StopDrifting by pieces whose
		/// drifting ends.
		/// </summary>
		private int                      _driftingPiecesCount;
		/// <summary>
		/// Cached lazily by PieceBounds, then overwritten in OnNodeStart from the camera's current
		/// region.
		/// </summary>
		private Bounds?                  _pieceBounds;

        // End
        private bool _isComplete;

        #endregion

        #region Properties

        public bool IsComplete
        {
	        get { return _isComplete; }
        }

        /// <summary>
        /// On the first read, builds the box from _cameraRegion minus the margin, with a fixed
        /// depth of 10, and caches it.
        /// </summary>
        public Bounds PieceBounds
		{
            get
            {
	            return (_pieceBounds ?? (_pieceBounds = new Bounds(
		                _cameraRegion.region.Bounds.center,
		                new Vector3(
			                _cameraRegion.region.Bounds.size.x - _driftBoundsMargin.x,
			                _cameraRegion.region.Bounds.size.y - _driftBoundsMargin.y,
			                10
		                )
	                ))).Value;
            }
        }

        #endregion

        #region MonoBehaviour

        protected override void Awake()
        {
	        base.Awake();
	        
	        _pieces = new List<DriftingLevelPiece>();
	        
            foreach (var piece in _puzzle.Pieces)
            {
	            _pieces.Add(piece.gameObject.AddComponent<DriftingLevelPiece>());
	            piece.OnInteractionEvent += OnPieceInteraction;
            }

	        // The order after this call is the initial drift order.
	        _pieces.SortRandom();

            _endButton.OnClickEvent += () => CompleteLevel();
            
            _puzzle.ContentNode.OnStartEvent += OnNodeStart;
            // The puzzle stays disabled until OnNodeStart enables it.
            _puzzle.enabled = false; // wait until the ndoe is active to enable the puzzle
        }
        
        private void OnPieceInteraction(JigsawPuzzlePiece piece)
        {
	        var driftComponent = piece.GetComponent<DriftingLevelPiece>();
	        // Remove followed by Add moves the piece to the back without duplicating it, so it
	        // becomes the last choice for drifting.
	        _pieces.Remove(driftComponent);
	        _pieces.Add(driftComponent);
        }

		protected override void Start()
		{
			base.Start();
			_endButton  .SetStateImmediate(NavButtonState.Hidden);
			_startButton.SetStateImmediate(NavButtonState.Hidden);
            _startButton.OnClickEvent += OnStartButtonPressed;
            // Both buttons start hidden, and the start button is shown after one second.
            TimeDelayedCallback(1, () => _startButton.SetState(NavButtonState.Visible));
                
			LevelCamera.Instance.SetDelayed( _startCameraRegion.region);

			// Pieces are not bound at first; OnNodeStart turns bounding on with the real box.
			_puzzle.limitPiecesToBounds = false;
		}

		protected override void Update()
		{
			base.Update();

			var distances = new float[_puzzle.Pieces.Length];
			for (var i = 0; i < _puzzle.Pieces.Length; i++)
			{
				distances[i] = _puzzle.Pieces[i].DistanceFromFurthestPiece;
			}

			// With no pieces, Mathf.Max returns 0, so the check below passes at once.
			var maxDistance = Mathf.Max(distances);

			// The level waits for the touch to end, so it never completes while a piece is still
			// being dragged.
			if ( 
                !_isComplete && 
                maxDistance <= _solutionDistance && 
                !TouchInputManager.Instance.IsTouching )
            {
                CompletePuzzle();
            }
        }

        private void CompletePuzzle()
        {
	        // Set first so that Update, the coroutine and each piece's Update all stop acting.
	        _isComplete = true;
	        
            var fromPosition = LevelCamera.Instance.transform.position;
            var toPosition = _pieces.GetAveragePosition();

            _endCameraRegion.transform.position = toPosition;
            // The region is moved to the pieces' average position and recalculated, so its bounds
            // match before the camera lerps toward it.
            _endCameraRegion.region.Recalculate();

            // t runs from 0 to 1 over _cameraMoveTime, blending from the puzzle's region to the
            // end region, and the end button appears only when the tween finishes.
            Easing.TweenValue(0, 1, _cameraMoveTime, _cameraMoveEase, t =>
            {
               LevelCamera.Instance.Lerp(_puzzle.CameraRegion, _endCameraRegion.region, t);
            }, () =>
            {
                _endButton.SetState(NavButtonState.Visible);
            });
            
            // Colliders and drift components are switched off so the finished picture can neither
            // be dragged nor drift.
            foreach(var piece in _puzzle.Pieces)
                piece.Collider.enabled = false;
            foreach (var piece in _pieces)
                piece.enabled = false;
        }

        private void OnStartButtonPressed()
        {
           _contentSequence.Next();
           _startButton.SetState(NavButtonState.Hidden);
           
           // Drifting only begins after the start button is pressed.
           StartCoroutine(Coroutine_DriftPiecesPeriodically());
        }
        
        private void OnNodeStart()
        {
	        _puzzle.limitPiecesToBounds = true;
	        _puzzle.enabled = true;
	        // The cached bounds are replaced with the region the camera currently shows, and the
	        // result is handed to the puzzle.
	        _pieceBounds = new Bounds( 
		        LevelCamera.Instance.CurrentRegion.Bounds.center,
		        new Vector3(
			        LevelCamera.Instance.CurrentRegion.Bounds.size.x - _driftBoundsMargin.x,
			        LevelCamera.Instance.CurrentRegion.Bounds.size.y - _driftBoundsMargin.y,
			        10
		        )
	        );
	        
	        _puzzle.SetPieceBounds(PieceBounds);
        }

        #endregion

        #region Public methods
        
		/// <summary>
		/// Each piece calls this only while its own _isDrifting flag is set and clears the flag
		/// first, so a single drift decrements the count once.
		/// </summary>
		public void StopDrifting()
		{
			_driftingPiecesCount--;
		}
        
		#endregion

		#region Private methods

		/// <summary>
		/// With an interval of 4 and a cap of 4, and no drift ending early, four pieces are
		/// drifting by 16 s and the fifth turn is skipped.
		/// </summary>
		private IEnumerator Coroutine_DriftPiecesPeriodically()
		{
			while (!_isComplete)
			{
				yield return new WaitForSeconds(_timeBetweenDrifts);
                
                // The completion flag is checked again after the wait, so no drift starts once the
                // puzzle is solved.
                if(_isComplete)
	                yield break;

				// Maybe there is a limit to the number of pieces that can drift away
				if (_driftingPiecesCount >= _maxPiecesToDrift)
				{
					continue;
				}

				// Trigger drifting on the first preferred piece
				var piece = _pieces.First();
				if (piece != null)
				{
					piece.StartDrifting();
					_driftingPiecesCount++;

					// Move selected piece to the end
					_pieces.Remove(piece);
					_pieces.Add(piece);
				}
			}
		}
		#endregion


	}
}
