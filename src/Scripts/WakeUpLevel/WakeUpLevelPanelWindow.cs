/*
 * Runs the window panel. The content scroller is enabled at panel start; once it reaches the end,
 * input is cut and the dial puzzle is shown, and when the scroller settles at the end it is
 * stopped outright. Solving the puzzle reveals the end-level button, and music fades in over one
 * second at the transition midpoint.
 */
namespace Levels.WakeUp {
    using UnityEngine;
    using Puzzles.Dial;

    public class WakeUpLevelPanelWindow : AbstractWakeUpLevelPanel {
        private const string BGM_VOLUME_PROPERTY = "volume";

        [SerializeField]
        private ContentScroller _scroller;
        [SerializeField]
        private DialPuzzle _puzzle;
        [SerializeField]
        private NavButton _endLevelButton;

        [Header("Audio")]
        [SerializeField]
        private FMODUnity.StudioEventEmitter _bgm;

        protected override void Start () {
            base.Start();
            _puzzle.OnPuzzleCompleteEvent += OnPuzzleComplete;
            _scroller.OnScrolledToEnd += OnScrolledToEnd;
            _scroller.OnRestedOnEnd += OnRestedOnEnd;
        }

        private void OnRestedOnEnd () {
            _scroller.StopImmediate();
        }

        private void OnScrolledToEnd () {
            _scroller.SetInput(false);
            _puzzle.ShowPuzzle();
        }

        protected override void OnPanelStart () {
            base.OnPanelStart();
            _scroller.SetInput(true);
            // The puzzle is started with the panel but only shown once scrolling reaches the end.
            _puzzle.StartPuzzle();
        }

        internal override void OnTransitionMidpoint () {
            base.OnTransitionMidpoint();
            _bgm.Play();
            Easing.TweenValue(0f, 1f, 1f, Easing.Type.Linear, SetBackgroundMusicVolume);
        }

        private void OnPuzzleComplete (AbstractPuzzle puzzle) {
            _endLevelButton.SetState(NavButtonState.Visible);
        }

        private void SetBackgroundMusicVolume (float volume) {
            _bgm.SetParameter(BGM_VOLUME_PROPERTY, volume);
        }
    }
}
