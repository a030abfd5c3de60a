/*
 * Moves the camera along a path as the player taps notes from a MusicSpawner. Each tap sets
 * Progress a fixed step past the camera's current smoothed position, and ArrivalBehaviour smooths
 * Progress into the camera position while LevelCamera is Following. The spawner stays disabled
 * until StartPuzzle is called. Once the camera passes _endThreshold, the controller completes
 * once: it hides and disables the notes, completes the parent ContentNode, tweens the camera to
 * the path end and calls OnTimelineComplete.
 */
using Puzzles.Timeline;
using UnityEngine;
using Levels.Shared.Discovery;

namespace Levels.Rediscovery {

    public class RediscoveryMusicTimelineController : AbstractTimelinePuzzleController {

        [Header("Camera properties")]
        [SerializeField]
        private AbstractPath _cameraPath;
        [SerializeField]
        [Range(0, 1)]
        private float _endThreshold = 0.9f;
        [SerializeField]
        private ArrivalBehaviour _cameraSmoothing;
        [SerializeField]
        private CameraRegionComponent _region;

        [Header("Note properties")]
        [SerializeField]
        private MusicSpawner _musicSpawner;
        [SerializeField]
        private float _distancePerNote = 0.1f;

        public System.Action OnTimelineComplete;

        private float _currentPosition;
        /// <summary>
        /// Guards the completion block so it runs once.
        /// </summary>
        private bool _isComplete;

        #region Initialisation

        protected override void Awake()
        {
            base.Awake();

            _musicSpawner.Setup(this, 0, transform);
            _musicSpawner.OnNoteTap += OnNoteTap;
            // The note tap handler is subscribed here, but no notes spawn until StartPuzzle
            // enables the spawner.
            _musicSpawner.enabled = false;
        }

        protected override void Start()
        {
            base.Start();


            // Make sure the music spawner is in landscape mode
            _musicSpawner.transform.SetParent(LevelCamera.Instance.transform);
        }

        #endregion

        #region Updates

        protected override void Update()
        {
            base.Update();

            // Update camera
            if (LevelCamera.Instance.CurrentState == LevelCamera.State.Following)
            {
                _currentPosition = _cameraSmoothing.UpdatePosition(Progress);
                LevelCamera.Instance.transform.position = _cameraPath.GetPointAlongPath(_currentPosition);
            }
            
            // Check for completion
            if (!_isComplete && _currentPosition > _endThreshold)
            {
                _isComplete = true;
                OnPuzzleComplete();
            }
            // Debug shortcut: pressing S sets Progress to 1.
            if (Input.GetKeyDown (KeyCode.S)) {
                Progress = 1f;
                _currentPosition = 1f;
            }
        }


        #endregion

        public void Setup()
        {
            if (_region != null) {
                // Moves the region to where the camera path starts; Recalculate runs after the
                // change so the region's values match the new position.
                _region.region.Position = _cameraPath.GetPointAlongPath(0);
                _region.region.Recalculate();
            }
            else
                Debug.LogWarning("No camera region set on mural timeline controller!", this);
        }

        private void OnNoteTap()
        {
            // The step is taken from the smoothed position, not from Progress, so quick taps do
            // not stack: two taps at position 0.35 with a step of 0.1 both set Progress to 0.45.
            Progress = _currentPosition + _distancePerNote;
        }

        public void StartPuzzle()
        {
            _musicSpawner.enabled = true;
        }

        private void OnPuzzleComplete()
        {
            // Disable puzzle
            enabled = false;

            // Hide all notes
            _musicSpawner.HideAllNotes();
            // Disabling the spawner after hiding the notes stops new notes from appearing during
            // the closing camera tween.
            _musicSpawner.enabled = false;

            // Complete parent node
            GetComponentInParent<ContentNode>().CompleteNode();

            // Tween to final camera position
            Easing.TweenValue(_currentPosition, 1f, 3f, Easing.Type.QuadOut, t =>
            {
                LevelCamera.Instance.transform.position = _cameraPath.GetPointAlongPath(t);
            }, OnTimelineComplete);
        }

    }
}
