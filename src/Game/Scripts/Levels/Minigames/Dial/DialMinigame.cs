/*
 * Turns horizontal drags into a wrapping value in [0, _domain) that scrolls two images side by
 * side, with release momentum and optional snapping toward either end. A Touchable supplies drag
 * begin, drag and drag end events. OnDragBegin captures one finger and the value at touch down.
 * OnDrag sets the value from the total drag distance projected onto a plane and tracks velocity,
 * while Update coasts or snaps when no finger is held. Every change goes through SetValue, which
 * wraps the value and reports it through OnInput. Setup supplies the id, domain and random start.
 */
using UnityEngine;

namespace Levels.Minigames.Dial
{
    public class DialMinigame : AbstractMonoBehaviour
    {
        /// <summary>
        /// Distance from either end of the domain that counts as solved and inside which snapping
        /// pulls the value. With domain 1 that means values below 0.1 or above 0.9.
        /// </summary>
        public const float SOLUTION_THRESHOLD = 0.1f;
        private const float VELOCITY_THRESHOLD = 0.1f;
        /// <summary>
        /// One unit of value moves each image by this many local units, so the images scroll one
        /// full width per unit.
        /// </summary>
        private const float PIXELS_PER_UNIT = 1024f;
        private const float SPIN_SENSITIVITY = 100;
        private const float SPIN_THRESHOLD = 0.01f;
        private const float INERTIA = 3;
        private const float MAGNETISE_SOLUTION_SENSITIVIY = 3f;

        /// <summary>
        /// Receives the wrapped value, the id given to Setup, and whether the dial is solved: near
        /// an end, slow and untouched.
        /// </summary>
        public delegate void InputEvent(float value, int id, bool isSolved);
        public InputEvent OnInput;

        [SerializeField] private bool _useSolutionThreshold = false;
        [SerializeField] private Touchable _touchable = null;
        [SerializeField] private RectTransform _imageLeft = null;
        [SerializeField] private RectTransform _imageRight = null;

        [Header("Audio")]
        [SerializeField] private FMODUnity.StudioEventEmitter _sfxClick = null;

        private float _value;
        private TouchInfo _touchInfo;
        private float _velocity;
        private float _touchDownValue;
        /// <summary>
        /// A plane facing the camera axis through the object's position, used to project screen
        /// touches into world space.
        /// </summary>
        private Plane _plane;
        private bool _active;
        private int _id;
        private float _domain = 1;
        private float _initialValue;
        private float _lastClickPosition;
        private bool _debug_isTouching;

        #region Properties

        public bool InputEnabled
        {
            get => _active;
            set => _active = value;
        }

        private bool IsTouching => _touchInfo != null;
        #endregion

        protected override void Awake()
        {
            base.Awake();
            _touchable.OnDragBeginEvent += OnDragBegin;
            _touchable.OnDragEvent += OnDrag;
            _touchable.OnDragEndEvent += OnDragEnd;

            // Create a 2D plane representing the minigame, to raytrace against.
            _plane = new Plane(Vector3.back, this.transform.position);

            _active = true;
        }

        protected override void Update()
        {
            base.Update();

            // If a finger is still recorded but the touch manager reports no touch, the end event
            // was missed. Dropping the touch lets the dial coast and snap again.
            if (_touchInfo != null && TouchInputManager.Instance.IsTouching == false)
            {
                Debug.Log("Something went wrong. Unregistering touch.", this);
                _touchInfo = null;
            }

            if (IsTouching == false)
            {
                if (Mathf.Abs(_velocity) > VELOCITY_THRESHOLD)
                {
                    // Above the threshold, the velocity is added to the value once per frame as a
                    // raw step.
                    SetValue(_value + _velocity);
                }
                else if (_useSolutionThreshold)
                {
                    if (_value < SOLUTION_THRESHOLD)
                    {
                        // Near 0 the value eases toward 0, and near the top it eases toward
                        // _domain. Reaching _domain would wrap to 0 in SetValue.
                        SetValue(Mathf.Lerp(_value, 0, Time.deltaTime * INERTIA));
                    }
                    else if (_value > _domain - SOLUTION_THRESHOLD)
                    {
                        SetValue(Mathf.Lerp(_value, _domain, Time.deltaTime * INERTIA));
                    }
                    else
                    {
                        SetValue(_value + _velocity);
                    }
                }
                else
                {
                    SetValue(_value + _velocity);
                }
            }

            // Velocity decays toward zero at a rate set by INERTIA, whether or not a finger is
            // down.
            _velocity = Mathf.Lerp(_velocity, 0, Time.deltaTime * INERTIA);

            // The two images sit one PIXELS_PER_UNIT apart so they tile. For example, a value of
            // 1.25 gives 0.25, placing the left image at -768 and the right at 256.
            float normalizedProgress = Mathf.Repeat(_value, 1f);
            _imageLeft.SetLocalPosition((normalizedProgress * PIXELS_PER_UNIT) - PIXELS_PER_UNIT);
            _imageRight.SetLocalPosition(normalizedProgress * PIXELS_PER_UNIT);

            // Sounds.
            if (InputEnabled && _sfxClick != null && Mathf.Abs(_value - _lastClickPosition) > 0.05f)
            {
                // A click plays each time the raw value has moved more than 0.05 since the last
                // click. A wrap from near _domain to near 0 also counts as a large move.
                _lastClickPosition = _value;
                _sfxClick.Play();
            }
        }

        public void Setup(int id, float domain)
        {
            // The start is drawn from the middle 20% of the domain, away from both solved zones.
            // With domain 1 it lies between 0.4 and 0.6.
            float offset = domain * 0.4f;
            _id = id;
            _domain = domain;
            _initialValue = UnityEngine.Random.Range(offset, domain - offset);
            SetValue(_initialValue);
            _lastClickPosition = _initialValue;
        }

        private void OnDragBegin(TouchInfo touch)
        {
            // Only one touch is tracked; any second finger is ignored until the first one ends.
            if (_touchInfo != null)
            {
                // Only track one touch at a time.
                return;
            }
            _touchInfo = touch;
            // Drags are measured from the value at touch down, so OnDrag sets an absolute value
            // rather than adding per frame.
            _touchDownValue = _value;
            _velocity = 0;
        }

        protected void OnDrag(TouchInfo touch)
        {
            if (_active == false)
            {
                return;
            }
            if (_touchInfo == null || _touchInfo.fingerId != touch.fingerId)
            {
                return;
            }

            // Get the revolution based on the initial click and the drag.
            Vector3 worldPoint = GetWorldPoint(touch.position) - GetWorldPoint(touch.startPosition);
            // The world-space x distance is doubled and divided by the object's x scale. For
            // example, a 0.25 drag at scale 0.5 adds 1.0, one full image width.
            float delta = (worldPoint.x * 2) / this.transform.localScale.x;
            SetValue(_touchDownValue + delta);

            // Get the velocity of the drag.
            Vector3 worldPoint0 = GetWorldPoint(touch.position + touch.deltaPosition);
            Vector3 worldPoint1 = GetWorldPoint(touch.position);
            float velocityDelta = (worldPoint0 - worldPoint1).x;
            _velocity = Mathf.Lerp(_velocity, velocityDelta, Time.deltaTime * SPIN_SENSITIVITY);
        }

        private void OnDragEnd(TouchInfo touch)
        {
            if (_touchInfo == null || _touchInfo.fingerId != touch.fingerId)
            {
                return;
            }
            _touchInfo = null;

            // Slow releases stop dead, so the dial does not creep after a gentle drag.
            if (Mathf.Abs(_velocity) < SPIN_THRESHOLD)
            {
                _velocity = 0;
            }
        }

        private void SetValue(float value)
        {
            _value = value;
            // Mathf.Repeat wraps into [0, _domain); for example, with domain 1 a value of -0.2
            // becomes 0.8.
            _value = Mathf.Repeat(_value, _domain);

            // Called every frame.
            if (OnInput != null)
            {
                // Solved needs all three: within the threshold of either end, speed below the
                // threshold, and no finger down.
                bool inRange = _value < SOLUTION_THRESHOLD || _value > _domain - SOLUTION_THRESHOLD;
                bool isStopped = Mathf.Abs(_velocity) < VELOCITY_THRESHOLD;
                OnInput?.Invoke(_value, _id, inRange && isStopped && !IsTouching);
            }
        }

        private Vector2 GetWorldPoint(Vector2 screenPoint)
        {
            // Uses a 2D plane to generate a point from a screen point, relative to a time.
            // This is required because LevelCamera isn't (currently) orthographic.
            float distance = 0f;
            // Casts from Camera.main onto the minigame plane. If the ray misses, the point is
            // instead taken from LevelCamera at the plane's distance from that camera.
            Ray ray = Camera.main.ScreenPointToRay(screenPoint);
            if (_plane.Raycast(ray, out distance))
            {
                return ray.GetPoint(distance);
            }
            else
            {
                // Shouldn't ever break out here.
                distance = _plane.GetDistanceToPoint(LevelCamera.Instance.Camera.transform.position);
                Vector2 pos = LevelCamera.Instance.Camera.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, distance));
                return pos;
            }
        }
    }
}
