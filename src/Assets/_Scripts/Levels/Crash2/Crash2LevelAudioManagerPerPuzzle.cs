/*
 * Shapes the background music's FMOD parameters from the dials of whichever of four puzzles the
 * level has scrolled to. Awake subscribes to the level's scroll event and to each puzzle's
 * completion event, and starts the music fully distorted. Scrolling to puzzle 0 starts the music,
 * fades it in and fades the ambience out. From then on, Update eases distortion toward a value
 * derived from the active puzzle's dials, and for the fourth puzzle it also eases cello.
 */
namespace Levels.Crash2 {
    using Puzzles.Dial;
    using UnityEngine;

    [RequireComponent(typeof(Crash2Level))]
    public class Crash2LevelAudioManagerPerPuzzle : AbstractMonoBehaviour {
        //============================================================
        // PROPERTIES
        //============================================================
        public DialPuzzle ActivePuzzle { get { return _puzzles[_activePuzzleIndex]; } }

        //============================================================
        // FIELDS
        //============================================================
        //--------------------------------------
        // Serialized Fields
        //--------------------------------------
        [Header("Puzzles")]
        [SerializeField] private DialPuzzle[] _puzzles;

        [Header("Audio")]
        [SerializeField] private FMODUnity.StudioEventEmitter _bgm;
        [SerializeField] private FMODUnity.StudioEventEmitter _ambience;

        //--------------------------------------
        // Private
        //--------------------------------------
        private Crash2Level _level;

        /// <summary>
        /// Stays -1 until the first scroll event. Update's switch has no case for -1, so no
        /// parameter is touched before then.
        /// </summary>
        private int _activePuzzleIndex = -1;

        //============================================================
        // UNITY METHODS
        //============================================================
        //--------------------------------------
        // Common
        //--------------------------------------
        protected override void Awake() {
            base.Awake();
            _level = GetComponent<Crash2Level>();
            _level.OnPuzzleScrolledToEvent += OnPuzzleScrolledTo;

            // Needs at least four puzzles in the array; each lambda carries its own fixed index.
            _puzzles[0].OnPuzzleCompleteEvent += (AbstractPuzzle p) => OnPuzzleComplete(p, 0);
            _puzzles[1].OnPuzzleCompleteEvent += (AbstractPuzzle p) => OnPuzzleComplete(p, 1);
            _puzzles[2].OnPuzzleCompleteEvent += (AbstractPuzzle p) => OnPuzzleComplete(p, 2);
            _puzzles[3].OnPuzzleCompleteEvent += (AbstractPuzzle p) => OnPuzzleComplete(p, 3);

            SetBgmDistortion(1f);
        }

        protected override void Update() {
            base.Update();

            // Indices above 3 match no case and leave the parameters alone.
            switch (_activePuzzleIndex) {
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

        //============================================================
        // PRIVATE METHODS
        //============================================================

        private void SetBgmDistortion(float value) {
            _bgm.SetParameter("distortion", value);
        }

        private void SetBgmCello(float value) {
            _bgm.SetParameter("cello", value);
        }

        private void SetBgmVolume(float value) {
            _bgm.SetParameter("volume", value);
        }

        private void SetAmbienceVolume(float value) {
            _ambience.SetParameter("volume", value);
        }

        private void UpdatePuzzle0() {
            // Each frame reads the current distortion back from the emitter and closes
            // LocalDeltaTime × 3 of the gap to the goal. Example: dial progress 0.75 gives a goal
            // of 0.25; from distortion 1 with a 1/60 step, the next value is 1 + (0.25 − 1) × 0.05
            // ≈ 0.96.
            float goal = 1f - GetPingPongProgress(ActivePuzzle);
            float distortion = Mathf.Lerp(_bgm.GetParameter("distortion"),
                                          goal,
                                          LocalDeltaTime * 3f);
            SetBgmDistortion(distortion);
        }

        private void UpdatePuzzle1() {
            // Same easing as the first puzzle.
            float goal = 1f - GetPingPongProgress(ActivePuzzle);
            float distortion = Mathf.Lerp(_bgm.GetParameter("distortion"),
                                          goal,
                                          LocalDeltaTime * 3f);
            SetBgmDistortion(distortion);
        }

        private void UpdatePuzzle2() {
            // Same easing as the first two puzzles.
            float goal = 1f - GetPingPongProgress(ActivePuzzle);
            float distortion = Mathf.Lerp(_bgm.GetParameter("distortion"),
                                          goal,
                                          LocalDeltaTime * 3f);
            SetBgmDistortion(distortion);
        }

        private void UpdatePuzzle3() {
            // Progress 0.5 gives a cello target of 0.25 through the QuadIn ease and a distortion
            // goal of 0.5, so cello stays low until the dials are well advanced.
            float goal = GetPingPongProgress(ActivePuzzle);
            float goal2 = 1f - goal;
            float cello = Easing.Ease(Easing.Type.QuadIn, 0, 1f, goal);

            float distortion = Mathf.Lerp(_bgm.GetParameter("cello"),
                                          cello,
                                          LocalDeltaTime * 3f);
            SetBgmCello(distortion);

            distortion = Mathf.Lerp(_bgm.GetParameter("distortion"),
                                    goal2,
                                    LocalDeltaTime * 3f);
            SetBgmDistortion(distortion);
        }

        private void OnPuzzleScrolledTo(int index) {
            // Every index is recorded, but only index 0 starts the music and swaps the ambience
            // out for it.
            _activePuzzleIndex = index;
            switch (index) {
                case 0:
                    _bgm.Play();
                    // The music fades in over half a second, while the ambience takes three
                    // seconds to fade out.
                    Easing.TweenValue(0f, 1f, 0.5f, Easing.Type.Linear, SetBgmVolume);
                    Easing.TweenValue(1f, 0f, 3f, Easing.Type.Linear, SetAmbienceVolume);
                    SetBgmDistortion(1f);
                    break;
            }
        }

        private void OnPuzzleComplete(AbstractPuzzle puzzle, int index) {
            Debug.Log(index);
            switch (index) {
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

        private void OnPuzzleOneComplete() {

        }

        private void OnPuzzleTwoComplete() {

        }

        private void OnPuzzleThreeComplete() {

        }

        private void OnPuzzleFourComplete() {

        }

        private float GetPingPongProgress(DialPuzzle puzzle) {
            // A missing puzzle or dial array yields 0.
            if (puzzle == null || puzzle.DialValues == null) {
                return 0f;
            }

            float result = 0f;
            // Sums AbstractDialPuzzleRenderer.PingPong of each dial value, and the result is 1
            // minus their mean. Example: two dials mapping to 0.2 and 0.4 give a mean of 0.3 and a
            // result of 0.7.
            for (int i = 0; i < puzzle.DialCount; i++) {
                float a = AbstractDialPuzzleRenderer.PingPong(puzzle.DialValues[i]);
                result += a;
            }

            // Divide the accumulated value by the maximum value
            result = 1f - (result / puzzle.DialCount);
            return result;
        }
    }
}
