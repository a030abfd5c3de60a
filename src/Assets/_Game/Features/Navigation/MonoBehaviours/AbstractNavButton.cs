/*
 * Base for in-level nav buttons, each drawn with its own material. It tracks a Visible, Hidden or
 * Disabled state and eases Alpha toward that state's target every LateUpdate. It follows one
 * pointer at a time and raises down, up and click events together with sounds and haptics.
 * Subclasses supply the shader name, Alpha storage, press visual, validation, sizing and
 * anchoring. This class decides when sizing and anchoring run through NavButtonUpdateMode: every
 * frame, on becoming Visible, or on any other state change. Awake runs Validate before applying
 * the serialized state, so Validate must create whatever Alpha depends on.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

[SelectionBase]
public abstract class AbstractNavButton : AbstractMonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	protected const float ALPHA_INTERACTION_THRESSHOLD = 0.98f;

	/// <summary>
	/// Used as a lerp factor multiplied by frame time. At 60fps, 5/60 ≈ 0.083, so each frame closes
	/// about 8% of the remaining alpha gap.
	/// </summary>
	protected const float STATE_TRANSITION_SPEED = 5f;

	protected const float COLLIDER_RADIUS = 0.05f;

	/// <summary>
	/// Screen-width fractions used as the default size. LateUpdate rewrites _scalePercentage's
	/// default each frame to the phone or tablet value.
	/// </summary>
	protected const float DEFAULT_PERCENTAGE_OF_WIDTH = 0.175f;

	protected const float DEFAULT_PERCENTAGE_OF_WIDTH_ON_TABLET = 0.116655f;

	protected const float ALPHA_VISIBLE = 1f;

	protected const float ALPHA_HIDDEN = 0f;

	protected const float ALPHA_DISABLED = 0.25f;

	[Header("Visuals")]
	[SerializeField]
	protected NavButtonSkin _skin;

	[Header("Scaling")]
	[SerializeField]
	protected NavButtonUpdateMode _scaleUpdateMode;

	[Header("Audio")]
	[SerializeField]
	private FMODUnity.StudioEventEmitter _sfxOnDown;

	[SerializeField]
	private FMODUnity.StudioEventEmitter _sfxOnUp;

	[SerializeField]
	private FMODUnity.StudioEventEmitter _sfxOnClick;

	[Header("Button Behaviour")]
	[SerializeField]
	protected NavButtonState _state = NavButtonState.Hidden;

	/// <summary>
	/// When true, the first completed release sets _hasBeenActivated, and from then on CanBePressed
	/// stays false.
	/// </summary>
	[SerializeField]
	[Tooltip("Should this button only work once?")]
	protected bool _isSingleUse = true;

	[SerializeField]
	protected Color _colorInner = Color.black;

	[SerializeField]
	protected Color _colorBorder = Color.black;

	[SerializeField]
	protected Color _colorBack = Color.white;

	[Header("Anchoring")]
	[SerializeField]
	protected NavButtonUpdateMode _anchorUpdateMode = NavButtonUpdateMode.Never;

	[SerializeField]
	protected ScreenAnchor.VerticalPosition _verticalAnchor = ScreenAnchor.VerticalPosition.Bottom;

	[SerializeField]
	protected ScreenAnchor.HorizontalPosition _horizontalAnchor = ScreenAnchor.HorizontalPosition.Right;

	[SerializeField]
	protected OverridableFloat _scalePercentage = DEFAULT_PERCENTAGE_OF_WIDTH;

	/// <summary>
	/// Set on each completed release and never cleared in this class.
	/// </summary>
	protected bool _hasBeenActivated;

	/// <summary>
	/// The PointerEventData that began the current press. Pointer-up events carrying any other
	/// instance are ignored.
	/// </summary>
	protected PointerEventData _currentTouch;

	private Shader _shader;

	private Material _material;

	private Camera _camera;

	private const float PRESS_TIME = 0.1f;

	private const Easing.Type PRESS_EASE = Easing.Type.CubicOut;

	private const float RELEASE_TIME = 0.2f;

	private const Easing.Type RELEASE_EASE = Easing.Type.CubicOut;

	private IEnumerator _inputAnimationCoroutine;

	protected abstract string ShaderName { get; }

	protected abstract float Alpha { get; set; }

	public event Action OnDownEvent;

	public event Action OnUpEvent;

	public event Action OnClickEvent;

	/// <summary>
	/// Loads the sprite from Resources by appending the skin's enum name, in lower case, to the
	/// fixed path prefix. If no sprite is found it logs an error and returns null.
	/// </summary>
	protected static Sprite GetSkinSprite(NavButtonSkin skin)
	{
		string arg = skin.ToString().ToLower();
		Sprite sprite = Resources.Load<Sprite>("UI/NavButtons/img_level_ui_navButton_" + arg);
		if (sprite == null)
		{
			Debug.LogError("[NavButton] NavButtonSkin." + skin + " has not been configured.");
		}
		return sprite;
	}

	/// <summary>
	/// An unhandled state logs an error and falls back to fully opaque (1).
	/// </summary>
	protected static float GetAlphaFromState(NavButtonState state)
	{
		switch (state)
		{
		case NavButtonState.Visible:
			return ALPHA_VISIBLE;
		case NavButtonState.Hidden:
			return ALPHA_HIDDEN;
		case NavButtonState.Disabled:
			return ALPHA_DISABLED;
		default:
			Debug.LogError("[NavButton] NavButtonState." + state + " has not been configured.");
			return 1f;
		}
	}

	public bool IsBeingPressed { get; protected set; }

	protected Shader Shader
	{
		get
		{
			// The shader is looked up once and cached. A null result is looked up again on the
			// next access.
			if (_shader == null)
			{
				_shader = Shader.Find(ShaderName);
			}
			return _shader;
		}
	}

	protected Material Material
	{
		get
		{
			if (_material == null)
			{
				// Each button gets its own lazily created material, so the colours set in
				// SetMaterialColors apply only to that button. HideAndDontSave keeps the material
				// out of the hierarchy and out of saved scenes.
				_material = new Material(Shader);
				_material.name = "INSTANCED NavButton MATERIAL";
				_material.hideFlags = HideFlags.HideAndDontSave;
			}
			return _material;
		}
	}

	protected Camera Camera
	{
		get
		{
			// Lookup order is the level camera, then Camera.main, then any Camera found. The first
			// non-null one is cached, and a null result is retried on the next access.
			if (_camera == null)
			{
				if (LevelCamera.Instance != null)
				{
					_camera = LevelCamera.Instance.Camera;
				}
				if (_camera == null)
				{
					_camera = Camera.main;
				}
				if (_camera == null)
				{
					_camera = UnityEngine.Object.FindObjectOfType<Camera>();
				}
			}
			return _camera;
		}
	}

	public bool CanBePressed
	{
		get
		{
			// A used single-use button is refused before its state is even checked.
			if (_isSingleUse && _hasBeenActivated)
			{
				return false;
			}
			if (_state != NavButtonState.Visible)
			{
				return false;
			}
			return true;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		Validate();
		// SetStateImmediate is used instead of SetState so the button starts at its target alpha
		// rather than fading in from the material's initial value.
		SetStateImmediate(_state);
	}

	protected override void LateUpdate()
	{
		base.LateUpdate();
		_scalePercentage.defaultValue = ((!GameCore.Instance.IsTablet) ? DEFAULT_PERCENTAGE_OF_WIDTH : DEFAULT_PERCENTAGE_OF_WIDTH_ON_TABLET);
		CheckForScaleUpdate(NavButtonUpdateMode.Always);
		CheckForAnchorUpdate(NavButtonUpdateMode.Always);
		// This is an exponential approach, not a fixed-length fade. Example: going from Visible to
		// Hidden at 60fps gives alpha ≈ 0.917 after one frame, nearing 0 without reaching it
		// unless frame time is 0.2s or more.
		Alpha = Mathf.Lerp(Alpha, GetAlphaFromState(_state), STATE_TRANSITION_SPEED * base.LocalDeltaTime);
		SetMaterialColors();
	}

	public void SetState(NavButtonState newState)
	{
		_state = newState;
		// Becoming Visible runs only OnVisible-mode updates. Every other state runs only
		// OnAnyStateChange-mode updates, so that mode does not fire on becoming Visible.
		if (newState == NavButtonState.Visible)
		{
			CheckForScaleUpdate(NavButtonUpdateMode.OnVisible);
			CheckForAnchorUpdate(NavButtonUpdateMode.OnVisible);
		}
		else
		{
			CheckForScaleUpdate(NavButtonUpdateMode.OnAnyStateChange);
			CheckForAnchorUpdate(NavButtonUpdateMode.OnAnyStateChange);
		}
		OnStateChanged();
	}

	public void SetStateImmediate(NavButtonState newState)
	{
		SetState(newState);
		Alpha = GetAlphaFromState(newState);
	}

	protected void SetMaterialColors()
	{
		Material.SetColor("_ColorBack", _colorBack);
		Material.SetColor("_ColorInner", _colorInner);
		Material.SetColor("_ColorBorder", _colorBorder);
	}

	private void CheckForScaleUpdate(NavButtonUpdateMode mode)
	{
		if (_scaleUpdateMode == mode)
		{
			SetSizeRelativeToScreenWidth(_scalePercentage.Value);
		}
	}

	private void CheckForAnchorUpdate(NavButtonUpdateMode mode)
	{
		if (_anchorUpdateMode == mode)
		{
			AnchorToCameraBounds(_verticalAnchor, _horizontalAnchor);
		}
	}

	protected virtual void OnStateChanged()
	{
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		// Only one pointer is followed at a time. The pointer is recorded before CanBePressed is
		// checked.
		if (!IsBeingPressed && _currentTouch == null)
		{
			_currentTouch = eventData;
			if (CanBePressed)
			{
				IsBeingPressed = true;
				StartInputAnimationCoroutine(coroutine_Press());
				if (this.OnDownEvent != null)
				{
					this.OnDownEvent();
				}
				if (_sfxOnDown != null)
				{
					_sfxOnDown.Play();
				}
				HapticFeedback.Trigger(HapticFeedbackPattern.ImpactHeavy);
			}
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		// A press ends only on release by the same event object that started it, and there is no
		// hit test, so a release outside the button still raises OnClickEvent.
		if (IsBeingPressed && eventData == _currentTouch)
		{
			_currentTouch = null;
			IsBeingPressed = false;
			StartInputAnimationCoroutine(coroutine_Release());
			if (this.OnUpEvent != null)
			{
				this.OnUpEvent();
			}
			if (this.OnClickEvent != null)
			{
				this.OnClickEvent();
			}
			// Set after the up and click handlers have run, so those handlers still see
			// CanBePressed as before this release.
			_hasBeenActivated = true;
			if (_sfxOnUp != null)
			{
				_sfxOnUp.Play();
			}
			if (_sfxOnClick != null)
			{
				_sfxOnClick.Play();
			}
			HapticFeedback.Trigger(HapticFeedbackPattern.ImpactLight);
		}
	}

	protected void StopInputAnimationCoroutine()
	{
		if (_inputAnimationCoroutine != null)
		{
			StopCoroutine(_inputAnimationCoroutine);
			_inputAnimationCoroutine = null;
		}
	}

	protected void StartInputAnimationCoroutine(IEnumerator coroutine)
	{
		// Sharing one slot means a release interrupts a running press animation, and vice versa.
		StopInputAnimationCoroutine();
		_inputAnimationCoroutine = coroutine;
		StartCoroutine(_inputAnimationCoroutine);
	}

	private IEnumerator coroutine_Press()
	{
		float t = 0f;
		while (t < PRESS_TIME)
		{
			float value = t / PRESS_TIME;
			// The press eases 0 to 1 over 0.1s and the release eases 1 to 0 over 0.2s. A release
			// always starts from 1, however far the press got.
			SetPressValue(Easing.Ease(PRESS_EASE, 0f, 1f, value));
			t += base.LocalDeltaTime;
			yield return null;
		}
		SetPressValue(1f);
	}

	private IEnumerator coroutine_Release()
	{
		float t = 0f;
		while (t < RELEASE_TIME)
		{
			float value = t / RELEASE_TIME;
			SetPressValue(Easing.Ease(RELEASE_EASE, 1f, 0f, value));
			t += base.LocalDeltaTime;
			yield return null;
		}
		SetPressValue(0f);
	}

	protected abstract void Validate();

	protected abstract void SetPressValue(float value);

	public abstract void SetSizeRelativeToScreenWidth(float percentageOfWidth);

	public abstract void AnchorToCameraBounds(ScreenAnchor.VerticalPosition v, ScreenAnchor.HorizontalPosition h);
}
