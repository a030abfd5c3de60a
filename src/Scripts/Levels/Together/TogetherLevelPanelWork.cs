/*
 * Counts solved selections from the work minigame into a progress bar that pumps on each solve.
 * Once the required matches are reached it completes the game, hides the bar and completes the
 * content node a second later.
 */
using Levels.Minigames;
using Levels.Minigames.Work;
using System.Collections;
using UnityEngine;

namespace Levels.Together {
	public class TogetherLevelPanelWork : AbstractTogetherLevelInteractivePanel {

		const float BAR_LERP_SPEED = 10f;

		[Header("Visual Components")]
		[SerializeField]
		MinigameProgressBar _bar;

		[Header("Puzzle")]
		[SerializeField]
		int _requiredMatches = 4;

		[SerializeField]
		WorkMinigame _workGame;

		int _matches;

		//Lifecycle

		protected override void Awake() {
			base.Awake();
			_workGame.OnSelectionSolved += OnSelectionSolved;
		}

		protected override void Update() {
			base.Update();
			// The target fraction is matches over required; with 4 required, each solve adds 0.25.
			_bar.Value = Mathf.Lerp(_bar.Value, ((float)_matches / (float)_requiredMatches), LocalDeltaTime * BAR_LERP_SPEED);
		}

		//Panel overrides

		protected override void OnPanelStart() {
			base.OnPanelStart();
			StartCoroutine(coroutine_Start());
		}

		//Callbacks

		void OnSelectionSolved() {
			_matches++;
			_bar.Pump();

			if(_matches >= _requiredMatches) {
				StartCoroutine(coroutine_Complete());
			}
		}

		//Coroutines

		IEnumerator coroutine_Start() {
			// The bar and the game start one frame after the panel starts.
			yield return null;

			_bar.Show();
			_workGame.StartGame();
		}

		IEnumerator coroutine_Complete() {
			_workGame.CompleteGame();

			yield return WaitForSeconds(0.5f);

			_bar.Hide();

			yield return WaitForSeconds(0.5f);

			CompleteContentNode();
		}
	}
}
