using Game;
using Systems.DialogueBox;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Puzzles.Box
{
    [RequireComponent(typeof(BoxCollider))]
    public class BoxPuzzleFlap : AbstractMonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
    {
        #region delegates

        public event Action OnGrabEvent;
        public event Action OnStopMovingEvent;

        #endregion

        #region consts

        private const float STATE_ROTATION_THRESSHOLD = 90.0f;
        private const float MAX_ROTATION = 180.0f;
        private const float VELOCITY_FALLOFF_SPEED = 5.0f;
        private const float ROTATION_STRENGTH = 200.0f;
        private const float GRAVITY_MAX = 7.0f;
        private const float GRAVITY_LERP_SPEED = 1.0f;
        private const float GRAVITY_INTERACTION_DELAY = 0.0f;
        private const float EPSILON = 0.01f;

        #endregion

        #region fields

        /// <summary>
        /// the collider receiving the input
        /// </summary>
        private BoxCollider _collider;
        
        /// <summary>
        /// the side of the box this piece is on
        /// </summary>
        private int _side;

        /// <summary>
        /// the actual y-rotation
        /// </summary>
        private float _rotation;

        /// <summary>
        /// the y-rotation at start (used for the close-to-start-error)
        /// </summary>
        private float _startRotation;

        /// <summary>
        /// the velocity controlied by the user input
        /// </summary>
        private float _velocity;

        /// <summary>
        /// the velocity last frame
        /// </summary>
        private float _previousVelocity;

        /// <summary>
        /// the velocity imposed by gravity
        /// </summary>
        private float _gravity;

        /// <summary>
        /// the time of the last interaction
        /// </summary>
        private float _lastInteractionTime;

        /// <summary>
        /// is the player interacting with this flap?
        /// </summary>
        private bool _interacting;

        /// <summary>
        /// State target
        /// </summary>
        private float _targetRotation;

        #endregion

        #region properties

        /// <summary>
        /// returns the flag that states of this flap is moving at the moment
        /// either because of gravity or because its currectly interacted with by the user
        /// </summary>
        public bool IsMoving
        {
            // _targetRotation is set only in Setup, so while the flap rests at the end it started
            // from, this stays true.
            get { return _interacting || Mathf.Abs(_velocity) > EPSILON || Mathf.Abs(_rotation - _targetRotation) > EPSILON; }
        }

        /// <summary>
        /// returns the furthest distance from the ccurent y-rotation to the rotation at start
        /// </summary>
        public float GreatestDistanceFromStart { get; private set; }

        /// <summary>
        /// Gets the current state of this flap
        /// </summary>
        public BoxPuzzle.State CurrentState
        {
            // Only the size of the angle counts, so either sign past 90 degrees reads as opened.
            get { return Mathf.Abs(_rotation) > STATE_ROTATION_THRESSHOLD ? BoxPuzzle.State.Opened : BoxPuzzle.State.Closed; }
        }

        #endregion

        #region lifecycle methods

        protected override void Awake()
        {
            base.Awake();
            _collider = this.GetComponent<BoxCollider>();
        }

        /// <summary>
        /// called from the puzzle
        /// </summary>
        /// <param name="side">the side of the box to map this flap</param>
        /// <param name="startState">the closeness this flap starts with</param>
        public void Setup(int side, BoxPuzzle.State startState)
        {
            _side = side;

            switch (startState)
            {
                case BoxPuzzle.State.Opened:
                // Unknown states fall through to Opened. For side 1 the flap starts at -180 and
                // for side -1 at 180.
                default:
                    this._rotation = MAX_ROTATION * -side;
                    this._targetRotation = 0;
                    break;
                case BoxPuzzle.State.Closed:
                    this._rotation = 0.0f;
                    this._targetRotation = MAX_ROTATION * -side;
                    break;
            }

            _startRotation = this._rotation;
        }

        protected override void Update()
        {
            // The far end has the opposite sign to the side: side 1 gives -180 and side -1 gives
            // 180. A side of 0 collapses the range to 0.
            var max = MAX_ROTATION * -_side;
            _rotation += _velocity;
            _rotation += _gravity;

            if (!_interacting && (Time.time - _lastInteractionTime > GRAVITY_INTERACTION_DELAY))
            {
                // Past 90 degrees from closed, gravity pushes toward the far end (direction
                // -side). Otherwise it pushes back toward 0.
                int dir = Mathf.Abs(this._rotation) > STATE_ROTATION_THRESSHOLD ? -this._side : this._side;
                // Gravity eases toward ±GRAVITY_MAX degrees per frame. It is added to the rotation
                // on the next frame, not scaled by time.
                _gravity = Mathf.LerpUnclamped(_gravity, GRAVITY_MAX * dir, LocalDeltaTime * GRAVITY_LERP_SPEED);
            }

            if (Mathf.Abs(_rotation) > MAX_ROTATION)
            {
                _velocity = 0.0f;
                _gravity = 0.0f;
            }

            // A rotation with the same sign as the side is beyond the closed end. Motion stops
            // there and the clamp below pulls it back to 0.
            if (_rotation * _side > 0.0f)
            {
                _velocity = 0.0f;
                _gravity = 0.0f;
            }

            // Velocity becomes exactly zero at a limit check above, or when the falloff factor
            // reaches 1, so this fires once as motion ends.
            if (this._previousVelocity != 0.0f && this._velocity == 0 && OnStopMovingEvent != null)
            {
                OnStopMovingEvent();
            }

            _previousVelocity = _velocity;
            // At 60 fps the drag velocity loses about 8% per frame (5 / 60).
            _velocity = Mathf.Lerp(_velocity, 0.0f, VELOCITY_FALLOFF_SPEED * LocalDeltaTime);
 
            // Min/Max are needed because max is negative for positive sides.
            _rotation = Mathf.Clamp(_rotation, Mathf.Min(0, max), Mathf.Max(0, max));
            transform.localEulerAngles = new Vector3(0, _rotation, 0.0f);

            // This is the fraction of the full swing. For example, 90 degrees away from the start
            // gives 0.5.
            float distance = Mathf.Abs((_rotation - _startRotation) / MAX_ROTATION);
            if (distance > GreatestDistanceFromStart)
            {
                GreatestDistanceFromStart = distance;
            }
            // An open dialogue box releases the grab as if the pointer had been lifted, so gravity
            // takes over.
            if (DialogueBoxUI.IsActive && this._interacting)
            {
                this.OnPointerUp(null);
            }
        }

        /// <summary>
        /// disables input
        /// </summary>
        public void DisableInput()
        {
            _collider.enabled = false;
            // Any current grab is released so the flap doesn't stay held while input is off.
            OnPointerUp(null);
        }

        /// <summary>
        /// enables input
        /// </summary>
        public void EnableInput()
        {
            _collider.enabled = true;
        }

        #endregion

        #region callbacks / input

        /// <summary>
        /// handles input
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerDown(PointerEventData eventData)
        {
            // Clearing gravity makes the flap hold still under the finger until drag velocity
            // takes over.
            _gravity = 0.0f;
            _interacting = true;

            if (this.OnGrabEvent != null)
                this.OnGrabEvent();
        }

        /// <summary>
        /// handles input
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerUp(PointerEventData eventData)
        {
            _interacting = false;
            _lastInteractionTime = Time.time;
        }

        /// <summary>
        /// handles input
        /// </summary>
        /// <param name="eventData"></param>
        public void OnDrag(PointerEventData eventData)
        {
            if (!_interacting)
            {
                return;
            }

            var delta = GetNormalizedDelta(eventData.delta);
            // A drag across the full screen width gives 200 degrees per frame. Dragging right
            // turns the flap negative.
            _velocity = delta.x * -1.0f * ROTATION_STRENGTH;
        }

        #endregion

        #region helper

        /// <summary>
        /// returns the normalized drag delta
        /// </summary>
        /// <param name="delta"></param>
        /// <returns></returns>
        private Vector2 GetNormalizedDelta(Vector2 delta)
        {
            // Dividing by the screen size keeps drag speed the same at any resolution.
            return new Vector2(delta.x / Screen.width, delta.y / Screen.height);
        }

        #endregion
    }
}
