/*
 * Drives the main menu as a small state machine. Each State maps to one panel through GetPanel.
 * Panels sit in a horizontal strip under _masterPanel, and Update eases that strip and the
 * camera's background colour toward the current panel. Awake calls Init on every assigned panel.
 * Start picks the first panel, snaps to it without animating, and then sizes all panels through
 * AbstractMenuPanel.SetGlobalPanelSize.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuScene : AbstractMonoBehaviour 
{
    /// <summary>
    /// Read once in Start to open the Chapters panel instead of Home. OnDestroy resets it, so it
    /// affects only one menu load.
    /// </summary>
    public static bool StartOnChapters = false;

	///////////////////////////////////////////////////////////////////////////////////
	// TYPES

	public enum State
    {
        /// <summary>
        /// Child states take their parent's thousand plus a hundred, as About_Credits 1100 does
        /// under About 1000.
        /// </summary>
        None                = -1,

        Home                = 0,
        
        About               = 1000,
        About_Credits       = 1100,

        Settings            = 2000,
        Settings_Language   = 2100,

        Chapters            = 3000,
    }

	///////////////////////////////////////////////////////////////////////////////////
    // DATA
    
    private Camera Camera   { get { return Camera.main; } }

    ///////////////////////////////////////////////////////////////////////////////////
    // CamerA

    [SerializeField]
    private LevelCamera                 _camera             = null;
    [SerializeField]
    private CameraRegionComponent       _cameraRegion       = null;

    ///////////////////////////////////////////////////////////////////////////////////
    // UI

    [Header("UI Elements")]
    [SerializeField]
    private Canvas                      _canvas             = null;
    [SerializeField]
    private CanvasScaler                _canvasScaler       = null;
    [SerializeField]
    private RectTransform               _masterPanel        = null;

    [Space(10), SerializeField] 
    private MenuPanelHome               _homePanel          = null;

    [Space(5), SerializeField] 
    private MenuPanelAbout              _aboutPanel         = null;
    [SerializeField] 
    private MenuPanelAboutCredits       _aboutCreditsPanel  = null;

    [Space(5), SerializeField] 
    private MenuPanelSettings           _settingsPanel          = null;
    [SerializeField] 
    private MenuPanelSettingsLanguages  _settingsLanguagePanel  = null;

    [Space(5), SerializeField] 
    private MenuPanelChapters           _chaptersPanel          = null;

    private RectTransform               _canvasTransform    = null;

    private AbstractMenuPanel[]         _panels             = null;

	///////////////////////////////////////////////////////////////////////////////////
	// STATE

    private State               _currentState   = State.None;
    private AbstractMenuPanel   _currentPanel   = null;
	public  State               CurrentState    
	{ 
		get { return _currentState; } 
		private set { UpdateCurrentState(value); } 
	}

	///////////////////////////////////////////////////////////////////////////////////
	// INIT

    protected override void Awake()
    { 
        base.Awake();

        GameCore.Init();

        // UI Elements
        _canvasTransform = _canvas.GetComponent<RectTransform>();
        // Entries left unassigned in the inspector stay null here and are skipped when panels are
        // initialised.
        _panels = new AbstractMenuPanel[] {
            _homePanel, _aboutPanel, _aboutCreditsPanel, _settingsPanel, _settingsLanguagePanel, _chaptersPanel
        };

        foreach(var panel in _panels)
        {
            if(panel == null) continue;

            panel.Init(this);
        }

        // Camera
        _camera.Set(_cameraRegion.region);

        // Events
        SceneLoader.OnWillLoadSceneEvent += OnWillLoadScene;
    }

    protected override void Start()
    {
        base.Start();

        State initialPanel = State.Home;

        if(StartOnChapters)
        {
            initialPanel = State.Chapters;
        }

        var initialMenuPanel = GetPanel(initialPanel);

        // Snaps the background colour and strip position to the first panel so the menu does not
        // slide in on the first frame.
        Camera.backgroundColor = initialMenuPanel.BackgroundColor;
        // Negative offset shifts the strip left. For column 1 and width 1080, the strip sits at x
        // = -1080, which puts column 1 in view.
        _masterPanel.anchoredPosition = new Vector2(initialMenuPanel.Column * AbstractMenuPanel.GlobalSize.x * -1, 0);
        CurrentState = initialPanel;
        initialMenuPanel.OnShowAsFirstPanel();


        // Runs after every panel's Awake has subscribed, so each panel is sized and placed in its
        // column.
        AbstractMenuPanel.SetGlobalPanelSize(_canvasTransform);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        StartOnChapters = false;

        SceneLoader.OnWillLoadSceneEvent -= OnWillLoadScene;
    }

    protected override void Update()
    {
        base.Update();

        if(_currentPanel == null) return;

        // Same easing factor the panels use for their fade, so the slide, the colour change and
        // the alpha change move together.
        float lerp = LocalDeltaTime * 5;
        
        Vector2 targetPanelPosition = new Vector2(_currentPanel.Column * AbstractMenuPanel.GlobalSize.x * -1, 0);
        Camera.backgroundColor = Color.LerpUnclamped(Camera.backgroundColor, _currentPanel.BackgroundColor, lerp);

        _masterPanel.anchoredPosition = Vector2.LerpUnclamped(_masterPanel.anchoredPosition, targetPanelPosition, lerp);
    }
    
    private void OnWillLoadScene(Scenes scene)
    {
        if(MenuSceneMusic.Instance != null)
        {
            // When another scene starts loading, the menu music fades out if its instance exists.
            MenuSceneMusic.Instance.FadeOut();
        }
    }

	///////////////////////////////////////////////////////////////////////////////////
	// API

    public void SetState(State newState)
    {
        // None is the default back target of panels without one, so ignoring it leaves the current
        // panel unchanged.
        if (newState == State.None)
            return;

        CurrentState = newState;
    }

    private void UpdateCurrentState(State newState)
    {
        _currentState   = newState;
        // Setting the current panel is what switches panels: each one compares itself to
        // _currentPanel through IsPanelActive on its next Update.
        _currentPanel  = GetPanel(_currentState);
    }

    public bool IsPanelActive(AbstractMenuPanel panel)
    {
        return _currentPanel == panel;
    }

    private AbstractMenuPanel GetPanel(State state)
    {
        switch (state)
        {
            // Any value without a case, such as None or a cast integer, logs a warning and falls
            // back to the Home panel.
            default:
                Debug.LogWarning("[MenuScene] Panel State." + state.ToString() + " has not yet been configured");
                return _homePanel;
            case State.Home:
                return _homePanel;
            case State.About:
                return _aboutPanel;
            case State.About_Credits:
                return _aboutCreditsPanel;
            case State.Settings:
                return _settingsPanel;
            case State.Settings_Language:
                return _settingsLanguagePanel;
            case State.Chapters:
                return _chaptersPanel;
        }
    }
}
