/*
 * Drives the menu's settings panel. Each toggle button flips one flag on the shared
 * SettingsData.Data and then rebuilds every caption, so a caption reads like "Sound: ON". Captions
 * are rebuilt in four cases: once in Awake, on every show, after each toggle, and whenever the I2
 * localization manager raises its localize event. Awake subscribes to that event and OnDestroy
 * removes the subscription. The language button changes the menu state instead of toggling a flag.
 * The vibration row depends on haptic platform support, and the iCloud row is set inactive.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuPanelSettings : AbstractMenuPanel
{
	[Header("Root References")]
	[SerializeField]
	private GameObject _vibrationButtonRoot;

	[SerializeField]
	private GameObject _iCloudButtonRoot;

	[Header("Buttons")]
	[SerializeField]
	private Button _restoreDataButton;

	[SerializeField]
	private Button _languagesButton;

	[SerializeField]
	private Button _musicButton;

	[SerializeField]
	private Button _soundButton;

	[SerializeField]
	private Button _paperButton;

	[SerializeField]
	private Button _vibrationButton;

	[SerializeField]
	private Button _iCloudButton;

	[Header("Dynamic Localization")]
	[SerializeField]
	private Text _restoreDataButtonText;

	[SerializeField]
	private Text _languageButtonText;

	[SerializeField]
	private Text _soundButtonText;

	[SerializeField]
	private Text _musicButtonText;

	[SerializeField]
	private Text _paperEffectText;

	[SerializeField]
	private Text _vibrationText;

	[SerializeField]
	private Text _iCloudText;

	protected override void Awake()
	{
		base.Awake();
		// OnLocalizeEvent is reached through the type, so it is static; the matching removal in
		// OnDestroy stops a destroyed panel from staying subscribed to it.
		I2.Loc.LocalizationManager.OnLocalizeEvent += UpdateDynamicLocalization;
		// Called once right away so the captions already match the current settings and language
		// before the panel is first shown.
		UpdateDynamicLocalization();
		_languagesButton.onClick.AddListener(OnLanguagesButtonPressed);
		_soundButton.onClick.AddListener(OnSoundButtonPressed);
		_musicButton.onClick.AddListener(OnMusicButtonPressed);
		_paperButton.onClick.AddListener(OnPaperButtonPressed);
		_vibrationButton.onClick.AddListener(OnVibrationButtonPressed);
		_iCloudButton.onClick.AddListener(OniCloudButtonPressed);
		SetVibrationButtonVisibility();
		SetiCloudButtonVisibility();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		I2.Loc.LocalizationManager.OnLocalizeEvent -= UpdateDynamicLocalization;
	}

	private void SetVibrationButtonVisibility()
	{
		// The vibration row is active only where HapticFeedback reports platform support;
		// otherwise the whole row object is disabled, not just the button.
		bool active = HapticFeedback.IsPlatformSupported;
		_vibrationButtonRoot.SetActive(active);
	}

	private void SetiCloudButtonVisibility()
	{
		// The iCloud row object is set inactive unconditionally here.
		bool active = false;
		_iCloudButtonRoot.SetActive(active);
	}

	protected override void OnShow()
	{
		base.OnShow();
		// Refreshing on every show makes the captions reflect SettingsData as it stands when the
		// panel appears, not as it was at Awake.
		UpdateDynamicLocalization();
	}

	private void OnLanguagesButtonPressed()
	{
		// Unlike the other buttons, this one changes menu state and leaves SettingsData untouched.
		Menu.SetState(MenuScene.State.Settings_Language);
	}

	private void OnSoundButtonPressed()
	{
		// Each toggle handler flips one flag in place, then redraws all captions; e.g. SfxEnabled
		// true becomes false, and the sound caption then ends in the upper-cased "general/off"
		// translation.
		SettingsData.Data.SfxEnabled = !SettingsData.Data.SfxEnabled;
		UpdateDynamicLocalization();
	}

	private void OnMusicButtonPressed()
	{
		SettingsData.Data.MusicEnabled = !SettingsData.Data.MusicEnabled;
		UpdateDynamicLocalization();
	}

	private void OnPaperButtonPressed()
	{
		SettingsData.Data.PaperEffectEnabled = !SettingsData.Data.PaperEffectEnabled;
		UpdateDynamicLocalization();
	}

	private void OnVibrationButtonPressed()
	{
		SettingsData.Data.VibrationEnabled = !SettingsData.Data.VibrationEnabled;
		UpdateDynamicLocalization();
	}

	private void OniCloudButtonPressed()
	{
		SettingsData.Data.CloudSavesEnabled = !SettingsData.Data.CloudSavesEnabled;
		UpdateDynamicLocalization();
	}

	private void UpdateDynamicLocalization()
	{
		// The restore-data caption's current font is the reference copied onto the language,
		// sound, music and paper captions.
		Font uIFont = _restoreDataButtonText.font;
		// The on/off words are translated and upper-cased once per refresh and shared by all five
		// toggle captions.
		string on = I2.Loc.LocalizationManager.GetTermTranslation("general/on").ToUpper();
		string off = I2.Loc.LocalizationManager.GetTermTranslation("general/off").ToUpper();
		// The language caption always shows the "language/local" term, not a value read from the
		// settings.
		string local = I2.Loc.LocalizationManager.GetTermTranslation("language/local").ToTitleCase();
		_languageButtonText.font = uIFont;
		_soundButtonText.font = uIFont;
		_musicButtonText.font = uIFont;
		_paperEffectText.font = uIFont;
		_languageButtonText.text = I2.Loc.LocalizationManager.GetTermTranslation("general/language").ToTitleCase() + ": " + local;
		_soundButtonText.text = I2.Loc.LocalizationManager.GetTermTranslation("general/sound").ToTitleCase() + ": " + ((SettingsData.Data.SfxEnabled) ? on : off);
		_musicButtonText.text = I2.Loc.LocalizationManager.GetTermTranslation("general/music").ToTitleCase() + ": " + ((SettingsData.Data.MusicEnabled) ? on : off);
		_paperEffectText.text = I2.Loc.LocalizationManager.GetTermTranslation("menu/settings/paper effect").ToTitleCase() + ": " + ((SettingsData.Data.PaperEffectEnabled) ? on : off);
		_vibrationText.text = I2.Loc.LocalizationManager.GetTermTranslation("menu/settings/vibration").ToTitleCase() + ": " + ((SettingsData.Data.VibrationEnabled) ? on : off);
		// This caption's term is not passed through ToTitleCase, so its text appears exactly as
		// translated.
		_iCloudText.text = I2.Loc.LocalizationManager.GetTermTranslation("menu/settings/icloud") + ": " + ((SettingsData.Data.CloudSavesEnabled) ? on : off);
	}
}
