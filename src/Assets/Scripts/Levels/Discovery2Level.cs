/*
 * Runs the level from button presses. Play fades out the title card and intro sprites over one
 * second and then starts the timeline puzzle, while the phone music starts at once. When the
 * controller's zoom finishes, the Next button appears; pressing it advances the content sequence,
 * fades the music out and plays the end sting. The outro's completion reveals the End button,
 * which completes the level. Awake wires these events, and Start points the camera at the intro.
 */
namespace Levels.Discovery2 {
    using System.Collections;
    using UnityEngine;

    public class Discovery2Level : AbstractLevel {
        [SerializeField] private ContentSequence _contentSequence;

        [Header("Content references")]
        [SerializeField] private ContentNode _intro;
        [SerializeField] private CanvasGroup _titleCard;
        [SerializeField] private SpriteRenderer[] _introRenderers;
        [SerializeField] private Puzzles.Timeline.TimelinePuzzle _puzzle;
        [SerializeField] private Discovery2LevelTimelineController _controller;
        [SerializeField] private ContentNode _outro;

        [Header("Button references")]
        [SerializeField] private UISimpleButton _playButton;
        [SerializeField] private NavButton _nextButton;
        [SerializeField] private NavButton _endButton;

        [Header("Audio")]
        [SerializeField] private FMODUnity.StudioEventEmitter _music;
        [SerializeField] private FMODUnity.StudioEventEmitter _phoneMusic;
        [SerializeField] private FMODUnity.StudioEventEmitter _endSting;

        //============================================================
        // UNITY METHODS
        //============================================================
        protected override void Awake() {
            base.Awake();

            _playButton.OnClickEvent += OnPlayButtonClicked;
            _outro.OnCompleteEvent += () => {
                _endButton.SetState(NavButtonState.Visible);
            };

            _controller.OnZoomComplete += () => {
                _nextButton.SetState(NavButtonState.Visible);
            };
            _nextButton.OnClickEvent += OnNextButtonClicked;
            _endButton.OnClickEvent += CompleteLevel;
        }

        protected override void Start() {
            base.Start();

            LevelCamera.Instance.SetDelayed(_intro.CameraRegion);

            // Immediate, so both buttons start hidden without a transition.
            _nextButton.SetStateImmediate(NavButtonState.Hidden);
            _endButton.SetStateImmediate(NavButtonState.Hidden);
        }

        //============================================================
        // PRIVATE METHODS
        //============================================================
        private void OnPlayButtonClicked() {
            StartCoroutine(coroutine_FadeOutIntro());
            // The node completes straight away; only StartPuzzle waits for the fade.
            _intro.CompleteNode();
            _phoneMusic.Play();
            HapticFeedback.Trigger(HapticFeedbackPattern.ImpactMedium);

            // Blocks repeat clicks that would start a second fade and replay the phone music.
            _playButton.IsInteractive = false;
        }

        private void OnNextButtonClicked() {
            _contentSequence.Next();
            _nextButton.SetState(NavButtonState.Hidden);
            StartCoroutine(coroutine_FadeOutMusic());
        }

        private void SetMusicVolume(float volume) {
            // Writes the FMOD event parameter named volume.
            _music.SetParameter("volume", volume);
        }

        private IEnumerator coroutine_FadeOutMusic() {
            float fadeTime = 2f;
            // The tween runs over two seconds without being awaited, so the sting starts at the
            // one-second mark, when the linear fade is at about half volume.
            Easing.TweenValue(1f, 0f, fadeTime, Easing.Type.Linear, SetMusicVolume);

            yield return WaitForSeconds(1f);
            _endSting.Play();
        }

        private IEnumerator coroutine_FadeOutIntro() {
            // Yielding on the tween holds StartPuzzle back until alpha reaches 0. Only alpha
            // changes; each sprite keeps its RGB.
            yield return Easing.TweenValue(1f, 0f, 1f, Easing.Type.Linear, t => {
                _titleCard.alpha = t;
                foreach (SpriteRenderer renderer in _introRenderers) {
                    renderer.color = new Color(renderer.color.r,
                                               renderer.color.g,
                                               renderer.color.b,
                                               t);
                }
            });

            _puzzle.StartPuzzle();
        }
    }
}
