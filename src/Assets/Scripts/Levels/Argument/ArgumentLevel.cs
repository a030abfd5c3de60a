/*
 * Drives the argument level from intro to end. Scrolling the intro to its end starts phase one.
 * Finishing phase one restores the camera background colour and, a second later, starts phase two
 * as the gameplay music's progress rises. The phase-two winner is recorded while the screen fades
 * to the tram, where the gameplay music gives way to the end music. Scrolling the tram to its end
 * starts the flip puzzle on a side chosen by that winner. Completing the argument flip puzzle
 * starts the outro, and the end button completes the level.
 */
using UnityEngine;

using Puzzles.Flip;
using System.Collections;

namespace Levels.Argument {

public class ArgumentLevel : AbstractLevel {

	private const float SCROLL_THRESHOLD = 0.2f;

	[SerializeField] private ArgumentLevelPanelPhaseOne _phaseOne;
	[SerializeField] private ArgumentLevelPanelPhaseTwo _phaseTwo;
	[SerializeField] private CameraRegionComponent _tram;
	[SerializeField] private FlipPuzzle _flipPuzzle;
	[SerializeField] private ArgumentLevelFlipPuzzle _argumentFlipPuzzle;
	[SerializeField] private ContentNode _outro;
	[SerializeField] private NavButton _endLevelButton;

	[SerializeField] private CameraRegionComponent _introCameraRegion;
	[SerializeField] private ContentScroller _introScroller;
	[SerializeField] private ContentScroller _tramScroller;

	[SerializeField] private TouchHint _hintFlip;

	[Header("Audio")]
	[SerializeField] private FMODUnity.StudioEventEmitter _bgmGameplay;
	[SerializeField] private FMODUnity.StudioEventEmitter _bgmEnd;
	[SerializeField] private FMODUnity.StudioEventEmitter _stingEnd;

	private Color _initialCameraColor;
	private Color _endCameraColor;

	private bool _flipPuzzleScrolled;
	private bool _flipPuzzleInteracted;

	/// <summary>
	/// Set only when phase two reports Krish as the winner; it chooses the flip puzzle side and the
	/// hint delay.
	/// </summary>
	private bool _krishWon;

	protected override void Start() {
		base.Start();

		_phaseOne.OnPanelCompleteEvent += OnPhase1Complete;
		_phaseTwo.OnPanelCompleteEvent += OnPhase2Complete;

		_argumentFlipPuzzle.OnFadeToHugEvent += OnFlipFadeToHug;
		_argumentFlipPuzzle.OnPuzzleCompleteEvent += OnFlipPuzzleComplete;
		_flipPuzzle.OnPuzzleCompleteEvent += OnFlorenceFlipPuzzleComplete;


		_introScroller.OnScrolledToEnd += OnPhase1Scrolled;
		_tramScroller.OnScrolledToEnd += OnFlipPuzzleScrolled;

		// Each scroller stops outright once it comes to rest at its end.
		_introScroller.OnRestedOnEnd += _introScroller.StopImmediate;
		_tramScroller.OnRestedOnEnd += _tramScroller.StopImmediate;

		_endLevelButton.OnClickEvent += OnEndLevelButtonPressed;

		// Kept so the camera background can be faded back to this colour after phase one.
		_initialCameraColor = LevelCamera.Instance.Camera.backgroundColor;

		LevelCamera.Instance.SetDelayed(_introCameraRegion.region);
		FrameDelayedCallback(() => {
			// Phase two is switched off one frame after Start and only switched back on when phase
			// one completes.
			_phaseTwo.gameObject.SetActive(false);
		});

	}

	private void OnPhase1Scrolled() {
		_phaseOne.StartActivity();
		_introScroller.SetInput(false);
	}

	private void OnPhase1Complete() {
		StartCoroutine(coroutine_FadeCamera());
		TimeDelayedCallback(1f, () => {
			// Start Music Progress
			TweenValue(0, 1, 2f, Easing.Type.Linear, SetGameplayBgmProgress);

			_phaseTwo.gameObject.SetActive(true);
			_phaseTwo.StartActivity();
		});
	}

	private void OnPhase2Complete(ArgumentLevelPanelPhaseTwo.Player winner) {
		StartCoroutine(coroutine_FadeToTram());

		// End Gameplay BGM
		TweenValue(1, 0, 2f, Easing.Type.Linear, SetGameplayBgmVolume, StartEndBGM);

		if (winner == ArgumentLevelPanelPhaseTwo.Player.Krish) {
			_krishWon = true;
		}
	}

	private void SetGameplayBgmVolume(float value) {
		_bgmGameplay.SetParameter("volume", value);
	}

	private void StartEndBGM() {
		_bgmGameplay.Stop();

		_bgmEnd.Play();
	}

	private void SetGameplayBgmProgress(float value) {
		_bgmGameplay.SetParameter("progress", value);
	}

	private void OnFlipPuzzleScrolled() {
		// Once the Florence flip puzzle has completed, later scroll-to-end events no longer
		// restart it.
		if (_flipPuzzleInteracted) {
			return;
		}

		_tramScroller.SetInput(false);
		// Side value 1 when Krish won, otherwise 0.
		_flipPuzzle.StartPuzzle((FlipPuzzle.Side)(_krishWon ? 1 : 0));

		// Hint delay is 6 seconds, or 10 when Krish won; the hint only plays if the puzzle is
		// still unsolved by then.
		float time = 6;
		if (_krishWon) {
			time = 10;
		}

		TimeDelayedCallback(time, () => {
			if (!_flipPuzzle.IsSolved) {
				_hintFlip.Play();
			}
		});
	}

	private void OnFlorenceFlipPuzzleComplete(AbstractPuzzle puzzle) {
		_hintFlip.Stop();

		_flipPuzzleInteracted = true;
	}

	private void OnFlipFadeToHug() {
		// End music volume goes from 1 to 0 over 0.2 seconds and the music is then stopped, while
		// the sting plays at once.
		TweenValue(1, 0, SCROLL_THRESHOLD, Easing.Type.Linear, SetEndBgmVolume, _bgmEnd.Stop);
		_stingEnd.Play();
	}

	private void SetEndBgmVolume(float value) {
		_bgmEnd.SetParameter("volume", value);
	}

	private void OnFlipPuzzleComplete() {
		_outro.StartNode();
		_tramScroller.SetInput(true);
		// With input re-enabled just before, tram scrolling now ends at the outro's camera region.
		_tramScroller.EndRegion = _outro.CameraRegion;
	}

	private void OnEndLevelButtonPressed() {
		CompleteLevel();
	}

	private IEnumerator coroutine_FadeCamera() {
		var fromColor = LevelCamera.Instance.Camera.backgroundColor;
		yield return Easing.TweenValue(0, 1, 1, Easing.Type.ExpoOut, (float t) => {
			LevelCamera.Instance.Camera.backgroundColor = Color.LerpUnclamped(fromColor, _initialCameraColor, t);
		});
	}

	private IEnumerator coroutine_FadeToTram() {
		// The fader fills over 1 second, the camera jumps to the tram region and the tram content
		// starts while covered, then the fader clears over another second.
		yield return Easing.TweenValue(0, 1, 1, Easing.Type.Linear, LevelUI.Instance.SetFaderAlpha);
		LevelCamera.Instance.Set(_tram.region);
		_tramScroller.SetInput(true);
		_flipPuzzle.ContentNode.StartNode();
		yield return Easing.TweenValue(1, 0, 1, Easing.Type.Linear, LevelUI.Instance.SetFaderAlpha);
	}
}


}
