/*
 * Places the character on the straight line between the timeline's start and end positions, using
 * the ArrivalBehaviour to turn the timeline's Progress into the interpolation factor. Each frame
 * it also adds a vertical bob from the walking or floating curve and a lift that eases toward the
 * floating or flying height. It then passes speed, hovering and flying values to the animator. The
 * headphone trigger fires once, and the shadow's Walking, Floating and Flying stages each advance
 * once, as Progress passes the timeline's markers. Setup must run before the first Update, because
 * Update reads _timeline without a null check.
 */
namespace Levels.Discovery2 {
    using UnityEngine;

    public class Discovery2LevelCharacterController : AbstractMonoBehaviour {
        //============================================================
        // CONSTANTS
        //============================================================
        private const string ANIMATOR_FLOAT_SPEED = "Speed";
        private const string ANIMATOR_TRIGGER_REMOVE_HEADPHONES = "Remove Headphones";
        private const string ANIMATOR_BOOL_HOVERING = "Hovering";
        private const string ANIMATOR_BOOL_FLYING = "Flying";

        /// <summary>
        /// The lift moves by Time.deltaTime times this value in a Lerp. At 60 frames per second,
        /// each frame closes about a sixtieth of the remaining gap to the target height, so the
        /// rise is an exponential approach, not a fixed-length one.
        /// </summary>
        private const float FLYING_OFFSET_SMOOTHING = 1f;
        /// <summary>
        /// This is the floor on the lift while hovering. On the first hovering frame, the Lerp from
        /// 0 toward the default height of 0.5 gives only about 0.008, so Max lifts it straight to
        /// 0.16.
        /// </summary>
        private const float FLOATING_OFFSET_MIN = 0.16f;

        //============================================================
        // ENUMERATIONS
        //============================================================
        private enum State {
            Walking,
            Floating,
            Flying
        }

        //============================================================
        // FIELDS
        //============================================================
        //--------------------------------------
        // Serialized Fields	
        //--------------------------------------
        [SerializeField] private Animator _animator;

        [SerializeField] private ArrivalBehaviour _arrivalBehaviour;

        [Header("Floating and walking curves")]
        [SerializeField] private float _walkingMagnitude = 0.05f;
        [SerializeField] private float _walkingFrequency = 1f;
        [SerializeField] private AnimationCurve _walkingCurve;

        [SerializeField] private float _floatingMagnitude = 0.05f;
        [SerializeField] private float _floatingFrequency = 1f;
        [SerializeField] private AnimationCurve _floatingCurve;


        [SerializeField] private float _floatingHeight = 0.5f;
        [SerializeField] private float _flyingHeight = 0.5f;

        [Header("Shadow")]
        [SerializeField] private GameObject _shadow;
        [SerializeField] private Color _shadowFloatingColor;
        [SerializeField] private Color _shadowFlyingColor;
        [SerializeField] private Vector3 _shadowFloatingSize;
        [SerializeField] private Vector3 _shadowFlyingSize;

        //--------------------------------------
        // Private
        //--------------------------------------
        private Discovery2LevelTimelineController _timeline;

        /// <summary>
        /// Below DeadBatteryLocation it is rewritten from the walking curve, and from
        /// HoveringLocation on from the floating curve. In the band between, neither curve writes
        /// it, so the lift is added to the previous frame's value.
        /// </summary>
        private float _bounceOffset;
        private bool _hasRemovedHeadphones;

        private float _flyingOffset;

        private State _currentState;
        private SpriteRenderer[] _shadowSprites;

        //============================================================
        // UNITY METHODS
        //============================================================
        protected override void Awake() {
            base.Awake();
            // includeInactive is true so the sprites are found while the shadow is inactive; the
            // shadow stays hidden until UpdateShadow enters Floating.
            _shadowSprites = _shadow.GetComponentsInChildren<SpriteRenderer>(true);
            _shadow.SetActive(false);
        }

        protected override void Update() {
            base.Update();

            // Position based on timeline
            transform.position = Vector3.Lerp(_timeline.CharacterStartPosition, 
                                              _timeline.CharacterEndPosition, 
                                              _arrivalBehaviour.UpdatePosition(_timeline.Progress));

            if (_timeline.Progress < _timeline.DeadBatteryLocation) {
                // Scaled by SpeedParameter, so the walking bob shrinks along with the speed the
                // animator also receives.
                _bounceOffset = _walkingCurve.Evaluate(Time.time * _walkingFrequency) * _walkingMagnitude * _arrivalBehaviour.SpeedParameter;
            }

            if (_timeline.Progress >= _timeline.HoveringLocation) {
                // Runs after the walking branch, so where both ranges hold, the floating curve
                // wins.
                _bounceOffset = _floatingCurve.Evaluate(Time.time * _floatingFrequency) * _floatingMagnitude;
            }

            // Checked before the hovering branch, so past FlyingLocation the lift targets the
            // flying height instead of the floating one.
            if (_timeline.Progress > _timeline.FlyingLocation) {
                _flyingOffset = Mathf.Lerp(_flyingOffset, _flyingHeight, Time.deltaTime * FLYING_OFFSET_SMOOTHING);
            } else if (_timeline.Progress > _timeline.HoveringLocation) {
                _flyingOffset = Mathf.Max(Mathf.Lerp(_flyingOffset, _floatingHeight, Time.deltaTime * FLYING_OFFSET_SMOOTHING), FLOATING_OFFSET_MIN);
            } 

            _bounceOffset += _flyingOffset;

            // The offset goes on the animator's transform, not on this one, whose position the
            // Lerp above overwrites every frame.
            _animator.transform.SetLocalPosition(y: _bounceOffset);

            _animator.SetFloat(ANIMATOR_FLOAT_SPEED, _arrivalBehaviour.SpeedParameter);
            // These comparisons are strict, while the floating bob above already starts when
            // Progress equals HoveringLocation.
            _animator.SetBool(ANIMATOR_BOOL_HOVERING, _timeline.Progress > _timeline.HoveringLocation);
            _animator.SetBool(ANIMATOR_BOOL_FLYING, _timeline.Progress > _timeline.FlyingLocation);

            // The latch keeps the trigger to a single firing, although the timeline stays in Notes
            // for many frames.
            if (!_hasRemovedHeadphones && _timeline.CurrentState == Discovery2LevelTimelineController.LevelState.Notes) {
                _hasRemovedHeadphones = true;
                _animator.SetTrigger(ANIMATOR_TRIGGER_REMOVE_HEADPHONES);
            }

            UpdateShadow();

        }

        /// <summary>
        /// Walking to Floating shows the shadow; Floating to Flying starts a one-second linear
        /// tween that reshapes it. If Progress jumps past both markers at once, the two steps take
        /// two consecutive frames.
        /// </summary>
        void UpdateShadow() {
            if (_currentState == State.Walking) {
                if (_timeline.Progress > _timeline.HoveringLocation) {
                    _currentState = State.Floating;
                    _shadow.SetActive(true);
                }
            } else if (_currentState == State.Floating) {
                if (_timeline.Progress > _timeline.FlyingLocation) {
                    _currentState = State.Flying;
                    Easing.TweenValue(0, 1, 1, Easing.Type.Linear, SetShadow);
                }
            }
        }

        /// <summary>
        /// A value of 0 gives the floating size and colour and 1 gives the flying ones; 0.5 from
        /// the tween gives the midpoint of each.
        /// </summary>
        void SetShadow(float value) {
            _shadow.transform.localScale = Vector3.Lerp(_shadowFloatingSize, _shadowFlyingSize, value);

            foreach (var sr in _shadowSprites) {
                sr.color = Color.Lerp(_shadowFloatingColor, _shadowFlyingColor, value);
            }
        }

        //============================================================
        // PUBLIC METHODS
        //============================================================
        internal void Setup(Discovery2LevelTimelineController timeline) {
            _timeline = timeline;
        }

        public void OverridePosition(float position) {
            _arrivalBehaviour.Override(position, 0f);
        }
    }
}
