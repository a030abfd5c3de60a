/*
 * Collects the dial rows' values for DialPuzzle. Setup, called from DialPuzzle.Start, subscribes
 * to each row and hides the panel until the puzzle's show event. Each row reports its raw value,
 * which is divided by that row's domain into 0..1 and stored with its solved flag, and DialPuzzle
 * reads Values and IsSolved every frame. On completion, input is frozen and the rows slide out
 * before the panel is deactivated.
 */
using System.Collections;
using UnityEngine;

namespace Puzzles.Dial
{
    public class DialPuzzleInput : AbstractMonoBehaviour
    {
        #region consts

        private const float HIDE_DELAY = 1.5f;
        private const float SHOW_DISTANCE = 1280.0f;
        private const float SHOW_TIME = 1.5f;

        #endregion

        #region fields

        [SerializeField] private DialPuzzleInputRow[] _dials;
        /// <summary>
        /// Index-aligned with _dials: row i spins within _domains[i], so there must be at least one
        /// entry per dial.
        /// </summary>
        [SerializeField] private float[] _domains;
        private float[] _values;
        private bool[] _solvedStates;

        private CanvasGroup _canvasGroup;

        #endregion

        #region properties

        public int Count { get { return _dials.Length; } }

        public bool Active { get; set; }

        public float[] Values { get { return _values; } }

        /// <summary>
        /// True only when every row's last report was solved; with no dials it is true.
        /// </summary>
        public bool IsSolved {
            get
            {
                foreach (var state in _solvedStates)
                {
                    if (!state) return false;
                }
                return true;
            }
        }
        #endregion

        #region lifecycle methods

        protected override void Awake()
        {
            base.Awake();
            _values = new float[_dials.Length];
            _solvedStates = new bool[_dials.Length];

            _canvasGroup = GetComponent<CanvasGroup>();

            Active = true;
        }

        internal void Setup(DialPuzzle puzzle)
        {
            puzzle.OnPuzzleCompleteEvent += Hide;
            puzzle.OnPuzzleShowEvent += Show;

            for (int i = 0; i < _dials.Length; i++)
            {
                // Subscribing before the row's Setup matters, because Setup sets the row's random
                // start value and reports it through OnInput, which fills _values[i].
                _dials[i].OnInput += HandleInput;
                _dials[i].Setup(i, _domains[i]);
            }

            Disable();
        }

        #endregion

        #region helper

        /// <summary>
        /// handles input from dial puzzle components
        /// </summary>
        /// <param name="value"></param>
        private void HandleInput(float value, int id, bool isSolved)
        {
            if (!Active)
                return;
            // A row with domain 2 reporting 1.5 is stored as 0.75.
            _values[id] = value / _domains[id];
            _solvedStates[id] = isSolved;
        }

        private void Disable()
        {
            gameObject.SetActive(false);
        }

        private void Hide(AbstractPuzzle puzzle)
        {
            // Clearing Active makes HandleInput ignore late reports, so the values and solved
            // flags stay as they were at completion.
            Active = false;
            for (int i = 0; i < _dials.Length; i++)
            {
                _dials[i].InputEnabled = false;
            }
            StartCoroutine(coroutine_Hide());
        }

        private void Show(AbstractPuzzle puzzle)
        {
            gameObject.SetActive(true);

            foreach (var dial in _dials)
            {
                // Rows start hidden so coroutine_Show can reveal them one by one.
                dial.gameObject.SetActive(false);
            }

            StartCoroutine(coroutine_Show());
        }
        #endregion

        #region coroutines

        private IEnumerator coroutine_Show()
        {
            // Rows alternate sides, the first coming in from SHOW_DISTANCE to the left, each 0.1
            // seconds after the previous.
            bool left = true;
            foreach (var dial in _dials)
            {
                var distance = SHOW_DISTANCE;
                if (left)
                {
                    distance *= -1;
                }
                left = !left;

                dial.gameObject.SetActive(true);
                Easing.TweenLocalPosition(dial.transform, new Nullable3(dial.transform.localPosition.x + distance, null, null), new Nullable3(dial.transform.localPosition.x, null, null), SHOW_TIME, Easing.Type.QuadOut);

                yield return new WaitForSeconds(0.1f);
            }
        }

        private IEnumerator coroutine_Hide()
        {
            yield return new WaitForSeconds(HIDE_DELAY);

            // Starting with left false sends each row out on the opposite side from the one it
            // came in on.
            bool left = false;
            foreach (var dial in _dials)
            {
                var distance = SHOW_DISTANCE;
                if (left)
                {
                    distance *= -1;
                }
                left = !left;
                Easing.TweenLocalPosition(dial.transform, new Nullable3(dial.transform.localPosition.x, null, null), new Nullable3(dial.transform.localPosition.x + distance, null, null), SHOW_TIME, Easing.Type.QuadOut);
            }

            yield return new WaitForSeconds(SHOW_TIME);

            Disable();
        }
        #endregion
    }
}
