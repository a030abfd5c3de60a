/*
 * Drives the level music's "distortion" and "cello" parameters from the state of the current dial
 * puzzle. Each frame it takes the puzzle at Crash2Level's current index and turns its dial values
 * into a progress value. For the first three puzzles that progress picks a distortion target on
 * the ladder 1 → 0.6 → 0.3 → 0. For the fourth, progress is the cello target. The live parameter
 * is eased toward the target. The music starts when the first puzzle is scrolled to, and
 * distortion is reset to 1 2.5 s after the first puzzle completes.
 */
using FMODUnity;
using Puzzles.Dial;
using UnityEngine;

namespace Levels.Crash2
{
    [RequireComponent(typeof(Crash2Level))]
    public class Crash2LevelAudioManager : AbstractMonoBehaviour
    {
        /// <summary>
        /// Must hold at least four puzzles, in the same order as Crash2Level's array: Awake indexes
        /// 0–3 and CurrentPuzzle uses the level's index.
        /// </summary>
        [Header("Puzzles")] [SerializeField] private DialPuzzle[] _puzzles;

        [Header("Audio")] [SerializeField] private StudioEventEmitter _bgm;
        [SerializeField] private StudioEventEmitter _sfxCrash;
        private Crash2Level _level;
        private const float DISTORTION_POINT_ONE = 0.6f;
        private const float DISTORTION_POINT_TWO = 0.3f;

        public DialPuzzle CurrentPuzzle
        {
            get { return _puzzles[_level.CurrentPuzzleIndex]; }
        }

        protected override void Awake()
        {
            base.Awake();
            _level = GetComponent<Crash2Level>();

            _level.OnPuzzleScrolledToEvent += OnPuzzleScrolledTo;

            // Each lambda captures a fixed index, so the shared handler knows which puzzle
            // finished.
            _puzzles[0].OnPuzzleCompleteEvent += p => OnPuzzleComplete(p, 0);
            _puzzles[1].OnPuzzleCompleteEvent += p => OnPuzzleComplete(p, 1);
            _puzzles[2].OnPuzzleCompleteEvent += p => OnPuzzleComplete(p, 2);
            _puzzles[3].OnPuzzleCompleteEvent += p => OnPuzzleComplete(p, 3);
            SetBgmDistortion(1f);
        }

        protected override void Update()
        {
            base.Update();

            // Indexes above 3, as after the last puzzle, leave both parameters at their last
            // values.
            switch (_level.CurrentPuzzleIndex)
            {
                case 0:
                    UpdatePuzzle0();
                    break;
                case 1:
                    UpdatePuzzle1();
                    break;
                case 2:
                    UpdatePuzzle2();
                    break;
                case 3:
                    UpdatePuzzle3();
                    break;
            }
        }

        private void SetBgmDistortion(float value)
        {
            _bgm.SetParameter("distortion", value);
        }

        private void SetBgmCello(float value)
        {
            _bgm.SetParameter("cello", value);
        }

        private void UpdatePuzzle0()
        {
            var progress = GetPingPongProgress(CurrentPuzzle);

            // Progress 0 targets full distortion 1, and progress 1 targets 0.6; 0.5 targets 0.8.
            var targetValue = Mathf.Lerp(1f, DISTORTION_POINT_ONE, progress);

            // Each frame closes LocalDeltaTime × 3 of the gap. At 0.016 s that is 4.8%, so going
            // from 1 toward 0.6 gives about 0.981.
            var value = Mathf.Lerp(_bgm.GetParameter("distortion"), targetValue, LocalDeltaTime * 3);
            SetBgmDistortion(value);
        }

        private void UpdatePuzzle1()
        {
            var progress = GetPingPongProgress(CurrentPuzzle);

            var targetValue = Mathf.Lerp(DISTORTION_POINT_ONE, DISTORTION_POINT_TWO, progress);

            var value = Mathf.Lerp(_bgm.GetParameter("distortion"), targetValue, LocalDeltaTime * 3);
            SetBgmDistortion(value);
        }

        private void UpdatePuzzle2()
        {
            var progress = GetPingPongProgress(CurrentPuzzle);
            
            SetBgmDistortion(Mathf.Lerp(_bgm.GetParameter("distortion"), 
                Mathf.Lerp(DISTORTION_POINT_TWO, 0f, progress), LocalDeltaTime * 3));
        }

        private void UpdatePuzzle3()
        {
            var progress = GetPingPongProgress(CurrentPuzzle);
            
          // The cello target is the progress itself, from 0 to 1.
          SetBgmCello(Mathf.Lerp(_bgm.GetParameter("cello"), progress, LocalDeltaTime * 3));
        }

        private void OnPuzzleScrolledTo(int index)
        {
            switch (index)
            {
                case 0:
                    _bgm.Play();
                    SetBgmDistortion(1f);
                    break;
            }
        }

        private void OnPuzzleComplete(AbstractPuzzle puzzle, int index)
        {
            Debug.Log(index);
            switch (index)
            {
                case 0:
                    OnPuzzleOneComplete();
                    break;
                case 1:
                    OnPuzzleTwoComplete();
                    break;
                case 2:
                    OnPuzzleThreeComplete();
                    break;
                case 3:
                    OnPuzzleFourComplete();
                    break;
            }
        }

        private void OnPuzzleOneComplete()
        {
            // Distortion jumps back to 1 after 2.5 s. UpdatePuzzle1 then eases it down toward its
            // own range of 0.6 to 0.3.
            TimeDelayedCallback(2.5f, () => { SetBgmDistortion(1f); });
        }

        private void OnPuzzleTwoComplete()
        {
        }

        private void OnPuzzleThreeComplete()
        {
        }

        private void OnPuzzleFourComplete()
        {
        }

        /// <summary>
        /// Returns 0 for a missing puzzle or missing dial values. Otherwise it averages PingPong
        /// over the dials and returns one minus that average. For example, dials giving 0.2 and 0.6
        /// average 0.4, so the result is 0.6.
        /// </summary>
        private float GetPingPongProgress(DialPuzzle puzzle)
        {
            if (puzzle == null || puzzle.DialValues == null)
            {
                return 0f;
            }

            float progress = 0f;

            for (int i = 0; i < puzzle.DialCount; i++)
            {
                var value = AbstractDialPuzzleRenderer.PingPong(puzzle.DialValues[i]);
                progress += value;
            }

            return 1f - (progress / puzzle.DialCount);
        }
    }
}
