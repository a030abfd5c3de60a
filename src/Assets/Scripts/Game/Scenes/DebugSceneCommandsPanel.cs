/*
 * Debug panel whose buttons mark every level complete, reset player data, toggle the level UI's
 * visibility and return to the menu. Its label shows the current UI visibility, in green or
 * orange-red, and is refreshed in Awake and after each toggle.
 */
using UnityEngine;
using UnityEngine.UI;


//#########################################################################################################
//#########################################################################################################
public class DebugSceneCommandsPanel : AbstractMonoBehaviour
{
	//------COMPONENTS--------------------------------------------------------------------------------------
	[SerializeField] UISimpleButton _unlockLevelsButton;
	[SerializeField] UISimpleButton _resetDataButton;
	[SerializeField] UISimpleButton _toggleUiButton;
	[SerializeField] AbstractNavButton _exitButton;

	[Space(10)]
	[SerializeField] Text _toggleUiText;


	//------METHODS-----------------------------------------------------------------------------------------    
	protected override void Awake()
	{
		base.Awake();
		GameCore.Init();

		_unlockLevelsButton.OnClickEvent += UnlockLevels;
		_resetDataButton.OnClickEvent += ResetData;
		_toggleUiButton.OnClickEvent += OnToggleUI;
		_exitButton.OnClickEvent += OnReturnToMenuPressed;

		UpdateToggleUiText();
	}


	void UpdateToggleUiText()
	{
		string txt = "Toggle UI Visibility     (";

		// LevelUI.IsVisible is read through the type, so the label reflects the shared visibility
		// flag and not anything held by this panel.
		txt += LevelUI.IsVisible ? "Visible".Colored(MoreColors.LawnGreen) : "Hidden".Colored(MoreColors.OrangeRed);
		txt += ")";

		_toggleUiText.text = txt;
	}

	private void UnlockLevels()
	{
		foreach(LevelManagerLevel levelManagerLevel in LevelManager.Instance.Levels)
		{
			// Marks each level listed by the LevelManager instance as complete in player data.
			PlayerData.Data.SetLevelComplete(levelManagerLevel.LevelID);
		}
	}


	private void ResetData()
	{
		PlayerData.ResetData();
	}


	void OnToggleUI()
	{
		LevelUI.IsVisible = !LevelUI.IsVisible;
		// The label is refreshed right after the flip so it always matches the new state.
		UpdateToggleUiText();
	}


	void OnReturnToMenuPressed()
	{
		SceneLoader.LoadScene(Scenes.scene_menu);
	}

}
