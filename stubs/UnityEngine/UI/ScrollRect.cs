// Stand-in for Unity UI's ScrollRect (Unity engine): dragging moves the content inside the viewport,
// held to its bounds (elastic or clamped), gliding on with inertia after release; the normalized
// position reads and sets the content's place within what can be scrolled.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's ScrollRect, this stub has no scroll-wheel handling, because it does not
    /// implement IScrollHandler. It also has no onValueChanged event and no scrollbars, so nothing
    /// is notified when the content moves.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }

        [SetInScene] public RectTransform content;
        [SetInScene] public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        public MovementType movementType = MovementType.Elastic;
        public float elasticity = 0.1f;
        public bool inertia = true;
        public float decelerationRate = 0.135f;

        [NonSerialized] private Vector2 _velocity;
        /// <summary>
        /// Nothing here resets _dragging or _velocity when the component is disabled, unlike
        /// Unity's OnDisable, which clears both; only OnEndDrag clears _dragging.
        /// </summary>
        [NonSerialized] private bool _dragging;
        [NonSerialized] private Vector2 _pointerStartLocalCursor;
        [NonSerialized] private Vector2 _contentStartPosition;
        [NonSerialized] private Vector2 _prevPosition;
        [NonSerialized] private Bounds _viewBounds;
        [NonSerialized] private Bounds _contentBounds;

        public Vector2 velocity
        {
            get { return _velocity; }
            set { _velocity = value; }
        }

        private RectTransform viewRect
        {
            get { return viewport != null ? viewport : (RectTransform)transform; }
        }

        /// <summary>
        /// Only the vertical normalized position is exposed, whereas Unity also offers
        /// horizontalNormalizedPosition and normalizedPosition.
        /// </summary>
        public float verticalNormalizedPosition
        {
            get
            {
                UpdateBounds();
                if (_contentBounds.size.y <= _viewBounds.size.y) return _viewBounds.min.y > _contentBounds.min.y ? 1f : 0f;
                return (_viewBounds.min.y - _contentBounds.min.y) / (_contentBounds.size.y - _viewBounds.size.y);
            }
            set { SetNormalizedPosition(value, 1); }
        }

        private void SetNormalizedPosition(float value, int axis)
        {
            if (content == null) return;
            UpdateBounds();
            float hiddenLength = _contentBounds.size[axis] - _viewBounds.size[axis];
            float contentMin = _viewBounds.min[axis] - value * hiddenLength;
            var position = content.anchoredPosition;
            float newPosition = position[axis] + contentMin - _contentBounds.min[axis];
            if (Mathf.Abs(position[axis] - newPosition) <= 0.01f) return;
            position[axis] = newPosition;
            content.anchoredPosition = position;
            _velocity[axis] = 0f;
            UpdateBounds();
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) _velocity = Vector2.zero;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || content == null) return;
            UpdateBounds();
            RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out _pointerStartLocalCursor);
            _contentStartPosition = content.anchoredPosition;
            _dragging = true;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) _dragging = false;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            // There is no pointer-button check here, unlike Unity's OnDrag, which also returns for
            // any button but the left one.
            if (!_dragging || !IsActive() || content == null) return;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out var localCursor)) return;
            UpdateBounds();
            var position = _contentStartPosition + (localCursor - _pointerStartLocalCursor);
            var offset = CalculateOffset(position - content.anchoredPosition);
            position += offset;
            if (movementType == MovementType.Elastic)
            {
                if (offset.x != 0f) position.x -= RubberDelta(offset.x, _viewBounds.size.x);
                if (offset.y != 0f) position.y -= RubberDelta(offset.y, _viewBounds.size.y);
            }
            SetContentAnchoredPosition(position);
        }

        protected virtual void LateUpdate()
        {
            if (content == null) return;
            UpdateBounds();
            float deltaTime = Time.unscaledDeltaTime;
            var offset = CalculateOffset(Vector2.zero);
            if (deltaTime > 0f && !_dragging && (offset != Vector2.zero || _velocity != Vector2.zero))
            {
                var position = content.anchoredPosition;
                for (int axis = 0; axis < 2; axis++)
                {
                    if (movementType == MovementType.Elastic && offset[axis] != 0f)
                    {
                        // Spring back into the view.
                        float speed = _velocity[axis];
                        position[axis] = SmoothDamp(position[axis], position[axis] + offset[axis], ref speed, elasticity, deltaTime);
                        _velocity[axis] = Mathf.Abs(speed) < 1f ? 0f : speed;
                    }
                    else if (inertia)
                    {
                        _velocity[axis] *= Mathf.Pow(decelerationRate, deltaTime);
                        if (Mathf.Abs(_velocity[axis]) < 1f) _velocity[axis] = 0f;
                        position[axis] += _velocity[axis] * deltaTime;
                    }
                    else
                    {
                        _velocity[axis] = 0f;
                    }
                }
                if (movementType == MovementType.Clamped) position += CalculateOffset(position - content.anchoredPosition);
                SetContentAnchoredPosition(position);
            }
            if (_dragging && inertia && deltaTime > 0f)
            {
                var newVelocity = (content.anchoredPosition - _prevPosition) / deltaTime;
                _velocity = Vector2.Lerp(_velocity, newVelocity, deltaTime * 10f);
            }
            _prevPosition = content.anchoredPosition;
        }

        private void SetContentAnchoredPosition(Vector2 position)
        {
            if (!horizontal) position.x = content.anchoredPosition.x;
            if (!vertical) position.y = content.anchoredPosition.y;
            if (position == content.anchoredPosition) return;
            content.anchoredPosition = position;
            UpdateBounds();
        }

        // The view's rect and the content's (in the view's space, at least as large as the view).
        private void UpdateBounds()
        {
            var view = viewRect.rect;
            _viewBounds = new Bounds(view.center, view.size);
            if (content == null)
            {
                _contentBounds = new Bounds();
                return;
            }
            var corners = new Vector3[4];
            content.GetWorldCorners(corners);
            var bounds = new Bounds(viewRect.InverseTransformPoint(corners[0]), Vector3.zero);
            for (int i = 1; i < 4; i++) bounds.Encapsulate(viewRect.InverseTransformPoint(corners[i]));
            var size = bounds.size;
            var center = bounds.center;
            var excess = _viewBounds.size - size;
            if (excess.x > 0f)
            {
                center.x -= excess.x * (content.pivot.x - 0.5f);
                size.x = _viewBounds.size.x;
            }
            if (excess.y > 0f)
            {
                center.y -= excess.y * (content.pivot.y - 0.5f);
                size.y = _viewBounds.size.y;
            }
            _contentBounds = new Bounds(center, size);
        }

        // How far the content, moved by delta, must move back to stay over the view.
        private Vector2 CalculateOffset(Vector2 delta)
        {
            var offset = Vector2.zero;
            if (movementType == MovementType.Unrestricted) return offset;
            Vector2 min = _contentBounds.min, max = _contentBounds.max;
            if (horizontal)
            {
                min.x += delta.x;
                max.x += delta.x;
                if (min.x > _viewBounds.min.x) offset.x = _viewBounds.min.x - min.x;
                else if (max.x < _viewBounds.max.x) offset.x = _viewBounds.max.x - max.x;
            }
            if (vertical)
            {
                min.y += delta.y;
                max.y += delta.y;
                if (max.y < _viewBounds.max.y) offset.y = _viewBounds.max.y - max.y;
                else if (min.y > _viewBounds.min.y) offset.y = _viewBounds.min.y - min.y;
            }
            return offset;
        }

        private static float RubberDelta(float overStretching, float viewSize)
        {
            return (1f - 1f / (Mathf.Abs(overStretching) * 0.55f / viewSize + 1f)) * viewSize * Mathf.Sign(overStretching);
        }

        // A critically damped spring toward the target, as Mathf.SmoothDamp.
        private static float SmoothDamp(float current, float target, ref float velocity, float smoothTime, float deltaTime)
        {
            smoothTime = Mathf.Max(0.0001f, smoothTime);
            float omega = 2f / smoothTime;
            float x = omega * deltaTime;
            float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
            float change = current - target;
            float temp = (velocity + omega * change) * deltaTime;
            velocity = (velocity - omega * temp) * exp;
            float output = target + (change + temp) * exp;
            if (target - current > 0f == output > target)
            {
                output = target;
                velocity = 0f;
            }
            return output;
        }
    }
}
