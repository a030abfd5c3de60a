/*
 * Routes taps on this object's Touchable to OnTap, registered in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using Levels.Bubbles;

/// <summary>
/// Awake's GetComponent relies on this Touchable being present.
/// </summary>
[RequireComponent(typeof(Touchable))]
public class NextLevelButton : AbstractMonoBehaviour {
	private Touchable _touchable;

	protected override void Awake() {
		base.Awake();

		_touchable = GetComponent<Touchable>();

		_touchable.OnTapEvent += OnTap;
	}

	private void OnTap(TouchInfo touch) {
	}
}
