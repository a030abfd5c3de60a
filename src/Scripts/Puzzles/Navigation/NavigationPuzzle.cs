/*
 * Moves progress along a polyline of NavigationPuzzlePoint transforms using two coordinate forms.
 * One is a distance along the path, summed from segment lengths; the other is an index form, where
 * 1.5 means halfway between points 1 and 2. _currentPosition and _targetPosition hold distances,
 * and the puzzle is solved once the current distance reaches _solutionPosition. A tap is projected
 * onto the nearest segment and turned into a distance, and it can only move the target forward.
 * GetCurrentLinePosition and GetTargetLinePosition return index forms for the visualiser.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Puzzles.Navigation
{
    public class NavigationPuzzle : AbstractPuzzle
    {
        [SerializeField]
        internal List<NavigationPuzzlePoint> _points = null;
        [SerializeField]
        internal float _solutionPosition             = 10.0f;
        [SerializeField]
        internal float _currentPosition              = 0.0f;
        [SerializeField]
        internal float _targetPosition               = 0.0f;
        [SerializeField]
        internal Touchable _touchable                = null;
        [SerializeField, HideInInspector]
        internal Transform _navPointParent           = null;
        [SerializeField]
        internal Camera _camera                      = null;

        /// <summary>
        /// Holds the segment lengths between consecutive points' local positions. They are computed
        /// once in Awake, so later moves of the points do not change them.
        /// </summary>
        private float[] _lineDistances               = null;
        private float _totalDistance                 = 0;

        protected override void Awake()
        {
            base.Awake();
            _touchable.OnTapEvent                       += OnTap;
            GetLineDistances();
        }

        protected override void Update()
        {
            base.Update();

            if (_currentPosition >= _solutionPosition)
            {
                _isSolved                            = true;
            }
        }

        /// <summary>
        /// With N points there are N-1 lengths. For points at (0,0), (2,0) and (2,3), the lengths
        /// are 2 and 3, and the total is 5.
        /// </summary>
        private void GetLineDistances()
        {
            // Get distances between line points
            _lineDistances                           = new float[_points.Count - 1];
            _totalDistance                           = 0;

            for (int i = 0; i < _points.Count - 1; i++)
            {
                _lineDistances[i]                    = Vector2.Distance(_points[i].transform.localPosition, 
                    _points[i + 1].transform.localPosition);
                _totalDistance                       += _lineDistances[i];
            }
        }

        private void OnTap(TouchInfo touch)
        {
            float target = LinePositionToParameter(WorldPositionToParameter(_camera.ScreenToWorldPoint(touch.position)));
            // Taps that land behind the current distance are ignored, so the target only advances.
            if (target > _currentPosition)
            {
                _targetPosition                      = target;
            }
        }

        internal float GetCurrentLinePosition()
        {
            return ParameterToLinePosition(_currentPosition);
        }

        internal float GetTargetLinePosition()
        {
            return ParameterToLinePosition(_targetPosition);
        }

        /// <summary>
        /// Walks the cumulative lengths to find the segment that holds distance t. With lengths 2
        /// and 3, t = 3.5 passes 2 and falls under 5, giving 1 + InverseLerp(2, 5, 3.5) = 1.5. A
        /// negative t clamps to 0, and a t at or beyond the total returns the last point's index.
        /// </summary>
        internal float ParameterToLinePosition(float t)
        {
            float sum                                = 0.0f;
            for (int i = 0; i < _lineDistances.Length; i++)
            {
                
                float lineDistance                   = _lineDistances[i];
                sum                                  += lineDistance;

                if (t < sum)
                {
                    // Return x.f where x is start index integer
                    //        and f is lerped where t is between start index parameter and end index parameter
                    return Mathf.Lerp(i, i + 1, Mathf.InverseLerp(sum - lineDistance, sum, t));
                }
            }

            return _lineDistances.Length;
        }

        /// <summary>
        /// This is the inverse of ParameterToLinePosition: the whole part selects the segment, and
        /// the fraction scales that segment's length. With lengths 2 and 3, an input of 1.5 gives 2
        /// + 1.5 = 3.5. Indices at or past the segment count return the total distance.
        /// </summary>
        internal float LinePositionToParameter(float t)
        {
            int   startIndex = Mathf.FloorToInt(t);
            
            if (startIndex >= _lineDistances.Length)
                return _totalDistance;

            float sum        = 0;

            for (int i = 0; i < startIndex; i++)
            {
                sum          += _lineDistances[i];
            }

            sum              += Mathf.Lerp(0, _lineDistances[startIndex], t - startIndex);

            return sum;
        }

        internal Vector2 ParameterToLocalPosition(float position)
        {
            return transform.InverseTransformPoint(ParameterToWorldPosition(position));
        }

        /// <summary>
        /// Takes the index form and interpolates between the world positions of the two
        /// neighbouring points. An index on the last point returns that point.
        /// </summary>
        internal Vector2 ParameterToWorldPosition(float position)
        {
            int   startIndex        = Mathf.FloorToInt(position);
            Vector2 startPosition   = _points[startIndex].transform.position;

            // Is at last point
            if (startIndex + 1 >= _points.Count)
                return startPosition;
            
            Vector2 endPosition     = _points[startIndex + 1].transform.position;
            float t                 = position % 1;
            
            return Vector2.Lerp(startPosition, endPosition, t);
        }

        /// <summary>
        /// Returns the index form. It picks the segment nearest the world position, where the
        /// earlier segment wins a tie because only a strictly smaller distance replaces it. It then
        /// adds the clamped projection fraction to that segment's index. It reads
        /// _points[startIndex + 1], so at least two points are required.
        /// </summary>
        internal float WorldPositionToParameter(Vector2 position)
        {
            // Find the line in which we tap
            int startIndex                    = 0;
            float minDistance                 = Mathf.Infinity;
            for (int i = 0; i < _points.Count - 1; i++)
            {
                Vector3 v                     = _points[i].transform.position;
                Vector3 w                     = _points[i + 1].transform.position;
                float d                       = MinimumDistance(v, w, position);

                if (d < minDistance)
                {
                    minDistance               = d;
                    startIndex                = i;
                }
            }

            // Return the located point in parameter form using it's index
            return ClosestPointOnLineParameter(_points[startIndex].transform.position,
                _points[startIndex + 1].transform.position, position) + startIndex;
        }

        /// <summary>
        /// A zero-length segment returns 0 instead of dividing by zero. For v (0,0), w (2,0) and p
        /// (1,5), the projection is 2 / 4 = 0.5; p (3,0) gives 1.5, which is clamped to 1.
        /// </summary>
        private float ClosestPointOnLineParameter(Vector2 v, Vector2 w, Vector2 p)
        {
            float l2                 = Vector2.SqrMagnitude(w - v);

            if (l2 == 0.0)
                return 0;

            // Consider the line extending the segment, parameterized as v + t (w - v).
            // We find projection of point p onto the line. 
            // It falls where t = [(p-v) . (w-v)] / |w-v|^2
            return Mathf.Max(0, Mathf.Min(1, Vector2.Dot(p - v, w - v) / l2));
        }

        private Vector2 ClosestPointOnLine(Vector2 v, Vector2 w, Vector2 p)
        {
            // Consider the line extending the segment, parameterized as v + t (w - v).
            // We find projection of point p onto the line. 
            // It falls where t = [(p-v) . (w-v)] / |w-v|^2
            float t                 = ClosestPointOnLineParameter(v, w, p);
            return v + t * (w - v);
        }

        private float MinimumDistance(Vector2 v, Vector2 w, Vector2 p)
        {
            // Get distance from closest point
            return(Vector2.Distance(p, ClosestPointOnLine(v, w, p)));
        }

        protected override void OnPuzzleComplete()
        {
            base.OnPuzzleComplete();
            // Pins the target to the current distance, so the target marker settles on the current
            // one.
            _targetPosition = _currentPosition;
        }
    }
}
