/*
 * Shows and hides a sprite hint arrow. Show turns the renderer on and runs two tweens at once:
 * alpha from its current value toward 1, and a slide into the Awake position. Hide fades alpha
 * toward 0 and then turns the renderer off. _currentAlpha carries the last alpha between calls, so
 * a reversed fade starts from what is on screen.
 */
using UnityEngine;
using System.Collections;

public class TipArrow : AbstractMonoBehaviour {

	private const float OFFSET = 0.02f;

	[SerializeField] private Vector3 _direction;

	private SpriteRenderer _sprite;
	private IEnumerator _fadeCoroutine;
	private IEnumerator _moveCoroutine;
	private float _currentAlpha;

	private Vector3 _position;
	private Vector3 _offset;

	protected override void Awake() {
		base.Awake();

		_sprite = GetComponent<SpriteRenderer>();
		_sprite.enabled = false;

		_position = transform.position;
	}

	public void Show() {
		_sprite.enabled = true;

		if (_moveCoroutine != null)
			StopCoroutine(_moveCoroutine);
		if (_fadeCoroutine != null)
			StopCoroutine(_fadeCoroutine);

		_fadeCoroutine = Easing.tweenValue_cr(_currentAlpha, 1, 2, Easing.Type.QuadOut, SetAlpha);
		_moveCoroutine = Easing.tweenValue_cr(0, 1, 2, Easing.Type.QuadOut, SetPosition);
		StartCoroutine(_fadeCoroutine);
		StartCoroutine(_moveCoroutine);
	}

	public void Hide() {
		if (_fadeCoroutine != null)
			StopCoroutine(_fadeCoroutine);

		_fadeCoroutine = Easing.tweenValue_cr(_currentAlpha, 0, 1.5f, Easing.Type.QuadOut, SetAlpha, () => {
			_sprite.enabled = false;
		});

		StartCoroutine(_fadeCoroutine);
	}

	private void SetAlpha(float alpha) {
		_sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, alpha);
		_currentAlpha = alpha;
	}

	private void SetPosition(float t) {
		// At t = 0 the sprite sits OFFSET units back along _direction from its rest spot, and at t
		// = 1 it sits on that spot; with _direction (0,1,0) it rises 0.02 into place.
		_sprite.transform.position = Vector3.Lerp(_position - _direction * OFFSET, _position, t);
	}

}
