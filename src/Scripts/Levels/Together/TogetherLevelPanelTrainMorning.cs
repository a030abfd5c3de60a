/*
 * Counts texting minigame interactions into a progress bar, and after the required number it
 * completes the game and then the content node. From Awake onward it also keeps scrolling a
 * background image's UV rectangle horizontally.
 */
using Levels.Minigames;
using Levels.Minigames.Texting;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Levels.Together {
	public class TogetherLevelPanelTrainMorning : AbstractTogetherLevelInteractivePanel {

		[Header("Visual Components")]
		[SerializeField]
		MinigameProgressBar _bar;

		[Header("Game")]
		[SerializeField]
		TextingMinigame _game;

		[SerializeField]
		int _requiredInteractions = 3;

		[Header("Tram Visuals")]
		[SerializeField]
		RawImage _backgroundBlur;

		int _interactions;

		//Lifecycle

		protected override void Awake() {
			base.Awake();
			_game.OnInteractionEvent += OnGameInteraction;

			StartCoroutine(coroutine_TramAnimation());
		}

		protected override void Update() {
			base.Update();

			// The bar eases toward interactions over required; with 3 required, 2 interactions
			// give a target of about 0.67.
			_bar.Value = Mathf.Lerp(_bar.Value, (float)_interactions / (float)_requiredInteractions, LocalDeltaTime * 10f);
		}

		//Events

		void OnGameInteraction() {
			_interactions++;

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
			yield return null;
			_bar.Show();
			_game.StartGame();
		}

		IEnumerator coroutine_Complete() {

			yield return WaitForSeconds(0.5f);

			_bar.Hide();

			yield return WaitForSeconds(0.5f);

			CompleteContentNode();
		}

		IEnumerator coroutine_TramAnimation() {
			float offset = 0f;
			while(_backgroundBlur != null) {
				// The offset advances two texture widths per second and wraps into [0,1), so 0.6
				// plus 0.5 becomes 0.1. The loop ends once the image reference is unset or
				// destroyed.
				offset += 2f * LocalDeltaTime;
				offset = Mathf.Repeat(offset, 1f);

				Rect uvRect = new Rect(offset, 0f, 1f, 1f);
				_backgroundBlur.uvRect = uvRect;
				yield return null;
			}
		}
	}
}
