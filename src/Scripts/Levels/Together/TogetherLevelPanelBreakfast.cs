/*
 * Runs the breakfast panel by turning the food minigame's events into progress bar and character
 * animation updates, and completes the content node after the game reports completion. Each food
 * interaction pumps the bar and raises the count the bar eases toward, while one animator gets a
 * drinking or eating trigger. A second animator plays eating at random 2 to 4 second intervals for
 * as long as the panel exists.
 */
using Levels.Minigames;
using Levels.Minigames.Food;
using System;
using System.Collections;
using UnityEngine;

namespace Levels.Together {

	public class TogetherLevelPanelBreakfast : AbstractTogetherLevelInteractivePanel {

		const string EATING_TRIGGER_PROPERTY = "Eating";
		const string DRINKING_TRIGGER_PROPERTY = "Drinking";
		const string COFFEE_FOOD_TAG = "Coffee";
		const float BAR_LERP_SPEED = 10f;

		[Header("Visual Elements")]
		[SerializeField]
		MinigameProgressBar _bar;

		[SerializeField]
		FoodMinigame _game;

		[SerializeField]
		Animator _florenceAnimator;

		[SerializeField]
		Animator _krishAnimator;

		int _totalInteractionCount;
		int _interactionCount;

		//Lifecycle

		protected override void Awake() {
			base.Awake();
			_game.OnCompleteEvent += OnComplete;
			_game.OnFoodInteractionEvent += OnFoodInteraction;
		}

		protected override void Start() {
			base.Start();
			_totalInteractionCount = _game.TotalInteractionCount;

			StartCoroutine(coroutine_KrishEatAnimation());
		}

		protected override void Update() {
			base.Update();
			// The bar eases each frame toward interactions over total; with 3 of 12 done the
			// target is 0.25.
			_bar.Value = Mathf.Lerp(_bar.Value, ((float)_interactionCount / (float)_totalInteractionCount), LocalDeltaTime * BAR_LERP_SPEED);
		}

		//Panel overrides

		protected override void OnPanelStart() {
			base.OnPanelStart();
			StartCoroutine(coroutine_Start());
		}

		//Events

		void OnComplete() {
			StartCoroutine(coroutine_Complete());
		}

		void OnFoodInteraction(FoodMinigameItem item) {
			_bar.Pump();
			_interactionCount++;
			// Items are matched by GameObject name, so only an object named exactly Coffee
			// triggers drinking.
			if(item.gameObject.name == COFFEE_FOOD_TAG) {
				_florenceAnimator.SetTrigger(DRINKING_TRIGGER_PROPERTY);
			} else {
				_florenceAnimator.SetTrigger(EATING_TRIGGER_PROPERTY);
			}
		}

		//Coroutines

		IEnumerator coroutine_Start() {
			yield return null;

			_bar.Show();
			_game.StartGame();
		}

		IEnumerator coroutine_Complete() {
			_game.CompleteGame();

			// The two half-second waits let the bar hide before the node completes.
			yield return WaitForSeconds(0.5f);

			_bar.Hide();

			yield return WaitForSeconds(0.5f);

			CompleteContentNode();
		}

		IEnumerator coroutine_KrishEatAnimation() {
			while(true) {
				yield return new WaitForSeconds(UnityEngine.Random.Range(2f, 4f));
				_krishAnimator.SetTrigger(EATING_TRIGGER_PROPERTY);
			}
		}
	}
}
