/*
 * Animates a UI text from a zoomed, centred pose back to its laid-out pose. Awake records the
 * scale and anchored position set in the scene. Start replaces them with 2.5 times the scale at
 * the anchor origin. Play eases back to the recorded values over two seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Levels.Adulthood3 {

public class Adulthood3LevelTimeText : AbstractMonoBehaviour {

	private const float ZOOM_SCALE = 2.5f;

	#region Variables
	private Text _text;
	private RectTransform _rectTransform;

	private Vector3 _startScale;
	private Vector2 _startPosition;
	#endregion Variables

	#region Initialization
	protected override void Awake() {
		base.Awake();

		_text = GetComponent<Text>();
		_rectTransform = GetComponent<RectTransform>();

		// Captured in Awake, before Start overwrites them, so Play has the layout pose to return
		// to.
		_startScale = _rectTransform.localScale;
		_startPosition = _rectTransform.anchoredPosition;
	}

	protected override void Start() {
		base.Start();

		_rectTransform.anchoredPosition = Vector2.zero;
		_rectTransform.localScale = Vector3.one * ZOOM_SCALE;
	}
	#endregion Initialization

	#region Animation
	public void Play() {
		StartCoroutine(coroutine_Play());
	}

	private IEnumerator coroutine_Play() {
		float t = 0;

		Vector3 scaleStart = _rectTransform.localScale;
		Vector3 scaleEnd = _startScale;

		Vector2 positionStart = _rectTransform.anchoredPosition;
		Vector2 positionEnd = _startPosition;

		while (t < 2) {
			// Normalised progress over the two-second run: 1 second in gives 0.5.
			float val = t / 2;
			_rectTransform.localScale = Easing.Vector3Ease(Easing.Type.ExpoOut, scaleStart, scaleEnd, val);
			_rectTransform.anchoredPosition = Easing.Vector3Ease(Easing.Type.ExpoOut, positionStart, positionEnd, val);
			t += LocalDeltaTime;
			yield return null;
		}

		// Snaps to the exact end pose, because the last eased value inside the loop was computed
		// with val below 1.
		_rectTransform.localScale = scaleEnd;
		_rectTransform.anchoredPosition = positionEnd;
	}
	#endregion Animation
}


}
