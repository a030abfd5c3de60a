/*
 * Runs a two-flap box puzzle. The flaps start in _startState, and the puzzle is solved once both
 * have reached the opposite state and stopped moving while no dialogue box is open. Awake sets up
 * each flap with a direction sign, +1 for the right and −1 for the left, and hooks their grab and
 * stop events to optional sound emitters. SetupHints shows a touch hint for any flap that has
 * barely moved after three seconds.
 */
namespace Puzzles.Box
{
    using System.Collections;
    using UnityEngine;

    public class BoxPuzzle : AbstractPuzzle
    {
        public enum State
        {
            Opened,
            Closed
        }

        [SerializeField] private BoxPuzzleFlap _left;
        [SerializeField] private BoxPuzzleFlap _right;

        [Header("Audio")]
        [SerializeField] private FMODUnity.StudioEventEmitter _sfxGrab;
        [SerializeField] private FMODUnity.StudioEventEmitter _sfxStop;

        [SerializeField] public State _startState = State.Closed;

        private State CompleteState 
        {
            // The target is always the opposite of the start state.
            get { return _startState == State.Closed ? State.Opened : State.Closed; }
        }

        protected override void Awake()
        {
            base.Awake();
            _right.Setup(+1, _startState);
            _left.Setup(-1, _startState);

            _right.OnGrabEvent        += OnGrab;
            _left.OnGrabEvent         += OnGrab;
            _right.OnStopMovingEvent  += OnStopMoving;
            _left.OnStopMovingEvent   += OnStopMoving;
        }

        private void OnGrab()
        {
            if (_sfxGrab != null)
            {
                _sfxGrab.Play();
            }
        }

        private void OnStopMoving()
        {
            if (_sfxStop != null)
            {
                _sfxStop.Play();
            }
        }

        public void SetupHints(TouchHint leftHint, TouchHint rightHint)
        {
            StartCoroutine(coroutine_ShowTip(leftHint, _left));
            StartCoroutine(coroutine_ShowTip(rightHint, _right));
        }

        private IEnumerator coroutine_ShowTip(TouchHint hint, BoxPuzzleFlap flap)
        {
            yield return WaitForSeconds(3.0f);
            // The hint plays only if the flap's greatest distance from its start is still under
            // 0.3 after the delay. It stops once that distance reaches 0.3.
            if (flap.GreatestDistanceFromStart < 0.3f)
            {
                hint.Play();
                while (flap.GreatestDistanceFromStart < 0.3f)
                {
                    yield return null;
                }
                hint.Stop();
            }
        }

        protected override void Update()
        {
            base.Update();

            if (_right.CurrentState == CompleteState && 
                _left.CurrentState  == CompleteState &&
                !_right.IsMoving && 
                !_left.IsMoving &&
                !Systems.DialogueBox.DialogueBoxUI.IsActive)
            {
                // Input is turned off as soon as the condition holds, so the flaps cannot be moved
                // back. OnPuzzleComplete disables it again.
                _isSolved = true;
                _right.DisableInput();
                _left.DisableInput();
            }
        }

        protected override void OnPuzzleComplete()
        {
            base.OnPuzzleComplete();
            _right.DisableInput();
            _left.DisableInput();
            Debug.Log("COMPLETE");
        }
    }
}
