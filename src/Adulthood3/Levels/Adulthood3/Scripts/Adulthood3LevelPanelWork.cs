/*
 * Runs the work minigame inside an Adulthood3 panel and tracks its progress on a bar. When the
 * panel starts, it waits one frame, shows the bar and starts the game. Each solved selection
 * raises a match count that Update eases the bar toward. Reaching the required count completes the
 * game, hides the bar and completes the content node, half a second apart each. Game interactions
 * play a typing sound and flash a typing overlay.
 */
using UnityEngine;
using System.Collections;
using Levels.Minigames;
using Levels.Minigames.Work;

namespace Levels.Adulthood3 {

public class Adulthood3LevelPanelWork : AbstractAdulthood3LevelInteractivePanel {

	private const float BAR_LERP_SPEED = 10f;

	#region Variables
	[Header("Game")]
	[SerializeField] private MinigameProgressBar _bar;
	[SerializeField] private WorkMinigame _workGame;

	[Header("Visual Components")]
	[SerializeField] private CanvasGroup _typingCanvasGroup;

	[Header("Audio")]
	[SerializeField] private FMODUnity.StudioEventEmitter _sfxTyping;

	/// <summary>
	/// Number of solved selections that finishes the panel; the bar's target is _matches divided by
	/// this.
	/// </summary>
	[SerializeField] private int _requiredMatches = 4;
	private int _matches;

	#endregion Variables

	#region Initialization
	protected override void Awake() {
		base.Awake();

		_workGame.OnSelectionSolved += OnSelectionSolved;
		_workGame.OnInteractionEvent += OnInteraction;

		_typingCanvasGroup.alpha = 0;
	}
	#endregion Initialization

	#region Input
	private void OnInteraction() {
		_sfxTyping.Play();

		// The overlay shows for 0.3 seconds per interaction, then the delayed callback hides it
		// again.
		_typingCanvasGroup.alpha = 1;
		TimeDelayedCallback(0.3f, () => {
			_typingCanvasGroup.alpha = 0;
		});
	}
	#endregion Input

	#region Animation
	protected override void Update() {
		base.Update();

		// Eases toward the solved fraction instead of jumping: with 2 of 4 matches the target is
		// 0.5, closed by a factor of LocalDeltaTime times 10 each frame.
		_bar.Value = Mathf.Lerp(_bar.Value, (float) _matches / _requiredMatches, LocalDeltaTime * BAR_LERP_SPEED);
	}
	#endregion Animation

	#region Workflow
	protected override void OnPanelStart() {
		base.OnPanelStart();

		StartCoroutine(coroutine_Start());
	}

	private void OnSelectionSolved() {
		_matches++;
		_bar.Pump();
		if (_matches >= _requiredMatches) {
			StartCoroutine(coroutine_Complete());
		}
	}

	private IEnumerator coroutine_Start() {
		// Waits one frame before showing the bar and starting the game.
		yield return null;
		_bar.Show();
		_workGame.StartGame();
	}

	private IEnumerator coroutine_Complete() {
		_workGame.CompleteGame();

		yield return WaitForSeconds(0.5f);
		_bar.Hide();

		yield return WaitForSeconds(0.5f);
		CompleteContentNode();
	}
	#endregion Workflow
}


}
