/*
 * Steps the camera through an ordered list of puzzles. Only the active puzzle is enabled, and only
 * while the player is viewing it. The player can swipe horizontally to look back at earlier
 * puzzles, but never past the active one. When a puzzle reports completion, the active index
 * advances. If the next puzzle frames a different region, the camera waits and then tweens there.
 * Three indices are kept: active (the puzzle to solve), viewing (the one the camera rests on) and
 * next viewing (the swipe target). Update either blends between the viewing and next-viewing
 * regions by drag distance or eases back to the viewing region.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Utility;

/// <summary>
/// Runs a sequence of puzzles.
/// </summary>
public class LevelPuzzleSequence : AbstractMonoBehaviour
{
    /// <summary>
    /// Holds puzzle property data for the level puzzle sequence.
    /// </summary>
    [System.Serializable]
    public class PuzzleProperties
    {
        public AbstractPuzzle puzzle;

        public static PuzzleProperties ToPuzzleProperty(AbstractPuzzle puzzle)
        {
            return new PuzzleProperties() { puzzle = puzzle };
        }
    }

    public enum State
    {
        Active,
        Animating
    }

    /// <summary>
    /// Scales the per-frame Approach factor. At 60 fps, 1/60 × 10 closes about 17% of the remaining
    /// gap each frame.
    /// </summary>
    private const float CAMERA_SPEED = 10f;

    [SerializeField]
    private LevelCamera _levelCamera;

    [Space(height: 10f)]
    [SerializeField]
    private PuzzleProperties[] _puzzles;
    public PuzzleProperties[] Puzzles
    {
        get
        {
            return _puzzles;
        }
        set
        {
            _puzzles = value;
        }
    }

    public LevelCamera LevelCamera
    {
        get
        {
            return _levelCamera;
        }
        set
        {
            _levelCamera = value;
        }
    }

    public AbstractPuzzle ViewingPuzzle
    {
        get
        {
            ValidateViewing();
            return _puzzles[_viewingPuzzle].puzzle;
        }
    }

    /// <summary>
    /// The setter stores the raw value. It is clamped only on the next read.
    /// </summary>
    public int ViewingPuzzleIndex
    {
        get
        {
            ValidateViewing();
            return _viewingPuzzle;
        }
        set
        {
            _viewingPuzzle = value;
        }
    }

    public AbstractPuzzle ActivePuzzle
    {
        get
        {
            ValidateActive();
            return _puzzles[_activePuzzle].puzzle;
        }
    }

    public int ActivePuzzleIndex
    {
        get
        {
            ValidateActive();
            return _activePuzzle;
        }
    }

    public AbstractPuzzle NextViewingPuzzle
    {
        get
        {
            ValidateNextViewing();
            return _puzzles[_nextViewingPuzzle].puzzle;
        }
    }

    public int NextViewingPuzzleIndex
    {
        get
        {
            ValidateNextViewing();
            return _nextViewingPuzzle;
        }
        set
        {
            _nextViewingPuzzle = value;
        }
    }

    private void ValidateViewing()
    {
        // Clamps to a valid array index. With 3 puzzles, a stored 5 reads as 2.
        _viewingPuzzle = Mathf.Clamp(_viewingPuzzle, 0, _puzzles.Length - 1);
    }

    private void ValidateNextViewing()
    {
        _nextViewingPuzzle = Mathf.Clamp(_nextViewingPuzzle, 0, _puzzles.Length - 1);
    }

    private void ValidateActive()
    {
        _activePuzzle = Mathf.Clamp(_activePuzzle, 0, _puzzles.Length - 1);
    }

    private State _state;

    [SerializeField]
    private bool _setCameraOnStart = true;

    [Space(height: 10f)]
    [SerializeField]
    private bool _automaticallyProgress = true;

    [SerializeField]
    private bool        _allowInput = true;

    [SerializeField]
    private float       _progressDelay = 2f;

    [SerializeField]
    private Easing.Type _progressEase = Easing.Type.ExpoOut;

    [SerializeField]
    private float       _progressTime = 0.7f;

    private bool _dragging;
    private float _dragAmount;

    private int _activePuzzle;
    private int _viewingPuzzle;
    private int _nextViewingPuzzle;

    protected override void Start()
    {
        base.Start();

        if (_setCameraOnStart)
        {
            // Uses LevelCamera.Instance rather than the serialized _levelCamera, and skips the
            // snap if the first puzzle or its region is missing.
            if (_puzzles.Length > 0 && _puzzles[0].puzzle != null && _puzzles[0].puzzle.CameraRegion != null)
            {
                LevelCamera.Instance.Set(_puzzles[0].puzzle.CameraRegion);
            }
        }
        
        TouchInputManager.Instance.OnDragBeginEvent += OnDragBegin;
        TouchInputManager.Instance.OnDragEvent += OnDrag;
        TouchInputManager.Instance.OnDragEndEvent += OnDragEnd;

        // One frame later, subscribes to every puzzle's completion and disables them all. Update
        // then re-enables the active puzzle while it is being viewed.
        FrameDelayedCallback(1, () =>
        {
            foreach (var property in _puzzles)
            {
                property.puzzle.OnPuzzleCompleteEvent += OnPuzzleComplete;
                property.puzzle.enabled = false;
            }
        });
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (TouchInputManager.Instance == null)
            return;

        TouchInputManager.Instance.OnDragBeginEvent -= OnDragBegin;
        TouchInputManager.Instance.OnDragEvent -= OnDrag;
        TouchInputManager.Instance.OnDragEndEvent -= OnDragEnd;
    }

    protected override void Update()
    {
        base.Update();

        // While Animating, the completion coroutine owns the camera, so no input or easing happens
        // here.
        if (_state != State.Active)
            return;

        // Overrides any other enabled state each frame, so the active puzzle accepts play only
        // when the camera is on it.
        ActivePuzzle.enabled = _viewingPuzzle == _activePuzzle;
        if (_dragging)
        {
            // For example, a full dragAmount of 4 (a full screen width) blends completely into the
            // next region, and 1 blends a quarter of the way.
            var lerp = Mathf.Abs(_dragAmount) / 4f;
            _levelCamera.Lerp(ViewingPuzzle.CameraRegion, NextViewingPuzzle.CameraRegion, lerp);
        }
        else
        {
            _levelCamera.Approach(ViewingPuzzle.CameraRegion, LocalDeltaTime * CAMERA_SPEED);
        }
    }

    private void OnDragBegin(TouchInfo touch)
    {
        if (!_allowInput)
            return;

        if (_state != State.Active)
            return;

        // Only a touch with no target starts a swipe.
        if (touch.target != null)
            return;

        _dragging = true;
    }

    private void OnDrag(TouchInfo touch)
    {
        if (!_allowInput)
            return;

        // Resets first, so a swipe in a direction that is not allowed leaves next equal to
        // viewing. The Lerp in Update then blends between the same region and the camera stays
        // put.
        _nextViewingPuzzle = _viewingPuzzle;
        _dragAmount = 0f;

        if (_state != State.Active)
            return;

        if (!_dragging)
            return;

        // Normalised to a quarter of the screen width. On a 1000 px screen, a 250 px drag gives 1.
        _dragAmount = (touch.lifetimeDeltaPosition.x) / (Screen.width * 0.25f);
        // Dragging right (positive x) gives -1, the previous puzzle. Dragging left, or no
        // movement, gives +1, the next puzzle.
        var dir = (-_dragAmount) < 0f ? -1 : 1;

        if (_viewingPuzzle + dir >= _puzzles.Length)
            return;
        if (_viewingPuzzle + dir < 0)
            return;
        // The player may view earlier puzzles but not ones past the active puzzle.
        if (_viewingPuzzle + dir > _activePuzzle)
            return;
        _nextViewingPuzzle = _viewingPuzzle + dir;
    }

    private void OnDragEnd(TouchInfo touch)
    {
        if (!_allowInput)
            return;

        if (_state != State.Active)
            return;

        if (!_dragging)
            return;

        _dragging = false;

        // Commits the swipe only past 0.5, which is an eighth of the screen width. Shorter swipes
        // let Update ease back to the current puzzle.
        if (Mathf.Abs(_dragAmount) > 0.5f)
        {
            _viewingPuzzle = _nextViewingPuzzle;
        }

        _dragAmount = 0f;
    }

    public void SetAllEnabled(bool enabled)
    {
        // While the sequence is Active, Update still sets the active puzzle's enabled flag every
        // frame.
        foreach (var property in _puzzles)
        {
            property.puzzle.enabled = enabled;
        }
    }
    
    /// <summary>
    /// Disables the puzzle sequence.
    /// </summary>
    public void Disable()
    {
        // Stops Update and any running progression coroutine, leaving the camera wherever it is.
        enabled = false;
        StopAllCoroutines();
    }

    private void OnPuzzleComplete(AbstractPuzzle puzzle)
    {
        StartCoroutine(nextPuzzle_cr());
    }

    private IEnumerator nextPuzzle_cr()
    {
        // from and to start equal; to is updated once the active index has advanced.
        CameraRegion from = ActivePuzzle.CameraRegion;
        CameraRegion to = ActivePuzzle.CameraRegion;

        // Completing the last puzzle pushes the index past the end. ActivePuzzle then clamps it
        // back: with 3 puzzles, 3 becomes 2, so to is the same region as from and no animation
        // runs.
        _activePuzzle++;

        to = ActivePuzzle.CameraRegion;

        if (from != to && _automaticallyProgress)
        {
            _state = State.Animating;

            // The view jumps to the new active puzzle at once, but the camera moves only after the
            // delay.
            _viewingPuzzle = _activePuzzle;

            yield return WaitForSeconds(_progressDelay);

            // Blends from 0 to 1 with Lerp, so the camera travels exactly between the two regions
            // no matter where it was resting.
            yield return TweenValue(0f, 1f, _progressTime, _progressEase, value =>
            {
                _levelCamera.Lerp(from, to, value);
            });

            _state = State.Active;
        }
    }
}
