/*
 * Slides the panel vertically between its y position at Awake, which is open, and a y of 100,
 * which is closed. It starts closed, and each toggle eases over 0.25 s with SineInOut. While open,
 * a left click outside the panel's rectangle closes it.
 */
using UnityEngine;
using UnityEngine.UI;
using Systems.InformationBox;
using System.Collections;
using UnityEngine.EventSystems;

public class LevelUIContentPanel : AbstractMonoBehaviour {
	private const float CLOSED_POSITION = 100.0f;

	private RectTransform _rectTransform;

	private float _openY;
	private float _closedY;

	public State CurrentState {get; private set;} = State.Closed;
	public bool ContainsPointer {get;private set;} = false;

	public enum State {
		Closed,
		Opened,
		Animating
	}

	protected override void Awake() {
		base.Awake();

		_rectTransform = GetComponent<RectTransform>();

		// The open position is taken from the layout, so the panel must be placed open in the
		// scene.
		_openY = _rectTransform.localPosition.y;
		_closedY = CLOSED_POSITION;

		_rectTransform.SetLocalPosition(y: (CurrentState == State.Opened ? _openY : _closedY));
	}

	protected override void LateUpdate()
	{
		base.LateUpdate();

		if (CurrentState == State.Opened
			&& Input.GetMouseButtonDown(0)
			&& !RectTransformUtility.RectangleContainsScreenPoint(_rectTransform, Input.mousePosition)
		) {
			Close();
		}
	}

	/// <summary>
	/// While animating, nothing changes and Closed is returned.
	/// </summary>
	public State ToggleState() {
		if (CurrentState == State.Opened) {
			Close();
			return State.Closed;
		} else if (CurrentState == State.Closed) {
			Open();
			return State.Opened;
		}

		return State.Closed;
	}

	private void Open() {
		// Stops any move in progress before starting the new one.
		StopAllCoroutines();

		StartCoroutine(Coroutine_Open());
	}

	private void Close() {
		StopAllCoroutines();

		StartCoroutine(Coroutine_Close());
	}

	private IEnumerator Coroutine_Open() {
		yield return StartCoroutine(Coroutine_Move(_openY, .25f, State.Opened));
	}

	private IEnumerator Coroutine_Close() {
		yield return StartCoroutine(Coroutine_Move(_closedY, .25f, State.Closed));
	}

	private IEnumerator Coroutine_Move(float targetY, float duration, State targetState) {
		CurrentState = State.Animating;

		// Starts from the current position, so a move begins where the panel already is.
		Vector2 initialPosition = _rectTransform.localPosition;

		float t = 0.0f;
		while (t < duration) {
			float y = Easing.Ease(Easing.Type.SineInOut, initialPosition.y, targetY, t/duration);

			_rectTransform.SetLocalPosition(y: y);

			t += LocalDeltaTime;
			yield return null;
		}

		// The last eased frame stops short of t equal to duration, so the panel is set to the
		// exact target here.
		_rectTransform.SetLocalPosition(y: targetY);
		CurrentState = targetState;
	}
}
