/*
 * Shows a blinking battery prompt and raises OnComplete on the first tap that ends at least 0.3
 * seconds after Show. Awake hides _parent and subscribes to the Touchable's touch-end event. Show
 * reveals _parent, stamps the time and starts the blink loop.
 */
namespace Levels.Discovery2 {
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(Touchable))]
    public class Discovery2LevelDeadBattery : AbstractMonoBehaviour {
        //============================================================
        // FIELDS
        //============================================================
        //--------------------------------------
        // Public
        //--------------------------------------
        public System.Action OnComplete;

        //--------------------------------------
        // Serialized Fields	
        //--------------------------------------
        [Header("Blink behaviour properties")]
        [SerializeField] private float _blinkTime = 1f;
        [SerializeField] private Image _blinker;
        [SerializeField] private GameObject _parent;

        //--------------------------------------
        // Private
        //--------------------------------------
        private Touchable _touchable;
        private float _showTime;
        private bool _hasDismissed;

        // adding this in so the battery doesn't get dismissed immediately on tap
        private float _delayBeforeCanDismiss = 0.3f;

        //============================================================
        // UNITY METHODS
        //============================================================
        protected override void Awake() {
            base.Awake();
            _touchable = GetComponent<Touchable>();
            _touchable.OnTouchEndEvent += OnTouchEnd;

            // The prompt stays hidden until Show is called.
            _parent.SetActive(false);
        }

        private void OnTouchEnd(TouchInfo touch) {
            if (_hasDismissed) {
                return;
            }

            // Example: if the prompt is shown at Time.time 5.0, touches ending before 5.3 are
            // ignored and the next one counts.
            if (Time.time < _showTime + _delayBeforeCanDismiss) {
                return;
            }

            // Set before the callback, so later taps return early and OnComplete is raised at most
            // once.
            _hasDismissed = true;

            if (OnComplete != null) {
                OnComplete.Invoke();
            }
        }

        //============================================================
        // PUBLIC METHODS
        //============================================================
        public void Show() {
            _parent.SetActive(true);
            // OnTouchEnd measures the dismiss delay from this stamp.
            _showTime = Time.time;
            StartCoroutine(Coroutine_Blink());
        }

        //============================================================
        // PRIVATE METHODS
        //============================================================
        private IEnumerator Coroutine_Blink() {
            // The loop turns the blinker off, waits, turns it on and waits again. A full cycle
            // lasts twice _blinkTime, 2 seconds by default, and the loop has no exit of its own.
            while (true) {
                _blinker.enabled = false;
                yield return new WaitForSeconds(_blinkTime);
                _blinker.enabled = true;
                yield return new WaitForSeconds(_blinkTime);
            }
        }
    }
}
