/*
 * Base for the menu's full-screen panels, which sit side by side in one horizontal strip. Each
 * frame a panel asks its MenuScene, set by Init, whether it is the current panel. It fades its
 * CanvasGroup toward visible or hidden, and on each change it registers or unregisters its back
 * action with GameCore. SetGlobalPanelSize gives every panel subscribed since the last call the
 * canvas size, then places it at its column's offset.
 */
using System;
using RektTransform;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public abstract class AbstractMenuPanel : AbstractMonoBehaviour
{
    /// <summary>
    /// Canvas size from the last SetGlobalPanelSize call. It stays zero until that first call.
    /// </summary>
    public static Vector2 GlobalSize { get; private set; }

    protected MenuScene Menu { get; private set; }

    public RectTransform RectTransform { get { return _rectTransform; } }
    public Color        BackgroundColor { get { return _backgroundColor.Value; } }
    public int          Column          { get { return _column; } }

    [SerializeField]
    private AbstractNavButton   _backButton;
    
    ///////////////////////////////////////////////////////////////////////////////////
    // PRIVATE

    private static readonly Color COLOR_BACKGROUND_DEFAULT  = new Color32(251,249,244, 255);
    private static readonly Color COLOR_BACKGROUND_YELLOW   = new Color32(255,241,  0, 255);

    private RectTransform   _rectTransform      = null;
    private CanvasGroup     _canvasGroup        = null;

    private bool            _isActivePanel      = false;

    [SerializeField]
    [Range(0,2)]
    private int             _column             = 1;

    [SerializeField]
    private OverridableColor _backgroundColor   = COLOR_BACKGROUND_DEFAULT;

    [Header("Navigation")]
    [SerializeField]
    private MenuScene.State _previousPanel = MenuScene.State.None;

    /// <summary>
    /// Panels subscribe in Awake. SetGlobalPanelSize raises the event once and then clears it, so
    /// each subscriber is sized on only one call.
    /// </summary>
    protected static event Action OnSetGlobalSizeEvent = null;
	///////////////////////////////////////////////////////////////////////////////////
	// COMMANDS

    public static void SetGlobalPanelSize(RectTransform canvasTransform)
    {
        GlobalSize = canvasTransform.GetSize();

        if(OnSetGlobalSizeEvent != null)
        {
            OnSetGlobalSizeEvent();
        }

        OnSetGlobalSizeEvent = null;
    }

    ///////////////////////////////////////////////////////////////////////////////////
    // MONOBEHAVIOUR

    protected override void Awake()
    {
        base.Awake();

        _rectTransform  = GetComponent<RectTransform>();
        _canvasGroup    = GetComponent<CanvasGroup>();

        // Panels start fully transparent and fade in only once they become the active panel.
        _canvasGroup.alpha = 0.0f;

        OnSetGlobalSizeEvent += OnSetGlobalSize;

        if(_backButton != null)
        {
            _backButton.OnClickEvent += OnBackButtonClicked;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        GameCore.Instance.UnregisterBackAction(OnBackButtonClicked);
    }

	protected override void Update()
    {
        base.Update();

        bool wasActivePanel = _isActivePanel;
        // Menu must be set through Init before the first Update.
        _isActivePanel = Menu.IsPanelActive(this);

        if(wasActivePanel != _isActivePanel)
        {
            if(_isActivePanel)
            {
                HandleShow();
            } 
            else 
            {
                HandleHide();
            }
        }
        
        _canvasGroup.interactable   = _isActivePanel;
        _canvasGroup.blocksRaycasts = _isActivePanel;

        // The factor is the frame's LocalDeltaTime times 5. At about 0.0167 per frame it is about
        // 0.083, so each frame closes roughly 8% of the gap to the target alpha.
        float lerp = LocalDeltaTime * 5;
        _canvasGroup.alpha = Mathf.LerpUnclamped(_canvasGroup.alpha, _isActivePanel ? 1f : 0f, lerp);
	}
    
	///////////////////////////////////////////////////////////////////////////////////
	// API

    public void Init(MenuScene menu)
    {
        // Keep GameObjects active for optimisation
        gameObject.SetActive(true);

        Menu = menu;
    }

    ///////////////////////////////////////////////////////////////////////////////////
    // PRIVATE

    private void OnBackButtonClicked()
    {
        // None means the panel has no back target, so the back button and back action do nothing.
        if(_previousPanel == MenuScene.State.None) return;

        Menu.SetState(_previousPanel);
    }

    private void HandleShow()
    {
        GameCore.Instance.RegisterBackAction(OnBackButtonClicked);

        OnShow();
    }

	private void HandleHide()
    {
        GameCore.Instance.UnregisterBackAction(OnBackButtonClicked);

		OnHide();
	}

    private void OnSetGlobalSize()
    {
        _rectTransform.SetAnchors(Anchors.BottomLeft);
        _rectTransform.pivot = new Vector2(0, 0);
        _rectTransform.SetSize(GlobalSize);
        // Column picks the slot in the strip. With a width of 1080 and column 2, the panel's left
        // edge is at x = 2160.
        _rectTransform.anchoredPosition = new Vector2(Column * GlobalSize.x, 0);
    }

    ///////////////////////////////////////////////////////////////////////////////////
    // OVERRIDES

    public virtual void OnShowAsFirstPanel(){}

    protected virtual void OnShow(){}

    protected virtual void OnHide(){}
}
