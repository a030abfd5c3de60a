/*
 * The in-level overlay, with the home button panel, the tip manager, and full-screen fader and
 * crossfader images. The first instance to be enabled becomes Instance, and it gives that up when
 * destroyed. Both the home button and the back action open an exit confirmation, and choosing yes
 * loads the menu scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelUI : AbstractMonoBehaviour {
	public const string PATH = "UI/LevelUI";
	public static LevelUI Instance { get; private set; }

	[Header("Navigation")]
	[SerializeField] private CanvasGroup _navigationPanel;
	[SerializeField] private UINavButton _buttonHome;

	[Header("Tips")]
    [SerializeField] LevelUITipManager _tipManager;


    [Header("Effects")]
	[SerializeField] private Image _faderImage;
	[SerializeField] private RawImage _crossfaderImage;

	private CanvasGroup _faderCanvasGroup;
	private CanvasGroup _crossfaderCanvasGroup;

	private const float MIN_EFFECT_ALPHA = 0.01f;

	public LevelUITipManager TipManager { get {
		return _tipManager;
	} }

    /// <summary>
    /// Static, so it lasts across scenes; it is read only in Awake.
    /// </summary>
    public static bool IsVisible = true;

	#region Monobehaviour
	protected override void OnEnable() {
		base.OnEnable();
		
		if (Instance == null) {
			Instance = this;
		}
	}

	protected override void Awake() {
		base.Awake();

		_faderCanvasGroup = _faderImage.GetComponent<CanvasGroup>();

		_crossfaderCanvasGroup = _crossfaderImage.GetComponent<CanvasGroup>();

		SetFaderAlpha(0.0f);
		SetCrossfaderAlpha(0.0f);

        if (!IsVisible) {
            Debug.LogWarning($"[{nameof(LevelUI)}] {"Home button is NOT visible".Colored(MoreColors.OrangeRed)}");
            _navigationPanel.alpha = 0;
        }

        // Registered here and removed in OnDestroy; the two calls must stay paired.
        GameCore.Instance.RegisterBackAction(OnHomeClicked);
	}

	protected override void Start()
	{
		base.Start();

		_buttonHome.OnClickEvent += OnHomeClicked;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (Instance == this) Instance = null;

        GameCore.Instance.UnregisterBackAction(OnHomeClicked);
	}

	#endregion

	public void HideAndDestroyHomeButton()
	{
		// Destroy takes effect only at the end of the frame, so input is switched off at once.
		_navigationPanel.interactable = false;
		_navigationPanel.blocksRaycasts = false;
		Destroy(_navigationPanel.gameObject);
	}

	public void OnHomeClicked() {

		var dialogueBoxYes = new Systems.DialogueBox.DialogueBoxButton.SetupProperties("general/yes", OnHomeYesClicked);
		var dialogueBoxNo = new Systems.DialogueBox.DialogueBoxButton.SetupProperties("general/no");
        dialogueBoxNo.isBackEvent = true;

        var setupProperties = new Systems.DialogueBox.DialogueBox.SetupProperties("dialogue/exit level");
		DialogueBoxManager.ShowDialogueBox(
			setupProperties,
			dialogueBoxYes, dialogueBoxNo
		);
	}

	private void OnHomeYesClicked()
	{
		// These overrides must be set before LoadScene so that the loading screen fades in over
		// 0.5 s in its default colour.
		RenmelorLoadingScreen.OverrideLoaderFadeInColor = true;
		RenmelorLoadingScreen.OverrideLoaderFadeInTime = true;
		RenmelorLoadingScreen.LoaderFadeInTime = 0.5f;

		RenmelorLoadingScreen.LoaderFadeInColor = RenmelorLoadingScreen.DEFAULT_COLOR_FADE;

		SceneLoader.LoadScene(Scenes.scene_menu);
	}

	public void SetFaderAlpha(float alpha) {
		// The image is switched off at or below an alpha of 0.01, so at 0.005 nothing is drawn.
		_faderImage.enabled = alpha > MIN_EFFECT_ALPHA;
		_faderCanvasGroup.alpha = alpha;
	}

	public void SetFaderColor(Color color) {
		// The image's alpha is forced to 1 because fading is done only through the canvas group.
		_faderImage.color = new Color(color.r, color.g, color.b, 1.0f);
	}

	public void SetCrossfaderAlpha(float alpha) {
		_crossfaderImage.enabled = alpha > MIN_EFFECT_ALPHA;
		_crossfaderCanvasGroup.alpha = alpha;
	}

	public void SetCrossfaderImage(RenderTexture texture) {
		_crossfaderImage.texture = texture;
	}
}
