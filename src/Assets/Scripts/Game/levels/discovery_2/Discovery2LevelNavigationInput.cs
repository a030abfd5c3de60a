/*
 * Turns a screen tap into a normalized position along the controller's point path and passes that
 * value to OnTapEvent subscribers. Setup must run before any tap, because it caches the points,
 * the total path length and the segment lengths that the conversion reads. On a tap, the screen
 * point is projected into the world at the camera's zoom distance. The nearest segment is found in
 * XY and the tap is projected onto it. The path length up to that projected point is then divided
 * by the total length.
 */
using UnityEngine;

namespace Levels.Discovery2
{
	public class Discovery2LevelNavigationInput : AbstractMonoBehaviour
	{

		#region delegates

		public delegate void InputHandler(float lineParameter);

		#endregion

		#region private properties

		private Vector3[] _points;
		private float _pathDistance;
		/// <summary>
		/// Entry i is the XY length of the segment from point i to point i + 1; z is dropped by the
		/// Vector2 conversion.
		/// </summary>
		private float[] _lineDistances;

		#endregion

		public InputHandler OnTapEvent;

		#region monobehaviour methods

		protected override void Start()
		{
			base.Start();

			TouchInputManager.Instance.OnTapEvent += HandleTap;
		}

		#endregion

		internal void Setup(Discovery2LevelTimelineController controller)
		{
			_points = controller.Points;

			_pathDistance = MathUtils.GetPathDistance(_points);

			GetLineDistances();
		}

		#region private methods

		private void HandleTap(TouchInfo touch)
		{
			// Setting z to the camera's zoom distance makes ScreenToWorldPoint place the point
			// that far in front of the camera.
			var screenPosition = new Vector3(touch.position.x, touch.position.y, LevelCamera.Instance.DistanceZoom);
			var worldPosition = LevelCamera.Instance.Camera.ScreenToWorldPoint(screenPosition);

			var progress = WorldPositionToParameter(worldPosition);

			if (OnTapEvent != null)
			{
				OnTapEvent.Invoke(progress);
			}
		}

		private void GetLineDistances()
		{
			// Needs at least one point; a single point gives an empty array and no segments.
			_lineDistances = new float[_points.Length - 1];

			var totalDistance = 0.0f;

			for (var i = 0; i < _points.Length - 1; i++)
			{
				_lineDistances[i] = Vector2.Distance(_points[i], _points[i + 1]);
				totalDistance += _lineDistances[i];
			}
		}

		/// <summary>
		/// Example with segment lengths 2, 3 and 5 (total 10): a tap halfway along segment 1 skips
		/// segment 0 (2), then returns Lerp(2, 5, 0.5) / 10 = 0.35.
		/// </summary>
		private float WorldPositionToParameter(Vector2 position)
		{
			var closestLineIndex = 0;
			var closestDistance = Mathf.Infinity;

			for (var i = 0; i < _points.Length - 1; i++)
			{
				var a = new Vector2(_points[i].x, _points[i].y);
				var b = new Vector2(_points[i + 1].x, _points[i + 1].y);

				var distance = MinimumDistance(a, b, new Vector2(position.x, position.y));

				if (distance < closestDistance)
				{
					closestDistance = distance;
					closestLineIndex = i;
				}
			}

			var lineProgress = ClosestPointOnLineParameter(
													_points[closestLineIndex],
													_points[closestLineIndex + 1],
													position);

			var lineDistance = 0.0f;

			for (var i = 0; i < _lineDistances.Length; i++)
			{
				var distance = _lineDistances[i];

				// This is i >= closestLineIndex, so the first segment reaching this branch is the
				// closest one, with lineDistance holding the length of all segments before it.
				if (i > closestLineIndex - 1)
				{
					return Mathf.Lerp(lineDistance, lineDistance + distance, lineProgress) / _pathDistance;
				}
				else
				{
					lineDistance += distance;
				}
			}

			// Reached only when there are no segments.
			return 1.0f;
		}

		private static float MinimumDistance(Vector2 v, Vector2 w, Vector2 p)
		{
			return Vector2.Distance(p, v + ClosestPointOnLineParameter(v, w, p) * (w - v));
		}

		/// <summary>
		/// Returns the clamped fraction in [0,1] of p's projection onto segment v to w; a
		/// zero-length segment returns 0.
		/// </summary>
		private static float ClosestPointOnLineParameter(Vector2 v, Vector2 w, Vector2 p)
		{
			var l2 = Vector2.SqrMagnitude(w - v);

         if(l2 == 0f)
         {
            return 0.0f;
         }
         else
         {
            return Mathf.Clamp01(Vector2.Dot(p - v, w - v) / l2);
         }
		}

		private float DecimalPositionToNormalized(float t)
		{
			var sum = 0.0f;

			for (var i = 0; i < _lineDistances.Length; i++)
			{
				var distance = _lineDistances[i];

				sum += distance;

				if (t < sum)
				{
					return Mathf.Lerp(i, i + 1, Mathf.InverseLerp(sum - distance, sum, t)) / _pathDistance;
				}
			}

			return _lineDistances.Length / _pathDistance;
		}

		#endregion

	} 

}
