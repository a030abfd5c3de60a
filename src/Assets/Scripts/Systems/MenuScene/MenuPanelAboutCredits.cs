/*
 * On each show, resizes the scroll content to the credits panel's current height and forces the
 * credits layout to rebuild.
 */
using RektTransform;
using UnityEngine;

public class MenuPanelAboutCredits : AbstractMenuPanel
{
	///////////////////////////////////////////////////////////////////////////////////
    // DATA

    [Header("UI Elements")]
    [SerializeField]
    private RectTransform   _contentPanel   = null;
    [SerializeField]
    private RectTransform   _creditsPanel   = null;
    [SerializeField]
    private CreditsPrefab	_credits		= null;

	///////////////////////////////////////////////////////////////////////////////////
    // MONOBEHAVIOUR

    protected override void OnShow()
    {
        base.OnShow();

        // Reads the credits height at show time, so the content panel matches whatever the credits
        // layout produced.
        _contentPanel.SetHeight(_creditsPanel.GetHeight());
        _credits.ForceRebuildLayout();
    }
}
