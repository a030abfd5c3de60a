/*
 * A touchable test piece that cycles its material colour on each tap and toggles between normal
 * and double scale on each long press.
 */
using Puzzles.ClickSequence;
using UnityEngine;

[RequireComponent(typeof(Touchable))]
public class LevelTestInputPieceBack : AbstractMonoBehaviour {

	static Color[] COLORS = {
		Color.red,
		Color.yellow,
		Color.green,
		Color.cyan,
		Color.blue,
		Color.magenta
	};

	private Vector3 _startScale;
	
	private bool _longPressToggle = false;

	private Material _material;
	private Touchable _touchable;

	private int _colorIndex = -1;

	protected override void Awake() {
		base.Awake();
		_startScale = transform.localScale;
		_touchable = GetComponent<Touchable>();
		_material = GetComponent<Renderer>().material;

		_touchable.OnTapEvent += OnTap;
		_touchable.OnLongPressEvent += OnLongPress;
	}

	protected void OnTap(TouchInfo touch) {
		// _colorIndex starts at -1, so the first tap shows red at index 0, and Mathf.Repeat wraps
		// index 6 back to 0.
		_colorIndex = (int)Mathf.Repeat(_colorIndex + 1, COLORS.Length);
		_material.color = COLORS[_colorIndex];
	}

	protected void OnLongPress(TouchInfo touch) {
		_longPressToggle = !_longPressToggle;
		// Each toggle tweens a scale multiplier with ElasticOut over 0.8 s, applied to the scale
		// captured in Awake.
		if(_longPressToggle) {
			TweenValue(1, 2, 0.8f, Easing.Type.ElasticOut, SetSize);
		} else {
			TweenValue(2, 1, 0.8f, Easing.Type.ElasticOut, SetSize);
		}
	}

	private void SetSize(float value) {
		transform.localScale = _startScale * value;
	}
}
