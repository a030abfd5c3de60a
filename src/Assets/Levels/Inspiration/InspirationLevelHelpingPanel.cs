/*
 * Sequences the helping panel. When its content node starts, scroll input is enabled, the
 * background music starts and its volume parameter ramps from 0 to 1 over one second. Reaching the
 * scroll end starts the push puzzle and turns scrolling off, and resting on the end stops the
 * scroller at once. One second after the puzzle completes, the hidden nav button is shown.
 * Clicking it completes the node and ramps the music's progress parameter from 0 to 1 over one
 * second.
 */
namespace Levels.Inspiration {

  using Puzzles.Push;
	using UnityEngine;
	using System.Collections;
  using FMODUnity;

  [RequireComponent(typeof(ContentNode))]
  public class InspirationLevelHelpingPanel : AbstractMonoBehaviour {

    private const string PROGRESS_PROPERTY = "progress";
    private const string VOLUME_PROPERTY = "volume";

    [SerializeField]
    private ContentScroller _scroller = null;
    [SerializeField]
    private NavButton _navButton = null;
    [SerializeField]
    private PushPuzzle _pushPuzzle = null;

    [SerializeField]
    private StudioEventEmitter _bgm = null;

    private Vector3 _bubbleBoilScale;
    private Vector3 _bubbleBigScale;
    private Vector3 _puzzleLocalPosition;
    private Vector3 _lastFrameLocalPosition;

    private ContentNode _contentNode;

    protected override void Awake() {
      base.Awake();

      _contentNode = GetComponent<ContentNode>();
      _contentNode.OnStartEvent += OnNodeStart;

      _pushPuzzle.OnPuzzleCompleteEvent += OnPuzzleComplete;
      _scroller.OnScrolledToEnd += OnNodeScrolled;
      // StopImmediate itself is the handler, so the scroller halts as soon as it rests at the end.
      _scroller.OnRestedOnEnd += _scroller.StopImmediate;

      _navButton.SetStateImmediate(NavButtonState.Hidden);
      _navButton.OnClickEvent += OnNavButtonClick;
    }

    private void OnNodeScrolled() {
      _pushPuzzle.StartPuzzle();
      _scroller.SetInput(false);
    }

    private void OnNavButtonClick() {
      _scroller.SetInput(false);
      _contentNode.CompleteNode();

      Easing.TweenValue(
        0f,
        1f,
        1f,
        Easing.Type.Linear,
        SetBGMProgress
      );
    }

    private void OnNodeStart() {
      _scroller.SetInput(true);

      _bgm.Play();

      Easing.TweenValue(
        0f,
        1f,
        1f,
        Easing.Type.Linear,
        SetBGMVolume
      );
    }

    private void SetBGMVolume(float value) {
      _bgm.SetParameter(VOLUME_PROPERTY, value);
    }
    
    private void SetBGMProgress(float value) {
      _bgm.SetParameter(PROGRESS_PROPERTY, value);
    }

    private void OnPuzzleComplete(AbstractPuzzle puzzle) {
      StartCoroutine(coroutine_PuzzleComplete());
    }

    private IEnumerator coroutine_PuzzleComplete() {
      yield return WaitForSeconds(1f);
      _navButton.SetState(NavButtonState.Visible);
    }
  }
}
