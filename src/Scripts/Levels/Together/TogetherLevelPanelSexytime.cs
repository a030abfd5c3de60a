/*
 * Fills a progress bar from drag magnitudes reported by the minigame, drains it whenever input
 * pauses, and completes the content node once the total reaches the maximum.
 */
using Levels.Minigames.Sexytime;
using UnityEngine;

namespace Levels.Together {
	public class TogetherLevelPanelSexytime : AbstractTogetherLevelInteractivePanel {

		const float RETURN_DELAY = 0.2f;

		[Header("Sexytime")]
		[SerializeField]
		Levels.Minigames.MinigameProgressBar _bar;

		[SerializeField]
		SexytimeMinigame _sexytimeGame;

		[SerializeField]
		float _maximumDelta = 30f;

		[SerializeField]
		float _returnTime = 10f;

		bool _isComplete;
		float _lastInteractionTime;
		float _currentDelta;

		//Lifecycle

		protected override void Awake() {
			base.Awake();
			_sexytimeGame.OnInteractionEvent += OnInteraction;
		}

		//Panel override

		protected override void OnPanelStart() {
			base.OnPanelStart();
			_bar.Show();
		}

		//Events

		void OnInteraction(Vector2 normalizedDelta) {
			_lastInteractionTime = Time.time;
			// Magnitudes add up whatever their direction.
			_currentDelta += normalizedDelta.magnitude;
			if(_currentDelta >= _maximumDelta) {
				OnComplete();
			}
		}

		void OnComplete() {
			CompleteContentNode();
			_isComplete = true;
		}

		protected override void Update() {
			base.Update();

			_bar.Value = Mathf.Lerp(_bar.Value, _currentDelta / _maximumDelta, LocalDeltaTime * 10f);

			if(_isComplete) return;

			if(Time.time - _lastInteractionTime > RETURN_DELAY) {
				// After 0.2 seconds without input the total drains by the maximum over return time
				// per second: with 30 and 10 that is 3 units per second, so a full bar empties in
				// 10 seconds.
				_currentDelta -= (_maximumDelta / _returnTime) * LocalDeltaTime;
			}
			_currentDelta = Mathf.Clamp(_currentDelta, 0f, _maximumDelta);
		}
	}
}
