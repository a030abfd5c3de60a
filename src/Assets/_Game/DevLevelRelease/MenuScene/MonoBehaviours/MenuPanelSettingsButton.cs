/*
 * Gives a settings-menu Button a pressed feel. On pointer down it slides the RectTransform down by
 * 5% of its height over 0.1s and triggers a heavy haptic pulse; on pointer up it triggers a light
 * pulse and slides back over 0.2s. Both slides share one tracked coroutine slot, so starting one
 * stops the other. A release during a press starts from the full pressed position, not from where
 * the press got to. The rest and pressed positions are captured once in Awake.
 */
using System.Collections;
using RektTransform;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class MenuPanelSettingsButton : AbstractMonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	private Button _button;

	private RectTransform _rectTransform;

	private Vector2 _startAnchoredPosition;

	private Vector2 _pressedAnchoredPosition;

	private const float PRESS_TIME = 0.1f;

	private const Easing.Type PRESS_EASE = Easing.Type.CubicOut;

	private const float RELEASE_TIME = 0.2f;

	private const Easing.Type RELEASE_EASE = Easing.Type.CubicOut;

	private IEnumerator _scaleCoroutine;

	protected override void Awake()
	{
		base.Awake();
		_rectTransform = GetComponent<RectTransform>();
		_button = GetComponent<Button>();
		_startAnchoredPosition = _rectTransform.anchoredPosition;
		_pressedAnchoredPosition = _startAnchoredPosition;
		// Example: a height of 80 gives a pressed position 4 units below rest. Layout changes made
		// after Awake are not picked up by either position.
		_pressedAnchoredPosition.y -= _rectTransform.GetHeight() * 0.05f;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		StartScaleCoroutine(coroutine_Press());
		HapticFeedback.Trigger(HapticFeedbackPattern.ImpactHeavy);
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		HapticFeedback.Trigger(HapticFeedbackPattern.ImpactLight);
		StartScaleCoroutine(coroutine_Release());
	}

	protected void StopScaleCoroutine()
	{
		if (_scaleCoroutine != null)
		{
			StopCoroutine(_scaleCoroutine);
			_scaleCoroutine = null;
		}
	}

	protected void StartScaleCoroutine(IEnumerator coroutine)
	{
		// Stopping first keeps two coroutines from writing anchoredPosition in the same frame.
		StopScaleCoroutine();
		_scaleCoroutine = coroutine;
		StartCoroutine(_scaleCoroutine);
	}

	private IEnumerator coroutine_Press()
	{
		float t = 0f;
		while (t < PRESS_TIME)
		{
			float value = t / PRESS_TIME;
			_rectTransform.anchoredPosition = Easing.Vector2Ease(PRESS_EASE, _startAnchoredPosition, _pressedAnchoredPosition, value);
			// Time advances by the base class's LocalDeltaTime, so the slide follows that clock.
			// Because t rarely lands exactly on PRESS_TIME, the final position is set after the
			// loop.
			t += base.LocalDeltaTime;
			yield return null;
		}
		_rectTransform.anchoredPosition = _pressedAnchoredPosition;
	}

	private IEnumerator coroutine_Release()
	{
		float t = 0f;
		while (t < RELEASE_TIME)
		{
			float value = t / RELEASE_TIME;
			_rectTransform.anchoredPosition = Easing.Vector3Ease(RELEASE_EASE, _pressedAnchoredPosition, _startAnchoredPosition, value);
			t += base.LocalDeltaTime;
			yield return null;
		}
		_rectTransform.anchoredPosition = _startAnchoredPosition;
	}
}
