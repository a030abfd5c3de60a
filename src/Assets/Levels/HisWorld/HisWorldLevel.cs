/*
 * Runs a three-stage jigsaw sequence. A start button fades in one second after the level starts;
 * pressing it advances the content sequence, turns off UI raycasting on the intro and floats the
 * first puzzle's pieces in. Each puzzle's completion event activates the next puzzle and floats
 * its pieces in, and the third puzzle's completion shows the end button and completes the level.
 * While pieces float in, the carried head and body pieces stay hidden. Two seconds later the head
 * appears (and the first puzzle is hidden) after the second puzzle, or the body appears (and the
 * second puzzle is hidden) after the third.
 */
namespace Levels.HisWorld {

  using UnityEngine;
  using System.Collections;
  using Puzzles.Jigsaw;

  public class HisWorldLevel : AbstractLevel {

    [SerializeField]
    private ContentSequence _contentSequence = null;

    [Header("Intro")]
    [SerializeField]
    private ContentNode _intro = null;

    [SerializeField]
    private NavButton _startButton = null;

    [Header("Outro")]
    [SerializeField]
    private NavButton _endButton = null;

    [Header("Puzzles")]
    [SerializeField]
    private JigsawPuzzle _firstPuzzle = null;
    [SerializeField]
    private JigsawPuzzle _secondPuzzle = null;
    [SerializeField]
    private JigsawPuzzle _thirdPuzzle = null;

    [Header("Carried pieces")]
    [SerializeField]
    private JigsawPuzzlePiece _head = null;
    [SerializeField]
    private JigsawPuzzlePiece _body = null;

    protected override void Start() {
      base.Start();

      // Hidden instantly so that the delayed SetState below can animate it into view.
      _startButton.SetStateImmediate(NavButtonState.Hidden);
      _startButton.OnClickEvent += OnStartButtonPressed;
      TimeDelayedCallback(1f, () => {
        _startButton.SetState(NavButtonState.Visible);
      });

      _endButton.SetStateImmediate(NavButtonState.Hidden);
      _endButton.OnClickEvent += OnEndButtonPressed;

      LevelCamera.Instance.SetDelayed(_intro.CameraRegion);
      // Only the first puzzle starts active; the completion handlers wired below activate the
      // others in order.
      _secondPuzzle.gameObject.SetActive(false);
      _thirdPuzzle.gameObject.SetActive(false);
      _firstPuzzle.OnPuzzleCompleteEvent += StartSecondPuzzle;
      _secondPuzzle.OnPuzzleCompleteEvent += StartThirdPuzzle;
      _thirdPuzzle.OnPuzzleCompleteEvent += HandleFinalPuzzleComplete;
    }

    private void ShowHead() {
      _head.gameObject.SetActive(true);
      _firstPuzzle.gameObject.SetActive(false);
    }

    private void ShowBody() {
      _body.gameObject.SetActive(true);
      _secondPuzzle.gameObject.SetActive(false);
    }

    private void StartSecondPuzzle(AbstractPuzzle puzzle) {
      _secondPuzzle.gameObject.SetActive(true);
      StartCoroutine(coroutine_PiecesFloatIn(_secondPuzzle));
    }

    private void StartThirdPuzzle(AbstractPuzzle puzzle) {
      _thirdPuzzle.gameObject.SetActive(true);
      StartCoroutine(coroutine_PiecesFloatIn(_thirdPuzzle));
    }

    private void OnStartButtonPressed() {
      _contentSequence.Next();
      _startButton.SetState(NavButtonState.Hidden);

      // Disabling the intro's GraphicRaycaster stops its UI graphics from receiving pointer input
      // once the sequence has moved past the intro.
      var raycast = _intro.GetComponentInChildren<UnityEngine.UI.GraphicRaycaster>();
      raycast.enabled = false;

      StartCoroutine(coroutine_PiecesFloatIn(_firstPuzzle));
    }

    private void OnEndButtonPressed() {
      
    }

    private void HandleFinalPuzzleComplete(AbstractPuzzle puzzle) {
      _endButton.SetState(NavButtonState.Visible);
      CompleteLevel();
    }

    private IEnumerator coroutine_PiecesFloatIn(JigsawPuzzle puzzle) {
      // Bounds limiting is off while pieces start outside their resting spots, and it is restored
      // after the wait below.
      puzzle.limitPiecesToBounds = false;
      puzzle.Show();

      var pieces = puzzle.Pieces;

      foreach(var piece in pieces) {
        // The carried head and body are hidden here and revealed by ShowHead or ShowBody once the
        // floating-in has finished.
        if (piece == _head || piece == _body) {
          piece.gameObject.SetActive(false);
        } else {
          // The start offset is the unit direction of the piece's local position; a piece at (3,
          // 4, 0) starts offset by (0.6, 0.8, 0) and eases back to zero offset.
          var outPosition = piece.transform.localPosition.normalized;
          piece.PositionOffset = outPosition;
          piece.SetPositionsInstantly();

          var duration = Random.Range(1f, 2f);
          Easing.TweenValue(
            0f, 
            1f,
            duration,
            Easing.Type.CubicOut,
            (t) => {
              piece.PositionOffset = Vector3.Lerp(outPosition, Vector3.zero, t);
            },
            () => {
              piece.PositionOffset = Vector3.zero;
            }
          );
        }
      }

      // Tween durations are at most two seconds, so every piece has settled before bounds limiting
      // is turned back on.
      yield return new WaitForSeconds(2f);

      puzzle.limitPiecesToBounds = true;

      if (puzzle == _secondPuzzle) {
        ShowHead();
      } else if (puzzle == _thirdPuzzle) {
        ShowBody();
      }
    }
  }
}
