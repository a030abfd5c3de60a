/*
 * Draws and scrolls the navigation puzzle on the same GameObject as its NavigationPuzzle. Each
 * frame it converts the puzzle's current and target distances to index form and redraws a
 * travelled line and an ahead line. It then places the current and target markers, pops the target
 * pin in or out with an elastic scale tween, and slides its own transform to follow the current
 * marker. It switches itself off once the puzzle reports solved.
 */
using UnityEngine;

namespace Puzzles.Navigation
{
    public class NavigationPuzzleVisualiser : AbstractMonoBehaviour
    {
        [SerializeField] private Material _materialTravelled;
        [SerializeField] private Material _materialAhead;
        [SerializeField] private float _lineWidth            = 0.02f;
        [SerializeField, HideInInspector]
        private LineRenderer _lineRendererTravelled          = null;
        [SerializeField, HideInInspector]
        private LineRenderer _lineRendererAhead              = null;

        [Header("Pin properties")]
        [SerializeField]
        private Transform _currentIndicator                  = null;
        [SerializeField]
        private Transform _targetIndicator                   = null;
        [SerializeField]
        private float _distanceToHidePin                     = 0.1f;
        [SerializeField]
        private float _hidePinTime                           = 1;

        [Header("Position properties")]
        [SerializeField]
        private float _positionSmoothing                     = 1;

        private bool _pinHidden                              = true;
        private NavigationPuzzle _puzzle                     = null;
        private Coroutine _pinCoroutine                      = null;

        /// <summary>
        /// _position is the smoothed horizontal scroll value. _minPosition is the starting local x
        /// and caps how far right the transform can go.
        /// </summary>
        private float _position                              = 0.0f;
        private float _minPosition                           = 0.0f;
        private float _currentLinePosition                   = 0.0f;
        private float _targetLinePosition                    = 0.0f;

        protected override void Awake()
        {
            base.Awake();

            _puzzle                                          = GetComponent<NavigationPuzzle>();
            _puzzle._touchable.OnTapEvent                    += OnTap;

            _minPosition                                     = transform.localPosition.x;
        }

        protected override void Update()
        {
            base.Update();

            // Disabling takes effect after this frame, so the three updates below still run once
            // more.
            if (_puzzle.IsSolved)
                enabled                                      = false;

            UpdateLineRenderer();
            UpdateIndicators();
            UpdatePosition();
        }

        internal void UpdatePosition()
        {
            // Moves toward the negative of the marker's local x, so the content shifts left as the
            // marker moves right. The lerp scaled by deltaTime closes part of the gap each frame.
            // Min keeps x no greater than where it started.
            _position                                        = Mathf.Lerp(_position,
                -_currentIndicator.transform.localPosition.x, Time.deltaTime * _positionSmoothing);
            transform.SetLocalPosition(Mathf.Min(_minPosition, _position));
        }

        internal void UpdateIndicators()
        {
            if (_puzzle == null)
                return;

            if (_currentIndicator != null)
            {
                Vector2 localPosition                        = _puzzle.ParameterToLocalPosition(_currentLinePosition);
                _currentIndicator.transform.SetLocalPosition(localPosition.x, localPosition.y);
            }

            if (_targetIndicator != null)
            {
                Vector2 localPosition                        = _puzzle.ParameterToLocalPosition(_targetLinePosition);
                _targetIndicator.transform.SetLocalPosition(localPosition.x, localPosition.y);
            }

            // showPin is true when the markers are closer than _distanceToHidePin, and that is
            // when the pin gets hidden. A tween starts only when this state changes, so a pin that
            // is already growing or shrinking is not restarted.
            if (Application.isPlaying)
            {
                bool showPin                                 = 
                    (Vector3.Distance(_targetIndicator.localPosition, 
                    _currentIndicator.localPosition) < _distanceToHidePin);

                if (_pinHidden && !showPin)
                {
                    ShowTargetIndicator();
                }
                else if (!_pinHidden && showPin)
                {
                    HideTargetIndicator();
                }

                _pinHidden = showPin;
            }
        }

        private void HideTargetIndicator()
        {
            _pinCoroutine = _targetIndicator.TweenScale(_targetIndicator.localScale, Vector3.zero,
                _hidePinTime, Easing.Type.ElasticIn, TimeManager.Layer.Default, true);
        }

        private void ShowTargetIndicator()
        {
            _pinCoroutine = _targetIndicator.TweenScale(_targetIndicator.localScale, Vector3.one,
                _hidePinTime, Easing.Type.ElasticOut, TimeManager.Layer.Default, true);
        }

        /// <summary>
        /// Travelled line: for a current index of 1.4 it gets ceil(1.4) + 1 = 3 positions, namely
        /// points 0 and 1 and then the interpolated point at 1.4. At exactly 1.0 it gets 2
        /// positions, ending at point 1. Ahead line: with four points, floor(1.4) + 1 = 2 gives 4 -
        /// 2 + 1 = 3 positions, namely the current point and then points 2 and 3.
        /// </summary>
        internal void UpdateLineRenderer()
        {
            if (_puzzle == null)
                return;

            _currentLinePosition                              = _puzzle.GetCurrentLinePosition();
            _targetLinePosition                               = _puzzle.GetTargetLinePosition();

            // The two LineRenderers are hidden serialized fields and are not created here. If
            // either is unassigned, only a warning is logged.
            if (_lineRendererTravelled == null || _lineRendererAhead == null)
            {
                Debug.LogWarning("Line renderers haven't been generated!",this);
                return;
            }

            if (_puzzle == null)
            {
                _puzzle = GetComponent<NavigationPuzzle>();
            }

            // Visualise travelled route
            int indexEnd                                      = Mathf.CeilToInt(_currentLinePosition) + 1;
            _lineRendererTravelled.positionCount              = indexEnd;

            for (int i = 0; i < indexEnd - 1; i++)
            {
                _lineRendererTravelled.SetPosition(i, _puzzle._points[i].transform.localPosition);
            }

            _lineRendererTravelled.SetPosition(indexEnd - 1, _puzzle.ParameterToLocalPosition(_currentLinePosition));

            // Visualise ahead route
            indexEnd                                          = Mathf.FloorToInt(_currentLinePosition) + 1;

            if (_currentLinePosition < _puzzle._points.Count)
            {
                _lineRendererAhead.positionCount              = _puzzle._points.Count - indexEnd + 1;
                _lineRendererAhead.SetPosition(0, _puzzle.ParameterToLocalPosition(_currentLinePosition));

                for (int i = 1; i < _lineRendererAhead.positionCount; i++)
                {
                    _lineRendererAhead.SetPosition(i, _puzzle._points[i + indexEnd - 1].transform.localPosition);
                }
            }
            else
            {
                // Don't show ahead lines anymore
                _lineRendererAhead.positionCount              = 0;
            }
        }

        /// <summary>
        /// A tap shows the pin at once and marks it shown, so UpdateIndicators later hides it when
        /// the markers meet.
        /// </summary>
        private void OnTap(TouchInfo touch)
        {
            ShowTargetIndicator();
            _pinHidden                              = false;
        }
    }
}
