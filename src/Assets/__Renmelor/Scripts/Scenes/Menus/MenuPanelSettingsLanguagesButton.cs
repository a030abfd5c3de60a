/*
 * One language option: Setup stores its key, hooks the Unity Button's click and sets its label,
 * and a click switches LocalizationManager to that key when the table has it and then raises
 * OnClickEvent. Pointer down and up trigger haptics and tween the label slightly down and back
 * through one tracked coroutine. Update fades the background toward the active colour or white
 * depending on the last SetActive call.
 */
using System;
using System.Collections;
using I2.Loc;
using RektTransform;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MenuPanelSettingsLanguagesButton : AbstractMonoBehaviour, IPointerDownHandler, IPointerUpHandler
{

    #region Properties

    public String LanguageKey { get { return _languageKey; } }
    /// <summary>
    /// Looked up on first use and cached, so the panel can read it from the template.
    /// </summary>
    public RectTransform RectTransform
    {
        get
        {
            if (_rectTransform == null)
            {
                _rectTransform = GetComponent<RectTransform>();
            }
            return _rectTransform;
        }
    }

    #endregion

    [SerializeField] Text _text;
    [SerializeField] Image _background;
    public event Action OnClickEvent;

    static readonly Color COLOR_INACTIVE = Color.white;
    /// <summary>
    /// Background target colour for the button matching the current language.
    /// </summary>
    static readonly Color COLOR_ACTIVE = new Color32(255, 241, 0, 255);

    // Private vars
    Color _targetColor = COLOR_INACTIVE;
    Button _button;
    String _languageKey;
    RectTransform _rectTransform;
    Vector2 _startAnchoredPosition;
    Vector2 _pressedAnchoredPosition;
    const float PRESS_TIME = 0.1f;
    const Easing.Type PRESS_EASE = Easing.Type.CubicOut;
    const float RELEASE_TIME = 0.2f;
    const Easing.Type RELEASE_EASE = Easing.Type.CubicOut;
    IEnumerator _scaleCoroutine;

    #region MonoBehaviour Functions

    protected override void Awake()
    {
        base.Awake();

        // Init
        _startAnchoredPosition = _text.rectTransform.anchoredPosition;
        _pressedAnchoredPosition = _startAnchoredPosition;
        // The pressed offset is 5% of the label's height: a 40-unit label drops 2 units.
        _pressedAnchoredPosition.y -= _text.rectTransform.GetHeight() * 0.05f;
    }

    protected override void Update()
    {
        base.Update();

        // Fade col
        _background.color = Color.Lerp(_background.color, _targetColor, LocalDeltaTime * 5);
    }

    #endregion

    /// <summary>
    /// Every call adds another onClick listener, so calling it twice on one button would run
    /// OnButtonPress twice per click.
    /// </summary>
    public void Setup(string text, String languageKey)
    {
        // Cache
        _languageKey = languageKey;

        // Setup
        _button = GetComponent<Button>();
        _button.onClick.AddListener(OnButtonPress);
        _text.text = text;
    }

    public void SetActive(bool isActive)
    {
        // Set color
        _targetColor = isActive ? COLOR_ACTIVE : COLOR_INACTIVE;
    }

    /// <summary>
    /// The language is set before OnClickEvent fires, so listeners see the new CurrentLanguage; the
    /// event still fires when the key is rejected.
    /// </summary>
    void OnButtonPress()
    {
        // Validate language before setting it to prevent breaking the whole language system
        if(LocalizationManager.HasLanguage(_languageKey))
        {
            LocalizationManager.CurrentLanguage = _languageKey;
        }
        else
        {
            Debug.LogError("Language '" + _languageKey + "' does is not included in the loc table");
        }

        if (OnClickEvent != null)
        {
            OnClickEvent();
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Impact feedback
        HapticFeedback.Trigger(HapticFeedbackPattern.ImpactHeavy);

        // Tween position down
        StartScaleCoroutine(coroutine_Press());
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Impact feedback
        HapticFeedback.Trigger(HapticFeedbackPattern.ImpactLight);

        // Release position back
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

    /// <summary>
    /// Starting a tween stops the one already tracked, so press and release never move the label at
    /// the same time.
    /// </summary>
    protected void StartScaleCoroutine(IEnumerator coroutine)
    {
        StopScaleCoroutine();
        _scaleCoroutine = coroutine;
        StartCoroutine(_scaleCoroutine);
    }

    /// <summary>
    /// Eases from rest to pressed over PRESS_TIME, then places the label exactly at the pressed
    /// position, since the loop ends before the blend reaches 1.
    /// </summary>
    IEnumerator coroutine_Press()
    {
        float t = 0;
        while (t < PRESS_TIME)
        {
            float val = t / PRESS_TIME;
            _text.rectTransform.anchoredPosition = Easing.Vector2Ease(Easing.Type.CubicOut, _startAnchoredPosition, _pressedAnchoredPosition, val);
            t += LocalDeltaTime;
            yield return null;
        }
        _text.rectTransform.anchoredPosition = _pressedAnchoredPosition;
    }

    /// <summary>
    /// Mirrors the press tween over RELEASE_TIME, going back from the pressed position and
    /// finishing exactly at rest.
    /// </summary>
    IEnumerator coroutine_Release()
    {
        float t = 0;
        while (t < RELEASE_TIME)
        {
            float val = t / RELEASE_TIME;
            _text.rectTransform.anchoredPosition = Easing.Vector3Ease(Easing.Type.CubicOut, _pressedAnchoredPosition, _startAnchoredPosition, val);
            t += LocalDeltaTime;
            yield return null;
        }
        _text.rectTransform.anchoredPosition = _startAnchoredPosition;
    }

}
