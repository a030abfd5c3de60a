/*
 * Sets the button's CanvasGroup alpha from its hover state and from whether Setup has given it a
 * click callback. Pointer enter and exit refresh the alpha, and a click runs the callback if one
 * is set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(CanvasGroup))]
public class LevelUIButton : AbstractMonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler {
	private CanvasGroup _canvasGroup;
	private Image _image;

	private bool _hovering = false;
	
	private Action _clickCallback;

	private float _alphaNormal = 0.7f;
	private float _alphaHovering = 1.0f;

	public bool Disabled {get; set;} = false;

	public float AlphaDisabled { get {
		return 1000000.0f;
	} }

	public float AlphaHovering {
		get {
			// Without a callback, hovering does not brighten the button, and the normal alpha is
			// halved: 0.7 becomes 0.35.
			if (_clickCallback == null) return AlphaNormal;
			return _alphaHovering;
		}
		set {
			_alphaHovering = value;
			UpdateAlpha();
		}
	}

	public float AlphaNormal {
		get {
			if (_clickCallback == null) return _alphaNormal/2.0f;
			return _alphaNormal;
		}
		set {
			_alphaNormal = value;
			UpdateAlpha();
		}
	}

	public Color Color {
		get {
			return _image.color;
		}
		set {
			_image.color = value;
		}
	}

	public Image Image { get {
		return _image;
	} }


	#region Setup
	protected override void Awake() {
		base.Awake();

		_canvasGroup = GetComponent<CanvasGroup>();
		_image = GetComponent<Image>();
	}

	protected override void Start() {
		base.Start();

		UpdateAlpha();
	}

	public void Setup(Action clickCallback) {
		_clickCallback = clickCallback;
		
		// Refreshed here because the alpha depends on whether a callback exists.
		UpdateAlpha();
	}
	#endregion

	#region Private Functions
	private void UpdateAlpha() {
		// Disabled wins over hover; changing Disabled takes effect at the next refresh, not at
		// once.
		if (Disabled) {
			SetAlpha(AlphaDisabled);
			return;
		}
		
		SetAlpha(_hovering ? AlphaHovering : AlphaNormal);

	}
	#endregion

	#region Event Systems Handlers
	public void OnPointerEnter(PointerEventData eventData) {
		_hovering = true;
		UpdateAlpha();
	}

	public void OnPointerExit(PointerEventData eventData) {
		_hovering = false;
		UpdateAlpha();
	}

	public void OnPointerClick(PointerEventData eventData) {
		// A click does nothing until Setup has given a callback.
		if (_clickCallback != null) {
			_clickCallback();
		}
	}
	#endregion

	#region Private Functions
	private void SetAlpha(float alpha) {
		_canvasGroup.alpha = alpha;
	}
	#endregion
}
