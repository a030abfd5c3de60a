/*
 * Act header row in the chapter list: Setup labels it with the act number in Roman numerals
 * through its I2 Localize component and can start it hidden, and Show triggers its reveal
 * animation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class MenuPanelChaptersActRow : AbstractMonoBehaviour
{

    #region Properties

    public bool IsShowing
    {
        get
        {
            // True only while the base layer's current state is named idle_showing.
            return _animator.GetCurrentAnimatorStateInfo(0).IsName("idle_showing");
        }
    }

    #endregion

    #region Serialized Fields

    [SerializeField] Text _text;

    #endregion

    // Private Vars
    I2.Loc.Localize _localize;
    CanvasGroup _canvasGroup;
    Animator _animator;

    #region Mono Behaviour Functions

    protected override void Awake()
    {
        base.Awake();

        // Cache refs
        _canvasGroup = GetComponent<CanvasGroup>();
        _animator = GetComponent<Animator>();
        _localize = _text.GetComponent<I2.Loc.Localize>();
    }

    #endregion

    /// <summary>
    /// actNumber is zero-based, so act 0 gets the suffix " I" and act 1 " II". A showing header
    /// keeps the animator's default state; only a hidden one is forced into idle_hidden.
    /// </summary>
    public void Setup(int actNumber, bool showing)
    {
        // Cache
        String romanActNumber = MathUtils.ToRoman(actNumber + 1);

        // Set text
        _localize.TermSuffix = " " + romanActNumber;
        _localize.OnLocalize(true);

        // Init state
        if (!showing)
        {
            _animator.Play("idle_hidden");
        }
    }

    public void Show()
    {
        // Play animation
        _animator.SetTrigger("OnShow");
    }

}
