/*
 * A chapter entry in the list: Setup stores the level, fills in its localized name and one-based
 * number, and picks a starting animator state; Complete and Show trigger later animations.
 * Clicking it loads the level's scene behind a black fade. Update moves the inner container
 * between its rest position and a spot PRESS_DISTANCE lower, blended by an eased press influence.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MenuPanelChaptersRow : AbstractMonoBehaviour
{

    #region Properties

    public LevelManagerLevel Level { get { return _level; } }

    #endregion

    /// <summary>
    /// Distance, in anchored units, that the container drops at full press influence.
    /// </summary>
    const float PRESS_DISTANCE = 5;

    #region Serialized Fields

    [SerializeField] Text _text;
    [SerializeField] Text _textNumber;
    [SerializeField] RectTransform _container;
    [SerializeField] RectTransform _checkmark;

    #endregion

    // Private Vars
    I2.Loc.Localize _textLocalizer;
    Vector2 _startPosition;
    Vector2 _pressPosition;
    /// <summary>
    /// Blend factor between positions: 0 rests at _startPosition and 1 sits at _pressPosition.
    /// </summary>
    float _pressInfluence;

    Animator _animator;
    CanvasGroup _canvasGroup;

    UISimpleButton _button;
    CanvasGroup _checkmarkCanvasGroup;
    LevelManagerLevel _level;

    #region Mono Behaviour Functions

    protected override void Awake()
    {
        base.Awake();

        // Cache refs
        _textLocalizer = _text.GetComponent<I2.Loc.Localize>();
        _animator = GetComponent<Animator>();
        _canvasGroup = GetComponent<CanvasGroup>();
        _checkmarkCanvasGroup = _checkmark.GetComponent<CanvasGroup>();
        _button = GetComponent<UISimpleButton>();

        // Setup
        _button.OnClickEvent += OnPress;
        // The rest position is captured once here, so the press offset is always measured from the
        // container's position at Awake.
        _startPosition = _container.anchoredPosition;
        _pressPosition = _startPosition + new Vector2(0, -PRESS_DISTANCE);
    }

    protected override void Update()
    {
        base.Update();

        // Compute
        float targetPressInfluence = 0.2f;
        Easing.Type pressEase = Easing.Type.SineOut;
        if (_button.IsBeingPressed)
        {
            targetPressInfluence = .2f;
            pressEase = Easing.Type.SineOut;
        }
        // Influence is moved toward the target by MathUtils.FrameLerp, then eased and used to
        // blend the two positions unclamped.
        _pressInfluence = MathUtils.FrameLerp(_pressInfluence, targetPressInfluence, _button.IsBeingPressed);

        // Apply
        _container.anchoredPosition = Vector2.LerpUnclamped(_startPosition, _pressPosition, Easing.Ease(pressEase, 0f, 1f, _pressInfluence));
    }

    #endregion

    /// <summary>
    /// The loading screen settings are static, so they are set before LoadScene to take effect for
    /// this transition.
    /// </summary>
    void OnPress()
    {
        // Setup spawn screen
        RenmelorLoadingScreen.LoaderFadeInAndOutColor = Color.black;
        RenmelorLoadingScreen.OverrideLoaderFadeInTime = true;
        RenmelorLoadingScreen.LoaderFadeInTime = 1;

        // Load selected level
        SceneLoader.LoadScene(_level.SceneID);
    }

    /// <summary>
    /// Level.Index is zero-based, so index 0 is shown as "1". Showing and complete picks
    /// idle_complete, showing alone picks idle_incomplete, and any hidden row uses idle_hidden
    /// whatever its completion.
    /// </summary>
    public void Setup(LevelManagerLevel level, bool showing, bool complete)
    {
        _level = level;

        // Cache
        String levelNumber = (level.Index + 1).ToString();

        // Set text
        _textLocalizer.Term = level.DisplayNameLocalizationTerm;
        _textLocalizer.OnLocalize(true);
        _textNumber.text = levelNumber;

        // Init state
        if (showing && complete)
        {
            _animator.Play("idle_complete");
        }
        else if (showing && !complete)
        {
            _animator.Play("idle_incomplete");
        }
        else
        {
            _animator.Play("idle_hidden");
        }
    }

    public void Complete()
    {
        // Play animation
        _animator.SetTrigger("OnComplete");
    }

    public void Show()
    {
        // Play animation
        _animator.SetTrigger("OnShow");
    }

}
