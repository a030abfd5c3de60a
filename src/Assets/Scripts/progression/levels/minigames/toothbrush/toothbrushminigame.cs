/*
 * Drives a toothbrush graphic that follows touches on the touch pad and reports each
 * back-and-forth stroke. OnInteraction turns the normalized touch into a local target point,
 * detects reversals of drag direction to play the brush sound and raise OnDirectionChange, and
 * reparents the brush by screen half. Update eases the brush between its rest pose and the target
 * according to how long touching has lasted. OnPointerUp sends the brush back to its masked parent
 * and clears the stroke direction.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Levels.Minigames.Toothbrush
{
	public class ToothbrushMinigame : AbstractTouchPadMinigame
	{
		// Constants
		private const float SCALE_TOUCHING = 1f;

		// Serialized Values
		[SerializeField] private RectTransform _toothbrush = null;
        [SerializeField] private RectTransform _toothbrushTip = null;

        [SerializeField] private FMODUnity.StudioEventEmitter _sfxBrush = null;

		// Data
		private float _touchInfluence = 0f;
		private Vector2 _convertedTouchPosition = Vector2.zero;
		private RectTransform _maskTransform = null;
		private Vector2 _startPosition = Vector2.zero;
		private Vector2 _startScale = Vector2.zero;
		private Vector2 _direction = Vector2.zero;

        /// Properties
        public Vector2 TouchPosition { get; private set; }

        /// Delegates/Events
        public event System.Action OnDirectionChange;

        /// Lifecycle
        protected override void Awake()
		{
			base.Awake();
			// The brush's original parent serves as the mask container, and its rest position and
			// scale are kept for easing back when released.
			_maskTransform = _toothbrush.parent as RectTransform;
			_startPosition = _toothbrush.anchoredPosition;
			_startScale = _toothbrush.localScale;
		}
		protected override void Update()
		{
			base.Update();

			float speed = 20f;
			// Exponential smoothing toward 1 while touching and 0 otherwise: at 60 fps the step
			// factor is about 20/60, so a third of the remaining gap closes each frame.
			_touchInfluence = Mathf.Lerp(_touchInfluence, IsTouching ? 1f : 0f, LocalDeltaTime * speed);

            _toothbrush.localScale = Vector3.Lerp(_startScale, _startScale * SCALE_TOUCHING, _touchInfluence);
			_toothbrush.anchoredPosition = Vector3.Lerp(_startPosition, _convertedTouchPosition, _touchInfluence);
		}

        protected override void OnInteraction(Vector2 normalizedPosition, Vector2 delta)
		{
			base.OnInteraction(normalizedPosition, delta);

			// A reversal needs a drag longer than 0.02 whose direction is more than 90 degrees
			// from the stored one, since a negative dot product means opposing directions.
			if(delta.magnitude > 0.02f && Vector2.Dot(_direction.normalized, delta.normalized) < 0f)
			{
				if(_sfxBrush != null)
					_sfxBrush.Play();
				if(OnDirectionChange != null)
					OnDirectionChange();
				_direction = delta;
			}
			// With no stored direction, after a release or on the first move, the current delta
			// becomes the reference so the first motion does not count as a reversal.
			if(Mathf.Abs(_direction.sqrMagnitude) < 0.001f)
				_direction = delta;

            Rect rect = _rectTransform.rect;
			// The vertical target is pulled halfway toward local y 0.5, halving vertical travel:
			// with yMin -100, yMax 100 and y 1, it maps to 100, then to 50.25.
			_convertedTouchPosition = new Vector2(Mathf.Lerp(rect.xMin, rect.xMax, normalizedPosition.x), Mathf.Lerp(Mathf.Lerp(rect.yMin, rect.yMax, normalizedPosition.y), 0.5f, 0.5f));
			// On the right half the brush is parented to this object, on the left half to the
			// mask; keeping world position stops it jumping on reparent.
			_toothbrush.SetParent(normalizedPosition.x >= 0.5f ? transform : _maskTransform, true);

            TouchPosition = normalizedPosition;
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);

			// Releasing puts the brush back under the mask and resets the stroke state, so the
			// next touch starts a fresh stroke.
			_toothbrush.SetParent(_maskTransform, true);
			TouchPosition = new Vector2(0.5f, 0.5f);
			_direction = Vector2.zero;
		}
	}
}
