/*
 * Fills a progress bar from the cooking minigame's progress divided by the target, and completes
 * the content node once progress reaches the target, disabling the game's input at that point.
 */
using Levels.Minigames;
using Levels.Minigames.Cooking;
using UnityEngine;

namespace Levels.Together {

	public class TogetherLevelPanelCooking : AbstractTogetherLevelInteractivePanel {

		[Header("Cooking")]
		[SerializeField]
		MinigameProgressBar _bar;

		[SerializeField]
		CookingMinigame _game;

		[SerializeField, Range(0.5f, 10f)]
		float _targetProgress = 5f;

		bool _isComplete;

		//Panel overrides

		protected override void OnPanelStart() {
			base.OnPanelStart();
			_bar.Show();
		}

		protected override void Update() {
			base.Update();

			_bar.Value = Mathf.Lerp(_bar.Value, _game.Progress / _targetProgress, LocalDeltaTime * 10f);

			// The flag makes completion fire once while the bar keeps updating.
			if(_isComplete) return;

			if(_game.Progress >= _targetProgress) {
				_isComplete = true;
				OnComplete();
			}
		}

		void OnComplete() {
			_game.DisableInput();
			CompleteContentNode();
		}
	}
}
