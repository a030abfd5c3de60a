/*
 * Shows the current level's numbered title, then after 0.3 s waits up to 3 s or until any key,
 * mouse button or new touch. It then fades out over 0.5 s, runs the callbacks it was given and
 * destroys its own GameObject. Call Init only while LevelManager.CurrentLevel is set.
 */
using Systems.InformationBox;
using UnityEngine;
using UnityEngine.UI;

public class LevelIntroUI : AbstractMonoBehaviour {
    public const string PATH = "UI/LevelIntroUI";

	[SerializeField] private Text _text;

    [SerializeField] private CanvasGroup _canvasGroup;
    [SerializeField] private CanvasGroup _buttonCanvasGroup;

    private bool _continue = false;

    private System.Action _onCompleteCallback;

    public void Init(System.Action onCompleteCallback) {
        // Throws if no level is registered in LevelManager.
        _text.text = LevelManager.CurrentLevel.LevelInfo.IndexedDisplayName;

        // Uses += so callbacks from repeated Init calls accumulate.
        _onCompleteCallback += onCompleteCallback;
        StartCoroutine(fade_cr());
    }

    protected override void Awake()
    {
        base.Awake();
        SetButtonAlpha(0.0f);
    }

    protected override void Update()
    {
        base.Update();
        
        // Once continued, input is no longer polled.
        if (_continue) return;
        if (Input.anyKeyDown) Continue();

        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2)) {
            Continue();
        }

        for (int i = 0; i < Input.touchCount; ++i) {
            if (Input.GetTouch(i).phase == TouchPhase.Began) {
                Continue();
            }
        }
    }

    private void Continue() {
        if (_continue) return;
        _continue = true;
    }

    #region Private Functions

    private void SetAlpha(float alpha) {
        _canvasGroup.alpha = alpha;
    }

    private void SetButtonAlpha(float value){
        _buttonCanvasGroup.alpha = value;
    }

    private System.Collections.IEnumerator fade_cr() {
        yield return WaitForSeconds(0.3f);
        
        float t = 0;
        // Reset here, so input that comes during the first 0.3 s wait is ignored.
        _continue = false;
        while (t < 3.0f && !_continue) {
            t += LocalDeltaTime;
            yield return null;
        }

        yield return TweenValue(1.0f, 0.0f, 0.5f, Easing.Type.Linear, SetAlpha);

        if (_onCompleteCallback != null) {
            _onCompleteCallback();
        }

        Destroy(gameObject);
    }
    private System.Collections.IEnumerator fadeButton_cr() {
        yield return WaitForSeconds(3.0f);
        if (!_continue) {
            yield return TweenValue(0, 1.0f, 0.6f, Easing.Type.Linear, SetButtonAlpha);  
        }

    }
    #endregion
}
