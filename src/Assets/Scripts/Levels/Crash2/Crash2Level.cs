/*
 * Runs a level of dial puzzles reached one after another through a ContentScroller. The first
 * puzzle starts in Start. Each time the scroller reaches its end, the current puzzle is shown,
 * scroller input is locked and the camera eases to that puzzle's region. Completing a puzzle
 * advances the index and unlocks input. After PUZZLE_START_DELAY it then starts the next puzzle
 * and moves the scroller's end region there. After the last puzzle, the end region becomes the
 * closing region, the end button appears and an outro slides in.
 */
using UnityEngine;
using System;
using System.Collections;
using Puzzles.Dial;

namespace Levels.Crash2
{
    public class Crash2Level : AbstractLevel
    {
        private const float SCROLL_THRESHOLD = 0.2f;
        public const float PUZZLE_START_DELAY = 1;

        [SerializeField] private CameraRegionComponent _cameraRegionStart;

        [SerializeField] private CameraRegionComponent _cameraRegionEnd;

        [SerializeField] private DialPuzzle[] _puzzles;

        [SerializeField] private ContentScroller _contentScroller;
        [SerializeField] private NavButton _endButton;
        [SerializeField] private GameObject _outro;

        private int _currentPuzzleIndex;
        private bool _currentPuzzleShowing;

        public int CurrentPuzzleIndex
        {
            get { return _currentPuzzleIndex; }
        }

        /// <summary>
        /// Raised with the index of the puzzle just shown; Crash2LevelAudioManager starts the music
        /// on index 0.
        /// </summary>
        public event Action<int> OnPuzzleScrolledToEvent;

        protected override void Awake()
        {
            base.Awake();

            foreach (DialPuzzle puzzle in _puzzles)
            {
                puzzle.OnPuzzleCompleteEvent += OnPuzzleComplete;
            }

            this._endButton.OnClickEvent += OnEndButtonPressed;

            this._contentScroller.OnScrolledToEnd += OnFrameScrolled;
            this._contentScroller.OnRestedOnEnd += this.StopScroller;
        }

        protected override void Start()
        {
            base.Start();
            this._puzzles[0].StartPuzzle();

            this._endButton.SetStateImmediate(NavButtonState.Hidden);

            this._outro.SetActive(false);

            LevelCamera.Instance.SetDelayed(this._cameraRegionStart.region);
        }

        private void OnFrameScrolled()
        {
            // Once all puzzles are complete the index equals the array length, and later
            // end-of-scroll events do nothing here.
            if (this._currentPuzzleIndex >= this._puzzles.Length)
            {
                return;
            }

            this._currentPuzzleShowing = true;
            this._puzzles[this._currentPuzzleIndex].ShowPuzzle();

            if (this.OnPuzzleScrolledToEvent != null)
            {
                this.OnPuzzleScrolledToEvent(this._currentPuzzleIndex);
            }

            this._contentScroller.SetInput(false);

            // The region is copied so the tween's start point stays fixed while the camera moves.
            CameraRegion start = new CameraRegion(LevelCamera.Instance.CurrentRegion);

            Easing.TweenValue(0.0f, 1.0f, 1.0f, Easing.Type.QuadOut, delegate(float t)
            {
                LevelCamera.Instance.transform.SetLocalPosition(y: Mathf.Lerp(start.Center.y,
                    this._puzzles[this._currentPuzzleIndex].CameraRegion.Center.y, t));
            });
        }

        private void OnPuzzleComplete(AbstractPuzzle puzzle)
        {
            int puzzleIndex = this._currentPuzzleIndex;
            this._currentPuzzleIndex++;

            this._currentPuzzleShowing = false;

            if (this._currentPuzzleIndex < this._puzzles.Length)
            {
                // The delegate reads _currentPuzzleIndex when it fires, after the delay, not when
                // it is scheduled.
                this.TimeDelayedCallback(Crash2Level.PUZZLE_START_DELAY, delegate()
                {
                    this._puzzles[this._currentPuzzleIndex].StartPuzzle();
                    this._contentScroller.EndRegion = this._puzzles[this._currentPuzzleIndex].CameraRegion;
                });
            }
            else
            {
                this.EndLevelAnimation();
            }

            // Input returns at once, before the next puzzle starts, so the player can scroll
            // toward it during the delay.
            this._contentScroller.SetInput(true);
        }

        private void EndLevelAnimation()
        {
            this._contentScroller.EndRegion = _cameraRegionEnd.region;
            this._endButton.SetState(NavButtonState.Visible);

            StartCoroutine(coroutine_ShowOutro());
        }

        private void OnEndButtonPressed()
        {
            this.CompleteLevel();
        }

        private void StopScroller()
        {
            // Input is off only while a puzzle is showing, so the scroller halts only in that
            // state when it comes to rest at its end.
            if (!this._contentScroller.IsInputEnabled)
            {
                this._contentScroller.StopImmediate();
            }
        }

        private IEnumerator coroutine_ShowOutro()
        {
            // After 2.3 s the outro appears 0.5 units below its resting local y and eases up into
            // place over 1 s.
            yield return new WaitForSeconds(2.3f);
            this._outro.SetActive(true);

            Easing.TweenLocalPosition(this._outro.transform,
                position: new Nullable3(y: this._outro.transform.localPosition.y - 0.5f),
                targetPosition: new Nullable3(y: this._outro.transform.localPosition.y), 
                time: 1.0f, 
                type: Easing.Type.QuadOut);
        }
    }
}
