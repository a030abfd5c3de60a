/*
 * Provides a splash panel driven by StartScene. StartSplashScreen activates it, resets its timer,
 * subscribes to touches and to the optional next button, and shows that button. The panel
 * completes on whichever happens first among the enabled conditions: a key press or touch, a
 * next-button click, or the timer reaching _continueTime. OnComplete marks it complete,
 * unsubscribes both handlers and hides the button.
 */
using UnityEngine;

public class StartSceneSplashScreen : AbstractMonoBehaviour {
    [Header("Input")]
    [SerializeField]
    private bool _continueOnInput;

    [Header("Button")]
    [SerializeField]
    private bool _continueOnNextButton;
    [SerializeField]
    private AbstractNavButton _nextButton;

    [Header("Timer")]
    [SerializeField]
    private bool _continueAfterTime = true;
    [SerializeField]
    private float _continueTime = 4;
    private float _time = 0;

    public bool IsActive { get; private set; }
	public bool IsComplete { get; private set; }

    protected override void Awake() {
        base.Awake();
        IsActive = false;
        IsComplete = false;
    }

    protected override void Update() {
        base.Update();
        if (!IsActive) return;
        if (_continueOnInput && Input.anyKeyDown)
        {
            OnComplete();
            return;
        }
        // LocalDeltaTime accumulates only while the panel is active, because the early return
        // above stops it otherwise.
        _time += LocalDeltaTime;
        if (_continueAfterTime) {
            if (_time >= _continueTime) {
                OnComplete();
            }
        }        
    }

    public void StartSplashScreen() {
        IsComplete = false;
        IsActive = true;
        _time = 0;
        // The touch handler is subscribed even when _continueOnInput is off; OnTouchBegin itself
        // checks the flag.
        TouchInputManager.Instance.OnTouchBeginEvent += OnTouchBegin;
        if (_nextButton != null) {
            _nextButton.OnClickEvent += OnNextButtonClicked;
            _nextButton.SetState(NavButtonState.Visible);
        }
    }

    public void EndSplashScreen() {
        
    }

    private void OnNextButtonClicked() {
        if (!_continueOnNextButton) return;
        OnComplete();
    }

    private void OnTouchBegin(TouchInfo touch) {
        if (!_continueOnInput) return;
        OnComplete();
    }

    private void OnComplete() {
        // This guard ignores repeat completions, such as a touch and a key press in the same
        // frame.
        if (IsComplete) return;
        IsActive = false;
        IsComplete = true;
        TouchInputManager.Instance.OnTouchBeginEvent -= OnTouchBegin;
        if (_nextButton != null)
        {
            _nextButton.OnClickEvent -= OnNextButtonClicked;
            _nextButton.SetState(NavButtonState.Hidden);
        }
    }
}
