/*
 * Draws the navigation path as two line renderers that meet at the smoothed current position, with
 * one marker at that position and another at the target. Each frame, Update smooths the timeline
 * progress through ArrivalBehaviour first, then places the markers, then rebuilds the lines, so
 * both later steps read this frame's position. Setup must run before the first Update, which reads
 * _timeline and _controller. Timeline progress is remapped so that the controller's
 * DeadBatteryLocation lands at deadBatteryNavLineLocation along the line.
 */
using System.Collections;
using System.Linq;
using Puzzles.Timeline;
using UnityEngine;

namespace Levels.Discovery2
{

	public class Discovery2LevelNavigationLine : AbstractMonoBehaviour
	{

		private const float SMOOTHING = 5.0f;
		private const float PIN_HIDE_TIME = 0.5f;
		/// <summary>
		/// Gap, in remapped path units, below which the target pin shrinks away and above which it
		/// grows back.
		/// </summary>
		private const float PIN_HIDE_RADIUS = 0.01f;

		[Header("Object references")]
		[SerializeField] private LineRenderer _lineTravelled = default; 
		[SerializeField] private LineRenderer _lineAhead = default; 
		[SerializeField] private Transform _targetIndicator = default;
		[SerializeField] private Transform _currentIndicator = default;

		[Header("Smoothing properties")]
		[SerializeField] private ArrivalBehaviour _arrivalBehaviour = default;

		private TimelinePuzzle _timeline;
		private Discovery2LevelTimelineController _controller;

		private float _currentPosition;

		/// <summary>
		/// Example: DeadBatteryLocation 0.4 and nav-line location 0.8 map progress 0.2 to 0.4 and
		/// progress 0.5 to 1.0; LerpUnclamped does not stop at the nav-line location.
		/// DeadBatteryLocation must be non-zero.
		/// </summary>
		private float CurrentUsedPosition => Mathf.LerpUnclamped(0.0f, _deadBatteryNavLineLocation, _currentPosition / _controller.DeadBatteryLocation);
		private float TargetUsedPosition => Mathf.LerpUnclamped(0.0f, _deadBatteryNavLineLocation, _timeline.Progress / _controller.DeadBatteryLocation);

		private IEnumerator _indicatorCoroutine;
		private float _deadBatteryNavLineLocation;
		/// <summary>
		/// Keeps the hide and show tweens from restarting every frame: each starts only when the
		/// gap crosses PIN_HIDE_RADIUS in the matching direction.
		/// </summary>
		private bool _showingPin = true;

		#region monobehaviour methods

		protected override void Update()
		{
			base.Update();

			UpdateArrival();
			UpdateIndicators();
			UpdateLineRenderers();
		}

		#endregion

		#region public methods

		internal void Setup(TimelinePuzzle timelinePuzzle, Discovery2LevelTimelineController controller, float deadBatteryNavLineLocation)
		{
			_timeline = timelinePuzzle;
			_controller = controller;

			_deadBatteryNavLineLocation = deadBatteryNavLineLocation;
		}

		/// <summary>
		/// Fades the lines and both markers from alpha 1 to 0 over one second. It also slides the
		/// object 0.1 units down, since t runs from 1 to 0 in Lerp(endPos, startPos, t).
		/// </summary>
		public void Hide()
		{
			var startPos = transform.position;
			var endPos = startPos + (Vector3.down * 0.1f);

			var currentIndicator = _currentIndicator.GetComponentInChildren<SpriteRenderer>();
			var targetIndicator = _targetIndicator.GetComponentInChildren<SpriteRenderer>();

			Easing.TweenValue(1.0f, 0.0f, 1.0f, Easing.Type.Linear, t =>
			{
				// The ahead line is faded through a shader float; the travelled line is faded
				// through its material colour alpha.
				_lineAhead.material.SetFloat("_Alpha", t);
				_lineTravelled.material.color = new Color(_lineTravelled.material.color.r, _lineTravelled.material.color.g, _lineTravelled.material.color.b, t);

				targetIndicator.color = new Color(targetIndicator.color.r, targetIndicator.color.g, targetIndicator.color.b, t);
				currentIndicator.color = new Color(currentIndicator.color.r, currentIndicator.color.g, currentIndicator.color.b, t);

				transform.position = Vector3.Lerp(endPos, startPos, t);
			});
		}

		#endregion

		#region private methods

		private void UpdateArrival()
		{
			_currentPosition = _arrivalBehaviour.UpdatePosition(_timeline.Progress);
		}

		private void UpdateIndicators()
		{
			if (_targetIndicator != null)
			{
				_targetIndicator.position = MathUtils.GetPointAlongPath(_controller.Points, TargetUsedPosition);

				// A gap exactly equal to the radius matches neither branch and leaves the pin as
				// it is.
				if (_showingPin && Mathf.Abs(CurrentUsedPosition - TargetUsedPosition) < PIN_HIDE_RADIUS)
				{
					HideTargetIndicator();
				}
				else if (!_showingPin && Mathf.Abs(CurrentUsedPosition - TargetUsedPosition) > PIN_HIDE_RADIUS)
				{
					ShowTargetIndicator();
				}
			}

			if (_currentIndicator != null)
			{
				_currentIndicator.position = MathUtils.GetPointAlongPath(_controller.Points, CurrentUsedPosition);
			}
		}

		private void UpdateLineRenderers()
		{
			if (_lineTravelled != null)
			{
				// Path points up to the start of the current segment, then the interpolated
				// current point. With 5 points and the position inside segment 2, this gives
				// points 0, 1 and 2 plus the current point.
				var travelledPoints = _controller.Points
													.Take(GetIndexAlongPath(_controller.Points, CurrentUsedPosition) + 1)
													.Concat(new[] { MathUtils.GetPointAlongPath(_controller.Points, CurrentUsedPosition) })
													.ToArray();

				_lineTravelled.positionCount = travelledPoints.Length;
				_lineTravelled.SetPositions(travelledPoints);
			}

			if (_lineAhead != null)
			{
				// Points after the current segment's start, reversed, then the current point, so
				// this line runs from the path end back to where the travelled line stops. With 5
				// points and segment 2, this gives points 4 and 3 plus the current point.
				var aheadPoints = _controller.Points
													.Skip(GetIndexAlongPath(_controller.Points, CurrentUsedPosition) + 1)
													.Reverse()
													.Concat(new[] { MathUtils.GetPointAlongPath(_controller.Points, CurrentUsedPosition) })
													.ToArray();

				_lineAhead.positionCount = aheadPoints.Length;
				_lineAhead.SetPositions(aheadPoints);
			}
		}

		private void HideTargetIndicator()
		{
			_showingPin = false;

			// Stopping the running scale tween keeps two tweens from fighting. The new tween
			// starts from the current localScale, so reversing partway continues from the partial
			// scale.
			if (_indicatorCoroutine != null)
			{
				StopCoroutine(_indicatorCoroutine);
			}

			_indicatorCoroutine = Easing.tweenScale_cr(
				_targetIndicator,
				_targetIndicator.localScale,
				Vector3.zero,
				PIN_HIDE_TIME,
				Easing.Type.BackIn);

			StartCoroutine(_indicatorCoroutine);
		}

		private void ShowTargetIndicator()
		{
			_showingPin = true;

			if (_indicatorCoroutine != null)
			{
				StopCoroutine(_indicatorCoroutine);
			}

			_indicatorCoroutine = Easing.tweenScale_cr(
				_targetIndicator,
				_targetIndicator.localScale,
				Vector3.one,
				PIN_HIDE_TIME,
				Easing.Type.BackOut);

			StartCoroutine(_indicatorCoroutine);
		}

		/// <summary>
		/// Returns the start index of the segment that contains fraction t of the total length.
		/// Example with lengths 2, 3 and 5 and t = 0.3: 2/10 is not above 0.3, but 5/10 is, so it
		/// returns 1. For t &gt;= 1 it returns the last index, so Take keeps every point and Skip
		/// keeps none.
		/// </summary>
		private static int GetIndexAlongPath(Vector3[] path, float t)
		{
			if (t <= 0.0f)
			{
				return 0;
			}

			if (t >= 1.0f)
			{
				return path.Length - 1;
			}

			var totalLength = MathUtils.GetPathDistance(path);
			var length = 0.0f;
			for (int i = 1; i < path.Length; i++)
			{
				var segment = Vector3.Distance(path[i - 1], path[i]);
				if ((length + segment) / totalLength > t)
				{
					return i - 1;
				}
				length += segment;
			}

			return path.Length - 1;
		}

		#endregion

	} 
}
