/*
 * Main menu panel that chooses which buttons to offer from save progress. Awake hides the
 * Chapters, Start, Continue and New Game buttons, then shows Start when the first playable level
 * is unfinished, Chapters with Continue and New Game when the first is done but the last is not,
 * or Chapters with New Game once the last level is complete. New Game opens a confirmation
 * dialogue whose Yes runs StartNewGame, which resets progress and loads the first level; Continue
 * loads the first enabled level not yet completed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MenuPanelHome : AbstractMenuPanel
{

    #region Serialized Fields

    [Header("Buttons")]
    [SerializeField] UISimpleButton _aboutButton;
    [SerializeField] UISimpleButton _settingsButton;
    [SerializeField] UISimpleButton _chaptersButton;
    [SerializeField] UISimpleButton _startButton;
    [SerializeField] UISimpleButton _continueButton;
    [SerializeField] UISimpleButton _newGameButton;

    #endregion

    #region MonoBehaviour Functions

    /// <summary>
    /// About, Settings and Chapters always get handlers; Start, Continue and New Game are
    /// subscribed only in the branch that shows them.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // Check level progression
        bool firstlevelComplete = PlayerData.Data.IsLevelComplete(LevelManager.Instance.GetFirstPlayableLevel().LevelID);
        bool lastLevelComplete = PlayerData.Data.IsLevelComplete(LevelManager.Instance.GetLastPlayableLevel().LevelID);

        // Set sizes
        int aboutButtonFontSize = _aboutButton.GetComponent<Text>().fontSize;
        int continueFontSize = _continueButton.GetComponent<Text>().fontSize;

        // Hide all
        _chaptersButton.gameObject.SetActive(false);
        _startButton.gameObject.SetActive(false);
        _continueButton.gameObject.SetActive(false);
        _newGameButton.gameObject.SetActive(false);

        // Subscribe
        _aboutButton.OnClickEvent += OnAboutButtonPressed;
        _settingsButton.OnClickEvent += OnSettingsButtonPressed;
        _chaptersButton.OnClickEvent += OnChaptersButtonPressed;

        if (!firstlevelComplete)
        {
            _startButton.gameObject.SetActive(true);
            _startButton.OnClickEvent += OnStartPressed;
        }
        else
        {
            _chaptersButton.gameObject.SetActive(true);

            if (!lastLevelComplete)
            {
                _continueButton.gameObject.SetActive(true);
                _newGameButton.gameObject.SetActive(true);
                _newGameButton.OnClickEvent += OnNewGamePressed;
                _continueButton.OnClickEvent += OnContinuePressed;
                // With Continue present, New Game takes the About button's font size; when New
                // Game stands alone it keeps its own size.
                _newGameButton.GetComponent<Text>().fontSize = aboutButtonFontSize;
            }
            else
            {
                _newGameButton.gameObject.SetActive(true);
                _newGameButton.OnClickEvent += OnNewGamePressed;
            }
        }
    }

    protected override void OnShow()
    {
        base.OnShow();

        // If we got here from another scene, it's possible that the music object never got
        // created. Let's check if we need to instead, just to be sure...
        if (MenuSceneMusic.Instance == null)
        {
            MenuSceneMusic.Init();
        }
    }

    #endregion

    /// <summary>
    /// Shared by Start and the dialogue's Yes button. Fade settings are set first, then level
    /// progress is wiped, the playthrough restarts at one session and zero playtime with both dates
    /// set to now, analytics receives the playthrough count, and the first playable level loads.
    /// </summary>
    void StartNewGame()
    {
        // Setup spawn screen
        RenmelorLoadingScreen.LoaderFadeInTime = 1;
        RenmelorLoadingScreen.LoaderFadeOutTime = 2;
        RenmelorLoadingScreen.ScreenWaitTime = 1;
        RenmelorLoadingScreen.LoaderFadeInAndOutColor = Color.black;

        // Reset level data
        PlayerData.Data.ResetLevelData();

        // Set playthrough stats
        PlayerData.Data.TotalSessionsThisPlaythrough = 1;
        PlayerData.Data.TotalPlaytimeThisPlaythrough = 0;
        PlayerData.Data.PlaythroughStartDate = DateTime.Now;
        PlayerData.Data.PlaythroughCompleteDate = DateTime.Now;

        // Initial analytic info
        AnalyticsManager.OnNewGameStarted(PlayerData.Data.GamePlaythroughCount);

        // Load first level
        SceneLoader.LoadScene(LevelManager.Instance.GetFirstPlayableLevel().SceneID);
    }

    void OnAboutButtonPressed()
    {
        // Change state
        Menu.SetState(MenuScene.State.About);
    }

    void OnSettingsButtonPressed()
    {
        // Change state
        Menu.SetState(MenuScene.State.Settings);
    }

    void OnChaptersButtonPressed()
    {
        // Change state
        Menu.SetState(MenuScene.State.Chapters);
    }

    void OnStartPressed()
    {
        StartNewGame();
    }

    /// <summary>
    /// Only the Yes button carries an action; No passes null, so it just closes the choice.
    /// </summary>
    void OnNewGamePressed()
    {
        // Create dialogue
        Systems.DialogueBox.DialogueBox.SetupProperties dialogueInfo = new Systems.DialogueBox.DialogueBox.SetupProperties("dialogue/new game warning");
        Systems.DialogueBox.DialogueBoxButton.SetupProperties buttonYesInfo = new Systems.DialogueBox.DialogueBoxButton.SetupProperties("general/yes", StartNewGame);
        Systems.DialogueBox.DialogueBoxButton.SetupProperties buttonNoInfo = new Systems.DialogueBox.DialogueBoxButton.SetupProperties("general/no", null);

        DialogueBoxManager.ShowDialogueBox(dialogueInfo, new Systems.DialogueBox.DialogueBoxButton.SetupProperties[] { buttonYesInfo, buttonNoInfo });
    }

    void OnContinuePressed()
    {

        // Setup spawn screen
        RenmelorLoadingScreen.LoaderFadeInTime = 1;
        RenmelorLoadingScreen.LoaderFadeOutTime = 2;
        RenmelorLoadingScreen.ScreenWaitTime = 1;
        RenmelorLoadingScreen.LoaderFadeInAndOutColor = Color.black;

        // Search for continue point
        Scenes levelToLoad = LevelManager.Instance.GetFirstPlayableLevel().SceneID;
        for (int i = 0; i < LevelManager.Instance.Levels.Count; i++)
        {
            LevelManagerLevel data = LevelManager.Instance.Levels[i];
            if (!data.Enabled) continue;

            levelToLoad = data.SceneID;
            if (!PlayerData.Data.IsLevelComplete(data.LevelID)) break;
        }

        // Go
        SceneLoader.LoadScene(levelToLoad);
    }
}
