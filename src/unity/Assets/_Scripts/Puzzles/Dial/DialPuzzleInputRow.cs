using UnityEngine;

namespace Puzzles.Dial
{
    /// <summary>
    /// One dial. Its value wraps in [0, domain), and both 0 and domain are the solution point.
    /// After release it spins on with decaying velocity and is drawn in near the solution.
    /// </summary>
    public class DialPuzzleInputRow : AbstractMonoBehaviour
    {
        #region delegates

        public delegate void InputEvent(float value, int id, bool isSolved);
        public InputEvent OnInput;

        #endregion

        #region consts

        /// <summary>
        /// the thresshold to start leaving the current value
        /// </summary>
        public const float SOLUTION_THRESHOLD = 0.1f;

        /// <summary>
        /// the thresshold at the end of the dragging; if value is below, it will set to zero as if it would have been stopped and no spinned
        /// </summary>
        private const float VELOCITY_THRESHOLD = 0.01f;

        /// <summary>
        /// the size of the texture for image alignment calcualtion
        /// </summary>
        private const float PIXELS_PER_UNIT = 1024.0f;

        private const float SPIN_SENSITIVITY = 100f;
        private const float SPIN_THRESHOLD = 0.01f;
        private const float INERTIA = 3f;
        private const float MAGNETISE_SOLUTION_SENSITIVIY = 3f;

        #endregion

        #region references

        [SerializeField] private Touchable _touchable;
        [SerializeField] private RectTransform _imageLeft;
        [SerializeField] private RectTransform _imageRight;

        [Header("Audio")]
        [SerializeField] private FMODUnity.StudioEventEmitter _sfxClick;


        #endregion

        #region fields

        /// <summary>
        /// the current value
        /// </summary>
        private float _value;


        /// <summary>
        /// the currenttouch information on this object
        /// </summary>
        private TouchInfo _touchInfo;

        /// <summary>
        /// the current velocity of the dragging to support the spinning effect
        /// </summary>
        private float _velocity;

        /// <summary>
        /// the value the dial had on drag begin
        /// </summary>
        private float _touchDownValue;

        /// <summary>
        /// the plane on that this object is on to define ray hit points used later to measure a distance 
        /// </summary>
        private Plane _plane;

        /// <summary>
        /// is this input active?
        /// </summary>
        private bool _active;

        /// <summary>
        /// the id of this dial
        /// </summary>
        private int _id;

        /// <summary>
        /// the initial value given, used to check if the dial was actually spinned (0 is also the solution!)
        /// </summary>
        private float _initialValue;

        /// <summary>
        /// the domain this dial spins in!
        /// </summary>
        private float _domain;

        /// <summary>
        /// used for the "slot-machine"-click that signals the changing of the value to the max value range
        /// </summary>
        private float _lastClickPosition;

        /// <summary>
        /// Used to debug touch without having to disable the object
        /// </summary>
        private bool _debug_isTouching;

        #endregion

        #region properties

        public bool InputEnabled { get { return _active; } set { _active = value; } }

        /// <summary>
        /// is the the user touching this?
        /// </summary>
        private bool IsTouching
        {
            get { return _touchInfo != null; }
        }
        #endregion

        #region lifecycle methods

        protected override void Awake()
        {
            base.Awake();

            _touchable.OnDragBeginEvent += OnDragBegin;
            _touchable.OnDragEvent += OnDrag;
            _touchable.OnDragEndEvent += OnDragEnd;

            // The plane faces back through the dial's position at Awake. A later move of the dial
            // does not update it.
            _plane = new Plane(Vector3.back, transform.position);

            _active = true;
        }

        protected override void Update()
        {
            base.Update();

            //no more touches allowed -> unregister the touch of this puzzle!
            if (_touchInfo != null && !TouchInputManager.Instance.IsTouching)
            {
                Debug.Log("Something went wrong. Unregistering touch.", this);
                _touchInfo = null;
            }

            if (!IsTouching)
            {
                if (Mathf.Abs(_velocity) > VELOCITY_THRESHOLD)
                {
                    SetValue(_value + _velocity);
                }
                else
                {
                    //magnetise_
                    if (_value < SOLUTION_THRESHOLD)
                    {
                        SetValue(Mathf.Lerp(_value, 0, Time.deltaTime * MAGNETISE_SOLUTION_SENSITIVIY));
                    }
                    else
                    {
                        if (_value > _domain - SOLUTION_THRESHOLD)
                        {
                            SetValue(Mathf.Lerp(_value, _domain, Time.deltaTime * MAGNETISE_SOLUTION_SENSITIVIY));
                        }
                        else
                        {
                            SetValue(_value + _velocity);
                        }
                    }
                }
            }

            // Decay also runs while dragging, but OnDrag sets the velocity again on each event.
            _velocity = Mathf.Lerp(_velocity, 0, Time.deltaTime * INERTIA);

            // Only the fractional part drives the two images, which sit 1024 apart so the strip
            // tiles. For example, v = 0.25 puts the left image at -768 and the right at 256.
            var v = Mathf.Repeat(_value, 1);
            _imageLeft.SetLocalPosition((v * PIXELS_PER_UNIT) - PIXELS_PER_UNIT);
            _imageRight.SetLocalPosition(v * PIXELS_PER_UNIT);

            // A click and haptic pulse fire every 0.05 of value change. A wrap from near domain to
            // near 0 also counts.
            if (InputEnabled && Mathf.Abs(_value - _lastClickPosition) > SOLUTION_THRESHOLD / 2)
            {
                _lastClickPosition = _value;

                HapticFeedback.Trigger(HapticFeedbackPattern.SelectionChange);

                _sfxClick.Play();
            }
        }

        #endregion

        #region callbacks

        /// <summary>
        /// called from the puzzle
        /// </summary>
        /// <param name="id">the id of this dial</param>
        /// <param name="domain">the dials domain</param>
        internal void Setup(int id, float domain)
        {
            // The start value is drawn from the middle 20% of the domain. Domain 1 gives 0.4..0.6,
            // clear of the solution band.
            float bounder = domain * 0.4f;
            _id = id;
            _domain = domain;
            _initialValue = UnityEngine.Random.Range(bounder, domain - bounder);
            SetValue(_initialValue);
            // Syncing the click position stops Setup itself from causing a click.
            _lastClickPosition = _initialValue;
        }


        /// <summary>
        /// handles input on this dial
        /// </summary>
        /// <param name="touch"></param>
        private void OnDragBegin(TouchInfo touch)
        {
            // The first touch owns the dial, and further touches are ignored until it ends.
            if (_touchInfo != null)
                return;

            _touchInfo = touch;
            _touchDownValue = this._value;
            _velocity = 0;
        }

        /// <summary>
        /// handles input on this dial
        /// </summary>
        /// <param name="touch"></param>
        protected void OnDrag(TouchInfo touch)
        {
            // With input off, drags are ignored, though OnDragBegin can still take the touch.
            if (!_active)
                return;

            if (_touchInfo == null || _touchInfo.fingerId != touch.fingerId)
                return;

            var a = GetWorldPoint(touch.position);
            var b = GetWorldPoint(touch.startPosition);
            var p = a - b;
            // The offset is measured from the drag start, not accumulated. The world x distance is
            // doubled and divided by local scale, so 0.5 units at scale 1 adds 1.0.
            var deltaV = (p.x * 2) / transform.localScale.x;
            SetValue(_touchDownValue + deltaV);

            // The spin speed comes from this event's delta in world units. At 60 fps the lerp
            // factor (about 1.67) clamps to 1, so velocity takes the new value directly.
            p = GetWorldPoint(touch.position + touch.deltaPosition) - GetWorldPoint(touch.position);
            var spinDistance = p.x;
            _velocity = Mathf.Lerp(_velocity, spinDistance, Time.deltaTime * SPIN_SENSITIVITY);
        }

        /// <summary>
        /// handles input on this dial
        /// </summary>
        /// <param name="touch"></param>
        private void OnDragEnd(TouchInfo touch)
        {
            if (_touchInfo == null || _touchInfo.fingerId != touch.fingerId)
                return;

            _touchInfo = null;

            // A tiny release speed is zeroed so the dial rests instead of creeping.
            if (Mathf.Abs(_velocity) < VELOCITY_THRESHOLD)
            {
                _velocity = 0;
            }
        }
        #endregion

        #region helper

        /// <summary>
        /// sets value normed to one full roatation
        /// 
        /// triggers an event
        /// </summary>
        /// <param name="value"></param>
        private void SetValue(float value)
        {
            _value = value;

            // Repeat wraps into [0, domain). With domain 3, a value of -0.5 becomes 2.5.
            _value = Mathf.Repeat(_value, _domain);

            if (OnInput != null)
            {
                // A row counts as solved only when it is inside the band, nearly still and not
                // held.
                var s = (_value < SOLUTION_THRESHOLD || _value > (_domain - SOLUTION_THRESHOLD));
                var v = Mathf.Abs(_velocity) < VELOCITY_THRESHOLD;
                OnInput(_value, _id, s && v && !IsTouching);
            }
        }

        /// <summary>
        /// gets the 3D position hit by the ray in front of the dial
        /// </summary>
        /// <param name="screenPoint"></param>
        /// <returns></returns>
        private Vector2 GetWorldPoint(Vector2 screenPoint)
        {
            float distance = 0;
            Ray ray = Camera.main.ScreenPointToRay(screenPoint);
            // Raycast returns false when the ray is parallel to the plane or points away from it.
            // The fallback then projects at the level camera's distance from the plane. The z part
            // is dropped on return.
            if (_plane.Raycast(ray, out distance))
            {
                return ray.GetPoint(distance);
            }

            distance = _plane.GetDistanceToPoint(LevelCamera.Instance.Camera.transform.position);
            var screenWorldPoint = LevelCamera.Instance.Camera.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, distance));
            return screenWorldPoint;
        }
        #endregion
    }
}
