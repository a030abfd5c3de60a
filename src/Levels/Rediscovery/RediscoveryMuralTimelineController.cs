/*
 * Moves the camera and a walking character along their own paths according to Progress from the
 * base timeline controller. Clicking a mural node raises Progress to that node's relative x
 * position on the character path. Each frame ArrivalBehaviour smooths Progress into path
 * positions; the camera follows only while LevelCamera is in the Following state, but the
 * character always moves and bobs in step with its speed. When the character passes _endThreshold
 * the controller completes once: it disables itself, completes the parent ContentNode, tweens the
 * camera to the path end and then calls OnTimelineComplete. Setup should run first so the camera
 * region sits at the path start.
 */
using Puzzles.Timeline;
using UnityEngine;
using Levels.Shared.Discovery;

namespace Levels.Rediscovery {
    public class RediscoveryMuralTimelineController : AbstractTimelinePuzzleController {

        const string ANIMATOR_SPEED_PROPERTY = "Speed";
        const string ANIMATOR_START_PROPERTY = "Start";
        /// <summary>
        /// The Animator bool set to true on completion.
        /// </summary>
        const string ANIMATOR_END_PROPERTY = "Admire";
        const float SPEED_THRESHOLD = 0.1f;
        const float INTRO_DELAY = 1f;

        [Header("Camera properties")]
        [SerializeField]
        private NodePath _cameraPath;
        [SerializeField]
        [Range(0, 1)]
        private float _endThreshold = 0.9f;
        [SerializeField]
        private ArrivalBehaviour _cameraSmoothing;
        [SerializeField]
        private CameraRegionComponent _region;

        [Header("Character properties")]
        [SerializeField]
        private Transform _character;
        [SerializeField]
        private NodePath _characterPath;
        [SerializeField]
        private ArrivalBehaviour _characterSmoothing;
        [SerializeField]
        private Animator _animator;
        [SerializeField]
        private AnimationCurve _walkingCurve;
        [SerializeField]
        private float _walkingMagnitude = 0.05f;
        [SerializeField]
        private float _walkingFrequency = 1f;

        [Header("It's the input reference, babey!!")]
        [SerializeField]
        private RediscoveryMuralInput _input;

        /// <summary>
        /// Raised when the closing camera tween finishes.
        /// </summary>
        public System.Action OnTimelineComplete;

        private float _cameraPosition;
        private float _characterPosition;
        private bool _isComplete;
        /// <summary>
        /// Recomputed every frame rather than accumulated.
        /// </summary>
        private float _walkingOffset;

        #region Initialisation

        protected override void Start()
        {
            base.Start();

            _input.OnNodePressed += OnNodePressed;

            TimeDelayedCallback(INTRO_DELAY, () => {
                // The Start trigger fires one second after this component's Start.
                _animator.SetTrigger(ANIMATOR_START_PROPERTY);
            });
        }

        #endregion

        #region Updates

        protected override void Update()
        {
            base.Update();

            // Update camera
            if (LevelCamera.Instance.CurrentState == LevelCamera.State.Following)
            {
                _cameraPosition = _cameraSmoothing.UpdatePosition(Progress);
                // When the camera is not Following, _cameraPosition keeps its last value and the
                // camera is left alone.
                LevelCamera.Instance.transform.position = _cameraPath.GetPointAlongPath(_cameraPosition);
            }

            // Update character
            _characterPosition = _characterSmoothing.UpdatePosition(Progress);
            _character.position = _characterPath.GetPointAlongPath(_characterPosition);

            // The same smoothing speed drives the walk animation and scales the bob below, so both
            // stop together as the character arrives.
            _animator.SetFloat(ANIMATOR_SPEED_PROPERTY, _characterSmoothing.SpeedParameter);

            // Add a walking offset
            _walkingOffset = _walkingCurve.Evaluate(Time.time * _walkingFrequency) * _walkingMagnitude * _characterSmoothing.SpeedParameter;
            // The path assignment above overwrites the position every frame, so the offset never
            // builds up across frames.
            _character.SetLocalPosition(y: _character.localPosition.y + _walkingOffset);

            // Check for completion
            if (!_isComplete && _characterPosition > _endThreshold)
            {
                _isComplete = true;
                OnPuzzleComplete();
                _animator.SetBool(ANIMATOR_END_PROPERTY, true);
                _animator.SetFloat(ANIMATOR_SPEED_PROPERTY, 0);
            }
            // Debug shortcut: pressing S sets Progress to 1.
            if (Input.GetKeyDown (KeyCode.S)) {
                Progress = 1f;
                _cameraPosition = 1f;
                _characterPosition = 1f;
            }
        }


        #endregion

        public void Setup()
        {
            if (_region != null) {
                Debug.Log ("Mural before: " + _region.region.Position);
                // Moves the region to where the camera path starts; Recalculate runs after the
                // change so the region's values match the new position.
                _region.region.Position = _cameraPath.GetPointAlongPath(0);
                _region.region.Recalculate();
                Debug.Log ("Mural after: " + _region.region.Position);
            }
            else
                Debug.LogWarning("No camera region set on mural timeline controller!", this);
        }

        private void OnPuzzleComplete()
        {
            // Disable puzzle
            enabled = false;

            // Complete parent node
            GetComponentInParent<ContentNode>().CompleteNode();

            // Tween to final camera position
            Easing.TweenValue(_cameraPosition, 1f, 3f, Easing.Type.QuadOut, t =>
            {
                // Tweens from the current smoothed camera position to the path end over three
                // seconds with QuadOut easing.
                LevelCamera.Instance.transform.position = _cameraPath.GetPointAlongPath(t);
            }, OnTimelineComplete);
        }

        private void OnNodePressed(NavButton node)
        {
            var start = _characterPath.GetPointAlongPath(0).x;
            var end = _characterPath.GetPointAlongPath(1).x;
            // InverseLerp clamps to 0–1: path x from 0 to 10 and a node at x 4 give 0.4.
            var nodePosition = Mathf.InverseLerp(start, end, node.transform.position.x);

            // Progress only moves forward; clicking a node behind the current point has no effect.
            if (nodePosition > Progress)
                Progress = nodePosition;
        }
    }

}
