/*
 * Drives a short level with three buttons: the start button appears after one second and advances
 * the content sequence. When the sequence's second node completes, the music's "cello" parameter
 * fades from 1 to 0 over one second and the next button is shown, which advances the sequence
 * again. The end button completes the level, and pressing S completes whichever node is current.
 */
using FMODUnity;

namespace Levels.Sadness {
    public class SadnessLevel : AbstractLevel {

        [UnityEngine.SerializeField]
        private ContentSequence _contentSequence;

        [UnityEngine.Header("Buttons")]
        [UnityEngine.SerializeField]
        private NavButton _startButton;
        [UnityEngine.SerializeField]
        private NavButton _nextButton;
        [UnityEngine.SerializeField]
        private NavButton _endButton;

        [UnityEngine.Header("Audio")]
        [UnityEngine.SerializeField]
        private StudioEventEmitter _bgm;

        private AbstractPuzzle[] _puzzles;

        private bool _mumButtonPressed;

        protected override void Start () {
            base.Start ();

            // Start button
            _startButton.SetStateImmediate(NavButtonState.Hidden);
            _startButton.OnClickEvent += OnStartButtonPressed;
            // The start button fades in one second after Start rather than at once.
            TimeDelayedCallback(1f, () => { _startButton.SetState(NavButtonState.Visible); });

            // Next button
            _nextButton.SetStateImmediate(NavButtonState.Hidden);
            _nextButton.OnClickEvent += OnNextButtonPressed;

            // End button
            _endButton.SetStateImmediate(NavButtonState.Hidden);
            _endButton.OnClickEvent += OnEndButtonPressed;

            // Minigame
            _contentSequence.Nodes[1].node.OnCompleteEvent += () =>
            {
                TweenValue(1, 0, 1, Easing.Type.Linear, value => _bgm.SetParameter("cello", value), null);
                _nextButton.SetState(NavButtonState.Visible);
            };
        }

        protected override void Update()
        {
            base.Update();

            // Debug skip
            if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.S))
            {
                // Debug skip: completing the current node fires its completion events as if it had
                // been played through.
                _contentSequence.CurrentNode.CompleteNode();
            }
        }

        #region Event listeners

        private void OnStartButtonPressed()
        {
            _contentSequence.Next();
        }

        private void OnCallButtonPressed()
        {
            // Does nothing once _mumButtonPressed is set; otherwise the sequence advances half a
            // second later.
            if (_mumButtonPressed)
                return;

            TimeDelayedCallback(0.5f, OnNextButtonPressed);
        }

        private void OnNextButtonPressed()
        {
            _contentSequence.Next();
        }

        private void OnEndButtonPressed()
        {
            CompleteLevel();
        }

        #endregion

    }
}
