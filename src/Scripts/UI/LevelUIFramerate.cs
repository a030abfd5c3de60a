/*
 * Awake queues its own GameObject for destruction. Start's coroutine writes the rounded frame rate
 * of the last frame every 0.1 s, in green above 45 and in red otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelUIFramerate : AbstractMonoBehaviour {
    private const bool DISPLAY_FPS = false;

    private const float UPDATE_TIME = 0.1f;
    private const float COLOR_THRESHOLD = 45.0f;
    private Text _text;

    private readonly Color COLOR_SLOW = Color.red;
    private readonly Color COLOR_FAST = Color.green;

    /// <summary>
    /// A deltaTime of 0.02 gives 50, which is green; 0.025 gives 40, which is red.
    /// </summary>
    private float _framesPerSecond => (1.0f / Time.deltaTime);

    #region Mono Behaviour
    protected override void Awake() {
        base.Awake();

        _text = GetComponent<Text>();
        Destroy(gameObject);
    }

    protected override void Start()
    {
        base.Start();
        StartCoroutine(Coroutine_Run());
    }

    #endregion
    private System.Collections.IEnumerator Coroutine_Run() {
        while (true) {
            _text.text = Mathf.RoundToInt(_framesPerSecond).ToString();
            _text.color = _framesPerSecond > COLOR_THRESHOLD ? COLOR_FAST : COLOR_SLOW;
            yield return new WaitForSeconds(UPDATE_TIME);
        }
    }
}
