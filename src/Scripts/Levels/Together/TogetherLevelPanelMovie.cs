/*
 * Counts conversation minigame interactions into a progress bar. After the required count it tells
 * the game it is complete, hides the bar and finishes the content node one second later.
 */
using Levels.Minigames;
using Levels.Minigames.Conversation;
using System.Collections;
using UnityEngine;

namespace Levels.Together {
	public class TogetherLevelPanelMovie : AbstractTogetherLevelInteractivePanel {

		[Header("Visual Components")]
		[SerializeField]
		MinigameProgressBar _bar;

		[Header("Game")]
		[SerializeField]
		ConversationMinigame _game;

		[SerializeField]
		int _requiredInteractions = 4;

		int _interactions;

		//Lifecycle

		protected override void Awake() {
			base.Awake();
			_game.OnInteractionEvent += OnGameInteraction;
		}

		protected override void Update() {
			base.Update();

			_bar.Value = Mathf.Lerp(_bar.Value, (float)_interactions / (float)_requiredInteractions, LocalDeltaTime * 10f);
		}

		//Events

		void OnGameInteraction() {
			_interactions++;

			// Clamping caps the count at the required value, so the bar's target never exceeds 1.
			_interactions = Mathf.Clamp(_interactions, 0, _requiredInteractions);

			if(_interactions >= _requiredInteractions) {
				StartCoroutine(coroutine_Complete());
				_game.OnComplete();
			}
		}

		//Panel overrides

		protected override void OnPanelStart() {
			base.OnPanelStart();
			StartCoroutine(coroutine_Start());
		}

		//Coroutines

		IEnumerator coroutine_Start() {
			// Waiting one frame defers showing the bar until after the panel start call has
			// returned.
			yield return null;
			_bar.Show();
		}

		IEnumerator coroutine_Complete() {

			yield return WaitForSeconds(0.5f);

			_bar.Hide();

			yield return WaitForSeconds(0.5f);

			CompleteContentNode();
		}
	}
}
