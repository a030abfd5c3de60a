/*
 * Base behaviour for a puzzle component. Subclasses report their solved state and override the
 * On... hooks, while this class raises the matching events. On the first frame a puzzle becomes
 * solved, it runs the completion hook, the haptic pulse, the completion event and the linked
 * content node. StartPuzzle, ResetPuzzle, HidePuzzle and ShowPuzzle each call their hook before
 * raising their event, so listeners see the subclass's updates.
 */
using UnityEngine;

public class AbstractPuzzle : AbstractMonoBehaviour {
    #region DTO

    public delegate void PuzzleEvent(AbstractPuzzle puzzle);

    #endregion

    [Header("Puzzle Properties")]
    [SerializeField] private string _name = "NEW PUZZLE";

    #region Properties

    /// <summary>
    /// Found on the same GameObject in Awake and null when absent; subclasses may replace it.
    /// </summary>
    public ContentNode ContentNode { get; protected set; }
    public bool Started { get; private set; }
    protected CameraRegionComponent _cameraRegion;

    public string Name {
        get {
            return _name;
        }
        set {
            _name = value;
        }
    }

    public virtual bool IsSolved {
        get {
            return _isSolved;
        }
    }

    /// <summary>
    /// Null when no CameraRegionComponent sits on this GameObject.
    /// </summary>
    public CameraRegion CameraRegion {
        get {
            if (_cameraRegion == null) return null;
            return _cameraRegion.region;        
        }
    }
    
    #endregion

    #region Events

    public event PuzzleEvent OnPuzzleStartEvent;
    public event PuzzleEvent OnPuzzleResetEvent;
    public event PuzzleEvent OnPuzzleCompleteEvent;
    public event PuzzleEvent OnPuzzleHideEvent;
    public event PuzzleEvent OnPuzzleShowEvent;

    #endregion
    
    protected override void Awake()
    {
        base.Awake();

        _cameraRegion = GetComponent<CameraRegionComponent>();
        ContentNode = GetComponent<ContentNode>();
    }

    protected override void Update()
    {
        base.Update();

        // Fires only on the frame IsSolved turns from false to true, so completion runs once per
        // solve even though Update runs every frame.
        if (IsSolved && !_lastIsSolved)
        {
            OnPuzzleComplete();
            HapticFeedback.Trigger(HapticFeedbackPattern.NotificationSuccess);
            OnPuzzleCompleteEvent?.Invoke(this);

            if (ContentNode != null)
                ContentNode.CompleteNode();
        }

        // Tracked every frame, so after ResetPuzzle clears the solved flag, a later solve triggers
        // completion again.
        _lastIsSolved = IsSolved;
    }

    public void StartPuzzle() {
        Started = true;
        OnPuzzleStart();
        OnPuzzleStartEvent?.Invoke(this);
    }

    /// <summary>
    /// Clears only the solved flag; Started keeps its value.
    /// </summary>
    public void ResetPuzzle() {
        // Solved variable(s) reset
        _isSolved = false;
        
        // Visual updates
        OnPuzzleReset();
        
        // Event out
        OnPuzzleResetEvent?.Invoke(this);
    }


    public void HidePuzzle() {
        OnPuzzleHide();
        OnPuzzleHideEvent?.Invoke(this);
    }

    public void ShowPuzzle() {
        OnPuzzleShow();
        OnPuzzleShowEvent?.Invoke(this);
    }

    protected virtual void OnPuzzleStart() { }
    protected virtual void OnPuzzleReset() { }
    protected virtual void OnPuzzleComplete() { }
    protected virtual void OnPuzzleHide() { }
    protected virtual void OnPuzzleShow() { }

    protected bool _isSolved;
    protected bool _lastIsSolved;
}
