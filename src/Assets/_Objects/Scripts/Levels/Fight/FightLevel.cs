/*
 * Runs the fight level as a chain of events. Scrolling to the end starts phase one, and phase
 * one's completion unlocks phase two. Phase two's end fades to the Florence midtro, which fades to
 * the Krish midtro, which fades to the jigsaw puzzle. Finishing the puzzle reveals the end-level
 * button. Each transition is a coroutine that tweens the level fader's alpha, moves the camera
 * while the screen is covered, and then starts the next node. The music follows the same chain:
 * parameters on the gameplay emitter are tweened before the level switches to the end emitter.
 */
using UnityEngine;
using System.Collections;

namespace Levels.Fight
{
	public class FightLevel : AbstractLevel
	{
		[SerializeField] ContentScroller _scroller;
		[SerializeField] FightLevelPanelPhaseOne _phaseOne;
		[SerializeField] FightLevelPanelPhaseTwo _phaseTwo;
		[SerializeField] ContentNode _midtroFlorence;
		[SerializeField] ContentNode _midtroKrish;
		[SerializeField] FightLevelCompoundPuzzle _jigsawPuzzle;
		[SerializeField] NavButton _endLevelButton;
		[SerializeField] CameraRegionComponent _introCameraRegion;
		[Header("Audio")]
		[SerializeField] FMODUnity.StudioEventEmitter _bgmGameplay;
		[SerializeField] FMODUnity.StudioEventEmitter _bgmEnd;
		[SerializeField] Color _cameraClearColorAtEnd = Color.black;


		protected override void Start()
		{
			base.Start();

			_scroller.OnScrolledToEnd 	+= OnNodeScrolled;
			// When the scroller comes to rest at its end, it is stopped outright.
			_scroller.OnRestedOnEnd 	+= _scroller.StopImmediate;
			_endLevelButton.OnClickEvent += OnEndLevelButtonPressed;
			_phaseOne.OnPanelCompleteEvent += OnPhaseOneComplete;
			_phaseTwo.OnPanelCompleteEvent += OnPhaseTwoComplete;
			_midtroFlorence.OnCompleteEvent += OnMidtroFlorenceComplete;
			_midtroKrish.OnCompleteEvent += OnMidtroKrishComplete;
			_jigsawPuzzle.OnPuzzleCompleteEvent += OnJigsawPuzzleComplete;

			LevelCamera.Instance.SetDelayed(_introCameraRegion.region);

			// Phase two is hidden on a later frame rather than here, so it stays active through
			// the first frame; OnPhaseOneComplete activates it again.
			FrameDelayedCallback(() => 
			{
				_phaseTwo.gameObject.SetActive(false);
			});

			// Dragging on the puzzle stays off until coroutine_FadeToPuzzle has moved the camera
			// onto it.
			_jigsawPuzzle.DisableInput();

			_endLevelButton.SetStateImmediate(NavButtonState.Hidden);
		}

		private void OnEndLevelButtonPressed()
		{
			CompleteLevel();
		}

		private void OnNodeScrolled()
		{
			_phaseOne.StartActivity();
			// Stop the scrolling
			_scroller.SetInput(false);
		}

		private void OnPhaseOneComplete()
		{
			_phaseTwo.gameObject.SetActive(true);
			_phaseTwo.StartActivity();

			// Ramps the gameplay music's "progress" parameter from 0 to 1 over 4 seconds.
			TweenValue(0f, 1f, 4f, Easing.Type.Linear, SetGameplayBgmProgress);
		}

		private void OnPhaseTwoComplete(FightLevelPanelPhaseTwo.Player winner)
		{
			StartCoroutine(coroutine_FadeToNode(2f, 1f, _midtroFlorence));
			// Fades the gameplay music's volume to 0 over 3 seconds and then calls StartEndBGM,
			// while the screen fades to the Florence midtro.
			TweenValue(1f, 0f, 3f, Easing.Type.Linear, SetGameplayBgmVolume, StartEndBGM);
		}

		private void OnMidtroFlorenceComplete()
		{
			StartCoroutine(coroutine_FadeToNode(1f, 0f, _midtroKrish));
		}

		private void OnMidtroKrishComplete()
		{
			StartCoroutine(coroutine_FadeToPuzzle());
		}

		private void OnJigsawPuzzleComplete(AbstractPuzzle puzzle)
		{
			// The end button appears one second after the puzzle completes, and pressing it calls
			// CompleteLevel.
			TimeDelayedCallback(1f, () => 
			{
				_endLevelButton.SetState(NavButtonState.Visible);
			});
		}

		///////////
		// AUDIO //
		///////////
		private void SetGameplayBgmVolume(float value)
		{
			_bgmGameplay.SetParameter("volume", value);
		}

		private void StartEndBGM()
		{
			_bgmGameplay.Stop();
			_bgmEnd.Play();
		}

		private void SetGameplayBgmProgress(float value)
		{
			_bgmGameplay.SetParameter("progress", value);
		}

		/////////////
		// ROUTINE //
		/////////////
		private IEnumerator coroutine_FadeToNode(float time, float wait, ContentNode node)
		{
			// FADE OUT
			yield return Easing.TweenValue(0f, 1f, time, Easing.Type.Linear, LevelUI.Instance.SetFaderAlpha);
			// For the Florence call (2, 1) the node starts 5 seconds in: 2 seconds fading out, 1
			// second held covered, 2 seconds fading in. The Krish call (1, 0) takes 2 seconds.
			yield return new WaitForSeconds(wait);
			// BUMP THE CAMERA
			LevelCamera.Instance.Set(node.CameraRegion);

			// FADE IN
			yield return Easing.TweenValue(1f, 0f, time, Easing.Type.Linear, LevelUI.Instance.SetFaderAlpha);

			// START THE NODE
			node.StartNode();
		}

		private IEnumerator coroutine_FadeToPuzzle()
		{
			// FADE OUT
			yield return Easing.TweenValue(0f, 1f, 2f, Easing.Type.Linear, LevelUI.Instance.SetFaderAlpha);

			// DO THE CAMERA STUFF NOW
			LevelCamera.Instance.Set(_jigsawPuzzle.CameraRegion);
			// The puzzle is viewed with an orthographic camera and a fixed clear colour, set while
			// the fader fully covers the screen.
			LevelCamera.Instance.Camera.orthographic = true;
            LevelCamera.Instance.Camera.backgroundColor = _cameraClearColorAtEnd;

			yield return new WaitForSeconds(1f);

			// Input is enabled and the node started while the screen is still covered, so the
			// puzzle is live during the 2-second fade-in.
			_jigsawPuzzle.EnableInput();
			_jigsawPuzzle.ContentNode.StartNode();

			yield return Easing.TweenValue(1f, 0f, 2f, Easing.Type.Linear, LevelUI.Instance.SetFaderAlpha);
		}

	}
}
