/*
 * Handles the About panel's buttons. Awake hooks every button's click event. The credits button
 * moves the menu to the About_Credits state, another button opens a dialogue through
 * ReviewManager, and the remaining buttons open fixed web or mail links through
 * Application.OpenURL. The exhibition-mode message is hidden in Awake.
 */
using UnityEngine;

public class MenuPanelAbout : AbstractMenuPanel
{
	///////////////////////////////////////////////////////////////////////////////////
	// DATA

    [Header("Buttons")]
    [SerializeField]
    private UISimpleButton  _buttonReview   = null;
    [SerializeField]
    private UISimpleButton  _buttonCredits  = null;

    [Space(10), SerializeField] 
    private UISimpleButton  _buttonWebsiteMountains   = null;
    [SerializeField] 
    private UISimpleButton  _buttonWebsiteDaldenix   = null;
    [SerializeField] 
    private UISimpleButton  _buttonWebsiteFlorence    = null;

    [Space(10), SerializeField] 
    private UISimpleButton  _socialButtonFacebook   = null;
    [SerializeField] 
    private UISimpleButton  _socialButtonTwitter    = null;
    [SerializeField] 
    private UISimpleButton  _socialButtonInstagram  = null;
    [SerializeField] 
    private UISimpleButton  _socialButtonEmail      = null;

    [Header("Misc"), SerializeField]
    private GameObject      _exhibitionModeMessage  = null;

	///////////////////////////////////////////////////////////////////////////////////
	// MONOBEHAVIOUR

    protected override void Awake()
    {
        base.Awake();

        // Every button field must be assigned in the inspector, because Awake subscribes to each
        // one without a null check.
        _buttonCredits.OnClickEvent    += OnCreditsButtonPressed;
        _buttonReview.OnClickEvent     += OnReviewPressed;

        _buttonWebsiteMountains.OnClickEvent    += OnWebsiteMountainsPressed;
        _buttonWebsiteDaldenix.OnClickEvent    += OnWebsiteDaldenixPressed;
        _buttonWebsiteFlorence.OnClickEvent     += OnWebsiteFlorencePressed;
    
        _socialButtonFacebook.OnClickEvent      += OnFacebookPressed;
        _socialButtonTwitter.OnClickEvent       += OnTwitterPressed;
        _socialButtonInstagram.OnClickEvent     += OnInstagramPressed;
        _socialButtonEmail.OnClickEvent         += OnEmailPressed;

        _exhibitionModeMessage.SetActive(false);
    }

    private void OnCreditsButtonPressed()
    {
        // Changes the menu state rather than this panel. The credits panel's _previousPanel
        // setting decides where its back button returns.
        Menu.SetState(MenuScene.State.About_Credits);
    }

    private void OnReviewPressed()
    {
        ReviewManager.OpenReviewDialogue();
    }

    private void OnWebsiteMountainsPressed()
    {
        // Each link handler passes a fixed address to Application.OpenURL, and the platform opens
        // it outside the app.
        Application.OpenURL("http://studio.example/");
    }

    private void OnWebsiteDaldenixPressed()
    {
        Application.OpenURL("http://publisher.example/");
    }

    private void OnWebsiteFlorencePressed()
    {
        Application.OpenURL("http://game.example/");
    }

    private void OnFacebookPressed()
    {
        Application.OpenURL("http://www.facebook.com/examplestudio");
    }

    private void OnTwitterPressed()
    {
        Application.OpenURL("http://twitter.com/examplestudio");
    }
    
    private void OnInstagramPressed()
    {
        Application.OpenURL("http://www.instagram.com/examplestudio");
    }

    private void OnEmailPressed()
    {
        // The mailto scheme makes the platform open a mail composer addressed to the given
        // address.
        Application.OpenURL("mailto:contact@studio.example");
    }   
}
