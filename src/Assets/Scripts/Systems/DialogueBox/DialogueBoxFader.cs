using UnityEngine;

namespace Systems.DialogueBox
{
    /// <summary>
    /// The shade behind the dialogue boxes: fades its CanvasGroup in while a box is open, out when none is,
    /// and blocks the touches meant for what lies behind while it is shown
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class DialogueBoxFader : AbstractMonoBehaviour
    {
        [SerializeField]
        private float _fadeTime = 0.25f;

        private CanvasGroup _canvasGroup;

        private bool _isVisible;

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                // Input blocking follows the flag at once, while the alpha catches up over
                // _fadeTime in Update.
                _isVisible = value;
                _canvasGroup.blocksRaycasts = value;
                _canvasGroup.interactable = value;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            _canvasGroup = GetComponent<CanvasGroup>();
            _canvasGroup.alpha = 0f;
            IsVisible = false;
        }

        protected override void Update()
        {
            base.Update();

            // Unscaled time keeps the fade running while Time.timeScale is 0. With 0.25 s at 60
            // fps, a step is about 0.067, so a full fade takes about 15 frames.
            float step = Time.unscaledDeltaTime / _fadeTime;
            _canvasGroup.alpha = Mathf.Clamp01(_canvasGroup.alpha + (_isVisible ? step : -step));
        }
    }
}
