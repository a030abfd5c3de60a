/*
 * A note that drifts along x in step with the puzzle's progress value (`_puzzle._currentPosition *
 * _puzzle._moveDistance`). It starts `_floatInDistance` to the right of its placed position. Once
 * progress comes within `_thresholdOffset` of its placed x, it eases to that x and then follows
 * progress, but never moves left of it. The whole time it bobs up and down on a sine wave. Tapping
 * it reports to the puzzle, switches off touch and collision, and shrinks the note away.
 */
using System.Collections;
using UnityEngine;

namespace Puzzles.NoteStream {
  [RequireComponent(typeof(Touchable))]
  public class NoteStreamPuzzleNote : AbstractMonoBehaviour {
    //Fields in the inspector
    [SerializeField] private Transform _note;

    /// <inheritdoc cref="Touchable"/>
    internal Touchable _touchable;

    private Vector2 _initialPosition;
    private NoteStreamPuzzle _puzzle;

    private bool _showing;
    private float _targetPosition;
    private float _currentPosition;

    [Header("Animation properties")]
    [SerializeField] private float _animationMagnitude = 0.03f;
    [SerializeField] private float _animationFrequency = 1.0f;

    [Header("Spawn properties")]
    [SerializeField] private float _thresholdOffset = 2f;
    [SerializeField] private float _floatInTime = 0.5f;
    [SerializeField] private float _floatInDistance = 1f;
    [SerializeField] private Easing.Type _floatInEase = Easing.Type.QuadOut;

    [Header("Catchup properties")]
    [SerializeField] private float _catchupSmoothing = 1f;

    /// <inheritdoc cref="MonoBehaviour.Awake"/>
    protected override void Awake() {
      base.Awake();

      // Puzzle reference:
      _puzzle = GetComponentInParent<NoteStreamPuzzle>();
      _initialPosition = transform.localPosition;

      // Touch events:
      _touchable = GetComponent<Touchable>();
      _touchable.OnTapEvent += OnTap;
    }

    /// <inheritdoc cref="MonoBehaviour.Start"/>
    protected override void Start() {
      base.Start();
      // The note is parked to the right of its placed x before it is shown. For example, placed x
      // 3 and distance 1 give 4, so it eases leftward once it starts showing.
      _targetPosition = _initialPosition.x + _floatInDistance;
      _currentPosition = _targetPosition;
    }

    private void OnTap(TouchInfo touch) {
      // The puzzle is already notified inside `StartCoroutine`, because a coroutine runs
      // synchronously up to its first yield. The Collider2D is disabled only after that.
      _touchable.enabled = false;
      StartCoroutine(Coroutine_OnTap());
      GetComponent<Collider2D>().enabled = false;
    }

    /// <inheritdoc cref="MonoBehaviour.Update"/>
    protected override void Update() {
      base.Update();

      // This fires once, because `_showing` never resets. For example, placed x 5 and threshold 2
      // need progress above 3, so 3.1 passes.
      if (!_showing && _puzzle.Started && _puzzle._currentPosition * _puzzle._moveDistance >
            _initialPosition.x - _thresholdOffset) {
        _targetPosition = _initialPosition.x;
        _showing = true;
      }

      if (_showing) {
        // Max holds the note at its placed x until progress passes it, then carries it along with
        // progress.
        _targetPosition = Mathf.Max(_puzzle._currentPosition * _puzzle._moveDistance, _initialPosition.x);
      }

      // The note moves a `deltaTime * _catchupSmoothing` fraction of the remaining gap each frame.
      // At 60 fps with smoothing 1, that is about 1/60 of the gap, so it approaches the target
      // without snapping.
      _currentPosition = Mathf.Lerp(_currentPosition, _targetPosition,
        Time.deltaTime * _catchupSmoothing);

      // x comes entirely from the eased value. y is the placed y plus a sine of amplitude
      // `_animationMagnitude`.
      transform.SetLocalPosition(
        x: _currentPosition,
        y: _initialPosition.y + Mathf.Sin(Time.time * _animationFrequency) * _animationMagnitude
      );
    }

    private IEnumerator Coroutine_OnTap() {
      _puzzle.NoteTapped();

      // Scale goes to zero over 0.5 s, and `doNotModifyZ` leaves z scale as it is.
      yield return
        _note.TweenScale(_note.localScale, Vector3.zero, 0.5f, Easing.Type.QuadOut, doNotModifyZ: true);
    }
  }
}
