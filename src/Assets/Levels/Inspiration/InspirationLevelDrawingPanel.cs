/*
 * Drives the drawing panel's content node. When the node starts, the notepad dream puzzle starts.
 * When that puzzle completes, a coroutine waits one second, shows the nav button and subscribes to
 * its click. Clicking the button raises OnCompleteEvent, which InspirationLevel uses to complete
 * the level.
 */
namespace Levels.Inspiration {

  using Puzzles.Dream;
	using UnityEngine;
	using System.Collections;

	[RequireComponent(typeof(ContentNode))]
	public class InspirationLevelDrawingPanel : AbstractMonoBehaviour {

    [SerializeField]
    private NavButton _navButton = null;

    [Header("Notepad")]
    [SerializeField]
    private DreamPuzzle _notepadPuzzle = null;

    private Vector3 _notepadLocalPosition;

    private ContentNode _contentNode;

    protected override void Awake() {
      base.Awake();

      _contentNode = GetComponent<ContentNode>();
      _contentNode.OnStartEvent += OnNodeStart;

      _notepadPuzzle.OnPuzzleCompleteEvent += OnNotepadPuzzleComplete;

      // Hidden from the start so the button only appears after the notepad puzzle is solved.
      _navButton.SetStateImmediate(NavButtonState.Hidden);
    }

    private void OnNotepadPuzzleComplete(AbstractPuzzle puzzle) {
      StartCoroutine(coroutine_PuzzleComplete());
    }

    private void OnNavButtonClick() {
      // The null check lets a click pass harmlessly when nothing is subscribed.
      if (OnCompleteEvent != null) {
        OnCompleteEvent.Invoke();
      }
    }

    private void OnNodeStart() {
      _notepadPuzzle.StartPuzzle();
    }
    
    private void OnPuzzleComplete(AbstractPuzzle puzzle) {
      StartCoroutine(coroutine_PuzzleComplete());
    }
    
    private IEnumerator coroutine_PuzzleComplete() {
      yield return WaitForSeconds(1f);
      _navButton.SetState(NavButtonState.Visible);
      _navButton.OnClickEvent += OnNavButtonClick;
    }

    public event System.Action OnCompleteEvent;
  }
}
