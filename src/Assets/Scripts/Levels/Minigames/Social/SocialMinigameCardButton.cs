/*
 * Card button that sinks when pressed and springs back when released. A press is accepted only if
 * the button is set up, its card is not complete and the button is interactive. An accepted press
 * raises OnPointerDownEvent and moves the button down 20 units over 0.05 s. The release then
 * raises OnClickEvent and springs back elastically over 1 s. The colour eases toward the selected
 * tint every frame once the button has been selected.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Levels.Minigames.Social
{
	public class SocialMinigameCardButton : AbstractMonoBehaviour, IPointerDownHandler, IPointerUpHandler 
	{
		public enum Type
		{
			/// <summary>
			/// The type each button reports to its card.
			/// </summary>
			Like, Reblog
		}
		
		/// <summary>
		/// Negative, so a pressed button moves down in anchored units.
		/// </summary>
		private const float PRESSED_DISTANCE = -20f;
		private const float COLOR_LERP_SPEED = 6f;
		
		private static readonly Color COLOR_INACTIVE = new Color32((byte)(255f), (byte)(255f), (byte)(255f), (byte)(255f));
		private static readonly Color COLOR_SELECTED = new Color32((byte)(109f), (byte)(208f), (byte)(247f), (byte)(255f));
		
		private Image _image;
		private SocialMinigameCard _box;
		private Vector3 _startScale;
		private Vector3 _startPosition;
		private bool _pressed;
		private bool _selected;
		private RectTransform _rectTransform;

		public event Action OnClickEvent;
		public event Action OnPointerDownEvent; 
		
		public bool IsInteractive { get; set; }
		
		protected override void Awake()
		{
			base.Awake();
			_image = GetComponent<Image>();
			_rectTransform = GetComponent<RectTransform>();
			_startScale = transform.localScale;
			_startPosition = _rectTransform.anchoredPosition;
		}

		protected override void Update()
		{
			base.Update();
			// Exponential approach: at 60 fps about a tenth of the gap closes each frame. Nothing
			// in this class clears _selected, so the tint stays.
			_image.color = Color.Lerp(_image.color, _selected ? COLOR_SELECTED : COLOR_INACTIVE, LocalDeltaTime * COLOR_LERP_SPEED);
		}
		
		public void Setup(SocialMinigameCard box)
		{
			_box = box;
			IsInteractive = true;
		}
		
		public void OnPointerDown(PointerEventData eventData)
		{
			// Rejects presses before Setup, on a finished card, or after the card has locked its
			// buttons.
			if (_box == null || _box.IsComplete || !IsInteractive) return;
			// Raised before _pressed is set. The card's handler locks this button too, but this
			// press is already accepted.
			if (OnPointerDownEvent != null) OnPointerDownEvent();
			_pressed = true;
			_selected = true;
			
			// Cancels a running spring-back so the two animations never fight over the position.
			StopAllCoroutines();
			StartCoroutine(coroutine_Down());
		}
		
		public void OnPointerUp(PointerEventData eventData)
		{
			// Only a press this button accepted can click. Unity sends OnPointerUp to the object
			// that got the press, so releasing outside the button still clicks.
			if (!_pressed) return;
			if (OnClickEvent != null) OnClickEvent();
			_pressed = false;
			
			StopAllCoroutines();
			StartCoroutine(coroutine_Up());
		}
		
		private IEnumerator coroutine_Down()
		{
			float t = 0f;
			Vector3 start = _startPosition;
			Vector3 end = _startPosition + new Vector3(0f, PRESSED_DISTANCE, 0f);
			while (t < 0.05f)
			{
				float val = t / 0.05f;
				_rectTransform.anchoredPosition = Easing.Vector3Ease(Easing.Type.SineOut, start, end, val);
				t += LocalDeltaTime;
				yield return null;
			}
			// Snaps to the end, since the loop stops short of val 1.
			_rectTransform.anchoredPosition = end;
		}
		
		private IEnumerator coroutine_Up()
		{
			float t = 0f;
			// Always starts from the fully pressed position, even if the press animation was cut
			// short.
			Vector3 start = _startPosition + new Vector3(0f, PRESSED_DISTANCE, 0f);
			Vector3 end = _startPosition;
			while (t < 1f)
			{
				float val = t / 1f;
				_rectTransform.anchoredPosition = Easing.Vector3Ease(Easing.Type.ElasticOut, start, end, val);
				t += LocalDeltaTime;
				yield return null;
			}
			_rectTransform.anchoredPosition = end;
		}
	}
}
