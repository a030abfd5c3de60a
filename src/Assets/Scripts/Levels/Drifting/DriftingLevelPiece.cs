/*
 * Moves one jigsaw piece while it drifts. After StartDrifting, each Update pushes the piece away
 * from its parent's origin, with speed easing up toward the level's maximum, and applies the step
 * only if it stays inside the level's PieceBounds. Touching or releasing the piece, or exceeding
 * _driftMaxTime, ends the drift and lowers the level's count. A coroutine also swings the piece's
 * rotation from side to side.
 */
using System.Collections;
using Puzzles.Jigsaw;
using UnityEngine;

namespace Levels.Drifting
{
	public class DriftingLevelPiece : AbstractMonoBehaviour
	{
		private JigsawPuzzlePiece _piece;
		private Touchable         _touchable;
		private float             _driftInfluence;
		private bool              _dragging;
		private DriftingLevel     _level;
		private bool              _isDrifting;
		private JigsawPuzzle      _puzzle;

		private bool  _hasTouched;
		private float _draftStartTime;

		#region MonoBehaviour

		protected override void Awake()
		{
			base.Awake();
			_level     = FindObjectOfType<DriftingLevel>();
			_piece     = GetComponent<JigsawPuzzlePiece>();
			_touchable = GetComponent<Touchable>();
			_puzzle    = GetComponentInParent<JigsawPuzzle>();
			_touchable.OnTouchBeginEvent += OnTouchBegin;
			_touchable.OnTouchEndEvent += OnTouchEnd;
			StartCoroutine(rotation_cr());
		}

		private void OnTouchBegin(TouchInfo touch)
		{
			_dragging       = true;
			// Influence resets to 0, so the next drift starts slowly again.
			_driftInfluence = 0;
			StopDrifting();
			_hasTouched = true;
		}

		private void OnTouchEnd(TouchInfo touch)
		{
			_dragging = false;
			_driftInfluence = 0;
			StopDrifting();
		}

		internal void StartDrifting()
		{
			_isDrifting     = true ;
			_draftStartTime = Time.time;
		}
		
		private void StopDrifting()
		{
			// The guard keeps the level's drifting count from being decremented twice for one
			// drift.
			if (_isDrifting)
			{
				_isDrifting = false;
				_level      .StopDrifting();
			}
		}

		protected override void Update()
		{
			base.Update();

			if (!_isDrifting)
				return;

			if( _level.IsComplete )
	            return;
	            
			if (Time.time > _draftStartTime + _level._driftMaxTime)
			{
                // The drift ends here, but this frame's step below is still applied.
                StopDrifting();
			}

			// Eases influence toward 1. With an acceleration of 0.1 at 50 frames per second, each
			// frame closes 0.2% of the gap, giving about 0.63 after 10 s.
			_driftInfluence = Mathf.Lerp(_driftInfluence, 1, LocalDeltaTime * _level._driftAcceleration);
			// The direction is the piece's normalized local position, so it moves outward from the
			// parent's origin. A piece exactly at the origin gets a zero vector and does not move.
			var delta = _piece.LocalPosition + (Vector2)(transform.localPosition.normalized * LocalDeltaTime * _level._driftMaxSpeed * _driftInfluence);
			// A step that would leave the bounds is dropped for this frame instead of being
			// clamped.
			if (_level.PieceBounds.Contains(delta))
				_piece.LocalPosition = delta;
		}

		private void SetRotation(float value)
		{
			_piece.Rotation = value;
		}

		private IEnumerator rotation_cr()
		{
			// The piece starts tilted to the opposite side of its first target, then each swing
			// flips side, with angles between 0 and 5 and durations of 4 to 10 seconds.
			var direction = Random.value > 0.5f ? 1 : -1;
			_piece.Rotation = Random.Range(0f, 5f) * -direction;
			// enabled is only checked between swings, so disabling the component ends the loop
			// after the current swing.
			while (enabled)
			{
				var newRotation = Random.Range(0f, 5f) * direction;

				yield return TweenValue(_piece.Rotation, newRotation, Random.Range(4f, 10f), Easing.Type.SineInOut,
				                           SetRotation);
				direction *= -1;
				yield return null;
			}
		}

		#endregion
	}
}
