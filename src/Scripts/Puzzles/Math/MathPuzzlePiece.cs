/*
 * Implements one draggable number tile. Pointer-down records the touch and a grab offset and fires
 * OnTouchBeginEvent. Dragging moves the tile under that same pointer, and pointer-up clears the
 * touch and fires OnTouchEndEvent. All movement tweens share the single _returnCoroutine slot, so
 * starting a new move, or a new press, stops the previous one. Setup stores the value and, through
 * FrameDelayedCallback, the home position that the return tweens head to.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Systems.DialogueBox;

namespace Puzzles.Math
{
    public class MathPuzzlePiece : AbstractMonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
    {
        public delegate void PieceAction(MathPuzzlePiece piece);

        public int Value { get; private set; }
        public RectTransform RectTransform { get; private set; }
        /// <summary>
        /// Toggling raycastTarget on every listed Graphic turns touch handling off or on; there is
        /// no getter.
        /// </summary>
        public bool InputEnabled { set
            {
                foreach (var target in _targets)
                {
                    target.raycastTarget = value;
                }
            } }

        [SerializeField]
        private Text _text = null;
        [SerializeField]
        private Graphic[] _targets = null;

        private bool _isPlaced = false;
        private Vector2 _touchOffset = Vector2.zero;
        private Vector3 _initialPosition = Vector3.zero;
        private IEnumerator _returnCoroutine = null;
        /// <summary>
        /// Holds the event data of the active press. A non-null value means a drag is in progress,
        /// and events from other pointers are ignored.
        /// </summary>
        private PointerEventData _touchInfo  = null;

        public PieceAction OnTouchBeginEvent = null;
        public PieceAction OnTouchEndEvent   = null;

        protected override void Awake()
        {
            base.Awake();

            RectTransform = GetComponent<RectTransform>();
        }

        protected override void Update()
        {
            base.Update();

            // While a dialogue box is showing, a held piece is released as if the finger had
            // lifted, so the drop logic still runs.
            if (_touchInfo != null && DialogueBoxUI.IsActive)
            {
                OnPointerUp(_touchInfo);
            }
        }

        internal void Setup(int value)
        {
            this.Value = value;
            _text.text = value.ToString();

            // The home position is read in the delayed callback instead of now.
            // ReturnToInitialPosition and coroutine_Shake then target where the piece sits at that
            // later point.
            FrameDelayedCallback(delegate
            {
                _initialPosition = transform.position;
            });
        }

        internal void SetTargetPosition(Vector3 position)
        {
            if (_returnCoroutine != null)
            {
                StopCoroutine(_returnCoroutine);
            }

            _returnCoroutine = Easing.tweenPosition_cr(transform, false,
                transform.position, position, 0.5f, Easing.Type.QuadOut);
            StartCoroutine(_returnCoroutine);
        }

        internal void ReturnToInitialPosition()
        {
            if (_returnCoroutine != null)
            {
                StopCoroutine(_returnCoroutine);
            }

            _returnCoroutine = Easing.tweenPosition_cr(transform, false,
                transform.position, _initialPosition, 0.5f, Easing.Type.QuadOut);
            StartCoroutine(_returnCoroutine);
        }

        internal void ShakeAndReturn(Vector3 position)
        {
            if (_returnCoroutine != null)
            {
                StopCoroutine(_returnCoroutine);
            }

            _returnCoroutine = coroutine_Shake(position);
            StartCoroutine(_returnCoroutine);

            HapticFeedback.Trigger(HapticFeedbackPattern.NotificationFailure);
        }

        /// <summary>
        /// Show and Hide fade only the text's alpha, linearly over the given time.
        /// </summary>
        internal void Show(float time)
        {
            Easing.TweenValue(0.0f, 1.0f, time, Easing.Type.Linear, SetTextAlpha);
        }

        internal void Hide(float time)
        {
            Easing.TweenValue(1.0f, 0.0f, time, Easing.Type.Linear, SetTextAlpha);
        }

        private void SetTextAlpha(float alpha)
        {
            _text.color  = _text.color.ToAlpha(alpha);
        }

        /// <summary>
        /// Only the first press is tracked. The offset keeps the grab point under the finger
        /// instead of snapping the tile's centre to it. Stopping the tween keeps it from fighting
        /// the drag.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            if (this._touchInfo != null)
                return;

            this._touchInfo = eventData;

            _touchOffset = (Vector2)transform.position - ScreenToWorldPosition(eventData.position);

            if (_returnCoroutine != null)
            {
                StopCoroutine(_returnCoroutine);
            }

            if (OnTouchBeginEvent != null)
            {
                OnTouchBeginEvent(this);
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (this._touchInfo == null)
                return;

            if (this._touchInfo.pointerId != eventData.pointerId)
                return;

            transform.position = ScreenToWorldPosition(eventData.position) + _touchOffset;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (this._touchInfo == null)
                return;

            if (this._touchInfo.pointerId != eventData.pointerId)
                return;

            this._touchInfo = null;

            if (OnTouchEndEvent != null)
            {
                OnTouchEndEvent(this);
            }
        }

        /// <summary>
        /// The depth is the absolute local z of the main camera, so the screen point is projected
        /// that far in front of it.
        /// </summary>
        private static Vector2 ScreenToWorldPosition(Vector2 screenPosition)
        {
            float cameraDepth = Mathf.Abs(Camera.main.transform.localPosition.z);
            return Camera.main.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, cameraDepth));
        }

        /// <summary>
        /// Jitters the piece by up to 0.02 units on each axis around the given position. The cap
        /// shrinks linearly to zero over 0.5 s of LocalDeltaTime; at t = 0.25 it is 0.01. The piece
        /// then tweens home in 0.3 s.
        /// </summary>
        private IEnumerator coroutine_Shake(Vector3 position)
        {
            float t = 0;
            while (t < 0.5f)
            {
                float value = t / 0.5f;
                transform.position = position + ((Vector3.right * UnityEngine.Random.Range(-0.02f, 0.02f)) +
                    (Vector3.up * UnityEngine.Random.Range(-0.02f, 0.02f))) * (1f - value);
                t += LocalDeltaTime;
                yield return null;
            }

            yield return Easing.tweenPosition_cr(transform, false,
                transform.position, _initialPosition, 0.3f, Easing.Type.QuadOut);
        }
    }
}
