/*
 * Runs a level built from Polaroid puzzles that are opened through dots. Selecting a dot fades in
 * a half-transparent backdrop and schedules a one-time "Shake" tip. Tapping any dot disables touch
 * on every dot until a puzzle completes. Each completion fades the backdrop out after a delay,
 * re-enables the dots and checks whether every puzzle is solved. When all are solved, a coroutine
 * moves the camera to the completion region, fades in the outro, shows the end button and
 * completes the level.
 */
using System.Collections;
using UnityEngine;
using Puzzles.Polaroid;

namespace Levels.Map {
    public class MapLevel : AbstractLevel
    {
        private const string HINT_TEXT = "Shake";

        [SerializeField]
        private ContentSequence _contentSequence;

        [SerializeField]
        private NavButton _startButton; 

        [Header("Look times")]
        [SerializeField]
        private float _cameraEndTime = 1f;
        [SerializeField]
        private float _cameraEndDelay = 1f;
        [SerializeField]
        private Easing.Type _cameraEndEase = Easing.Type.QuadOut;

        [Header("Level complete behaviour")]
        [SerializeField]
        private CameraRegionComponent _cameraRegionOnComplete;

        [Header("Expanded background")]
        [SerializeField]
        private Renderer _expandedBackground;
        [SerializeField]
        private float _expandedBackgroundFadeTime = 1f;
        [SerializeField]
        private float _expandedBackgroundFadeOutDelay = 1f;

        [Header("Hint")]
        [SerializeField]
        private float _hintDelay = 1f;
        [SerializeField]
        private TextAnchor _hintPosition = TextAnchor.MiddleCenter;
        [SerializeField]
        private Color _hintColor = Color.white;

        [Header("Outro")]
        [SerializeField]
        private SpriteRenderer _outro;
        [SerializeField]
        private NavButton _endLevelButton;

        /// <summary>
        /// Every active PolaroidPuzzle found in the scene by FindObjectsOfType, not only those
        /// under this object.
        /// </summary>
        private PolaroidPuzzle[] _puzzles;
        /// <summary>
        /// Only dots that are children of this object are wired up.
        /// </summary>
        private PolaroidPuzzleDot[] _dots;
        private CameraRegionComponent _cameraRegion;
        private bool _hasShownHint;
        private LevelUITip _tip;

        protected override void Awake()
        {
            base.Awake();
            _cameraRegion = GetComponent<CameraRegionComponent>();

            _puzzles = FindObjectsOfType<PolaroidPuzzle>();
            _dots = GetComponentsInChildren<PolaroidPuzzleDot>();

        }

        protected override void Start()
        {
            base.Start();

            _startButton.SetStateImmediate(NavButtonState.Hidden);
            _startButton.OnClickEvent += OnStartButtonPressed;

            // The start button stays hidden for one second, then shows. Pressing it advances the
            // content sequence.
            TimeDelayedCallback(1f, () => _startButton.SetState(NavButtonState.Visible));
            
            // The camera starts in this object's region, which is also the start point of the
            // completion tween.
            LevelCamera.Instance.Set(_cameraRegion.region);
            foreach (PolaroidPuzzle p in _puzzles) {
                p.OnPuzzleCompleteEvent += OnPuzzleComplete;
                // OnPuzzleComplete is subscribed before EnableDots, so the backdrop fade-out is
                // scheduled and the completion check runs before the dots become touchable again.
                p.OnPuzzleCompleteEvent += EnableDots;
                p.OnValueThresholdReached += HideHint;
                // Each puzzle starts with its component disabled.
                p.enabled = false;
            }

            foreach (PolaroidPuzzleDot dot in _dots)
            {
                dot.OnSelect += ExpandedBackgroundFadeIn;
                dot.OnSelect += ShowHint;
                // Tapping one dot disables touch on all dots. EnableDots restores them when any
                // puzzle completes.
                dot.OnTapped += DisableDots;
            }

            _endLevelButton.SetStateImmediate(NavButtonState.Hidden);
            _endLevelButton.OnClickEvent += OnEndLevelButtonPressed;

        }

        private void OnEndLevelButtonPressed() {
        }

        private void OnStartButtonPressed()
        {
            _contentSequence.Next();
            _startButton.SetState(NavButtonState.Hidden);
        }

        private void OnPuzzleComplete(AbstractPuzzle puzzle)
        {
            // The backdrop fades out _expandedBackgroundFadeOutDelay seconds after a puzzle
            // completes, whether or not the level is complete.
            TimeDelayedCallback(_expandedBackgroundFadeOutDelay, ExpandedBackgroundFadeOut);

            if (CheckLevelComplete())
            {
                StartCoroutine(Coroutine_LevelCompleteAnimation());
            }
        }

        public bool CheckLevelComplete()
        {
            foreach (PolaroidPuzzle p in _puzzles)
            {
                // Any unsolved puzzle stops the check at once. With no puzzles found, the method
                // returns true.
                if (p.IsSolved == false)
                {
                    return false;
                }
            }

            return true;
        }

        private IEnumerator Coroutine_LevelCompleteAnimation() {
            yield return new WaitForSeconds(_cameraEndDelay);

            float endPosition = _outro.transform.position.y;
            float startPosition = endPosition - 2f;

            // If no completion region is set, the camera and outro alpha are left unchanged and
            // the end button appears right after the delay.
            if (_cameraRegionOnComplete != null)
            {
                // The camera move and the outro alpha share one eased t from 0 to 1, so the outro
                // is fully opaque when the camera arrives.
                yield return Easing.TweenValue(0, 1f, _cameraEndTime, _cameraEndEase, t => {
                    LevelCamera.Instance.Lerp(_cameraRegion.region, _cameraRegionOnComplete.region, t);
                    _outro.color = new Color(_outro.color.r, _outro.color.g, _outro.color.b, t);
                });
            }

            _endLevelButton.SetState(NavButtonState.Visible);
            CompleteLevel();
        }
        

        void DisableDots() {
            for (int i = 0; i < _dots.Length; ++i) {
                _dots[i].DisableTouchable();
            }
        }

        void EnableDots(AbstractPuzzle puzzle) {
            for (int i = 0; i < _dots.Length; ++i) {
                _dots[i].EnableTouchable();
            }
        }

        private void SetExpandedBackgroundColor(float t) {
            if (_expandedBackground == null) {
                return;
            }
            // Keeps the material's RGB and replaces only its alpha with t.
            _expandedBackground.material.color = new Color(_expandedBackground.material.color.r, _expandedBackground.material.color.g, _expandedBackground.material.color.b, t);
        }

        private void ExpandedBackgroundFadeIn() {
            if (_expandedBackground == null) {
                return;
            }
            _expandedBackground.gameObject.SetActive(true);
            // The backdrop is activated first and then fades to 0.5 alpha, never to full opacity.
            TweenValue(0, 0.5f, _expandedBackgroundFadeTime, Easing.Type.Linear, SetExpandedBackgroundColor);
        }

        private void ExpandedBackgroundFadeOut()
        {
            if (_expandedBackground == null) {
                return;
            }
            // The backdrop is deactivated only after the fade back to 0 has finished.
            TweenValue(0.5f, 0, _expandedBackgroundFadeTime, Easing.Type.Linear, SetExpandedBackgroundColor, () => {
                _expandedBackground.gameObject.SetActive(false);
            });
        }

        private void ShowHint()
        {           
            if (_hasShownHint == false)
            {
                TimeDelayedCallback(_hintDelay, () => {
                    // Checked again after the delay, because HideHint or an earlier scheduled call
                    // may already have set the flag. This keeps it to at most one tip, even after
                    // several selects.
                    if (!_hasShownHint) {
                        _tip = LevelUI.Instance.TipManager.CreateTip(HINT_TEXT, _hintPosition, _hintColor);
                        _hasShownHint = true;
                    }
                });
        
            }

        }

        private void HideHint()
        {
            // Setting the flag here also stops any tip that is still waiting on its delay from
            // appearing.
            _hasShownHint = true;
            if (_tip != null)
            {
                _tip.Hide();
            }
        }
    }
}
