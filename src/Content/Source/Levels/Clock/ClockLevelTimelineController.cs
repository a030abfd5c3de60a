/*
 * Turns circular drags around a clock face into puzzle progress. Drag events from the Touchable
 * are converted to angles around the clock's screen position. Each change in angle turns the hands
 * freely, while a copy clamped per event adds to _progress, capped at the configured number of
 * full turns. Update eases the hand transforms toward their target angles and writes progress,
 * scaled to 0–1, into the current TimelinePuzzle. SetPuzzleTarget swaps puzzles without moving the
 * hands.
 */
using Puzzles.Timeline;
using UnityEngine;
using UnityEngine.UI;

namespace Levels.Clock
{
    [RequireComponent(typeof(Image), typeof(Touchable))]
    public class ClockLevelTimelineController : AbstractTimelinePuzzleController
    {
        [Header("Clock Images")]
        [SerializeField]
        private RectTransform _minuteHand;
        [SerializeField]
        private RectTransform _hourHand;

        private Touchable _touchable;
        private Image _image;
        private Vector2 _screenPosition;

        private float _lastAngle;
        private float _rotationOffset;
        private float _handsProgress;
        private float _progress;
        private float _progressRotations = 12f;

        public float TotalProgress { get { return _progress; } }

        protected override void Awake()
        {
            base.Awake();

            _image = GetComponent<Image>();
            _touchable = GetComponent<Touchable>();
        }

        protected override void Start()
        {
            base.Start();

            _touchable.OnDragBeginEvent += OnDragBegin;
            _touchable.OnDragEvent += OnDrag;

            _image.canvas.renderMode = RenderMode.ScreenSpaceCamera;
            _image.canvas.worldCamera = LevelCamera.Instance.Camera;
            // The screen position is read one frame later, after the canvas is switched to the
            // level camera above; until then _screenPosition is (0,0) and touch angles are
            // measured from that corner.
            FrameDelayedCallback(() => _screenPosition = LevelCamera.Instance.Camera.WorldToScreenPoint(transform.position));
        }

        internal void SetPuzzleTarget(TimelinePuzzle puzzle, float progressRotations)
        {
            _timelinePuzzle = null;
            // Folding the current hand angle into the offset keeps the hands where they are, while
            // progress for the new puzzle restarts at zero.
            _rotationOffset += _handsProgress;
            _handsProgress = 0f;
            _progress = 0f;
            _progressRotations = progressRotations;

            _timelinePuzzle = puzzle;
        }

        protected override void Update()
        {
            base.Update();

            float angle = -(_handsProgress + _rotationOffset);

            float minuteHandAngle = angle;
            _minuteHand.localRotation = Quaternion.Lerp(_minuteHand.localRotation, Quaternion.Euler(0, 0, minuteHandAngle), LocalDeltaTime * 20f);

            // The hour hand turns a twelfth as fast: a minute-hand angle of -360 puts it at -30.
            float hourHandAngle = angle / 12f;
            _hourHand.localRotation = Quaternion.Lerp(_hourHand.localRotation, Quaternion.Euler(0, 0, hourHandAngle), LocalDeltaTime * 20f);

            if (_timelinePuzzle != null)
            {
                // Example: with 12 rotations, a _progress of 2160 degrees gives 2160 / 360 / 12 =
                // 0.5.
                _timelinePuzzle.Progress = Mathf.Clamp((_progress / 360) / _progressRotations, 0f, 1f);
            }
        }

        private void OnDragBegin(TouchInfo touch)
        {
            _lastAngle = GetTouchAngle(touch.position);
        }

        private void OnDrag(TouchInfo touch)
        {
            float angle = GetTouchAngle(touch.position);

            float deltaAngle = angle - _lastAngle;

            // Crossing the 0/360 seam makes a small step look huge: moving from 355 to 5 gives
            // -350, which this turns into -350 + 360 = 10.
            if (Mathf.Abs(deltaAngle) > 300f)
            {
                //Probably switched sign on going past 0, correct it
                deltaAngle -= Mathf.Sign(deltaAngle) * 360f;
            }

            _handsProgress += deltaAngle;
            // Only the progress step is limited to 5.5 degrees per drag event, so fast spins turn
            // the hands fully but advance the puzzle slowly.
            deltaAngle = Mathf.Clamp(deltaAngle, -5.5f, 5.5f);
            _progress += deltaAngle;
            _progress = Mathf.Clamp(_progress, 0, 360 * _progressRotations);

            _lastAngle = angle;
        }

        private float GetTouchAngle(Vector2 touchPosition)
        {
            Vector2 dir = touchPosition - _screenPosition;
            // The angle is measured from straight up and grows clockwise: a touch directly right
            // of centre gives atan2 0, minus 90 is -90, repeated to 270, and 360 - 270 = 90.
            float angle = 360f - Mathf.Repeat((Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg) - 90f, 360f);
            return angle;
        }
    }
}
