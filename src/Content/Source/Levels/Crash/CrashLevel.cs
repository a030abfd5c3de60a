/*
 * Runs a vertically scrolled level made of a chain of tuning puzzles followed by an outro. Start
 * gives each puzzle the shared render texture, deactivates every puzzle but the first, hides the
 * outro objects and starts puzzle 0. Each Update feeds the current puzzle's tuners and shows that
 * puzzle once the strip has scrolled to it. It also completes the outro node when scrolling
 * reaches it. Completing a puzzle moves _puzzleIndex on and brings in the next puzzle, or after
 * the last one raises the outro objects.
 */
using System.Collections;
using Puzzles.Tuning;
using UnityEngine;

namespace Levels.Crash
{
    public class CrashLevel : AbstractLevel
    {
        public delegate void CameraMoveEvent(int index);
        public AbstractPuzzle.PuzzleEvent OnPuzzleCompleteEvent;

        [SerializeField]
        private CrashPuzzle[] _puzzles;
        [SerializeField]
        private int _puzzleIndex;
        [SerializeField]
        private ContentSequence _contentSequence;
        [SerializeField]
        private CrashRenderTexture _renderTexture;
        [Header("End of level")]
        [SerializeField]
        private GameObject[] _outroObjectsToHide;
        [SerializeField]
        private ContentNode _outroNode;
        [SerializeField]
        private NavButton _endButton;

        private CameraRegionComponent _cameraRegion;
        private StripScroller _stripScroller;

        private bool _hasScrolled;

        public ContentSequence ContentSequence { get { return _contentSequence; } }
        /// <summary>
        /// Indexes _puzzles directly, so _puzzleIndex must stay inside the array; OnPuzzleComplete
        /// only increments it while it is below the last index.
        /// </summary>
        public AbstractTuningPuzzle CurrentPuzzle { get { return _puzzles[_puzzleIndex]; } }

        protected override void Awake()
        {
            base.Awake();

            _cameraRegion = GetComponent<CameraRegionComponent>();
            _stripScroller = GetComponent<StripScroller>();

            _endButton.OnClickEvent += () => { return; };
        }

        protected override void Update()
        {
            base.Update();

            if (CurrentPuzzle.Started)
            {
                CurrentPuzzle.UpdateTuners();
            }

            if (_outroNode.CurrentState == ContentNode.State.Started)
            {
                // A larger ScrollPosition means content lower in the world: an outro node at y =
                // -8 completes once ScrollPosition reaches 8.
                if (_stripScroller.ScrollPosition >= -_outroNode.transform.position.y)
                {
                    _outroNode.CompleteNode();
                }
            }

            CheckScrolling();
        }

        protected override void Start()
        {
            base.Start();

            foreach (CrashPuzzle puzzle in _puzzles)
            {
                puzzle.OnPuzzleCompleteEvent += OnPuzzleComplete;
                puzzle.Setup(_renderTexture);
            }

            _stripScroller.EnableScrolling();

            // Registers a transition under the key "none" that calls its progress action once with
            // 0.5 and ends in the same frame.
            ContentSequence.SetCustomOverride("none", coroutine_DoesNothing);

            // Starts at 1 because puzzle 0 stays active and is started below;
            // coroutine_ShowNextPuzzle activates the others one at a time.
            for (int i = 1; i < _puzzles.Length; i++)
            {
                AbstractTuningPuzzle puzzle = _puzzles[i];
                puzzle.gameObject.SetActive(false);
            }

            foreach (GameObject obj in _outroObjectsToHide)
            {
                obj.SetActive(false);
            }

            CurrentPuzzle.StartPuzzle();
        }

        private void OnPuzzleComplete(AbstractPuzzle puzzle)
        {
            if (OnPuzzleCompleteEvent != null)
            {
                OnPuzzleCompleteEvent(puzzle);
            }

            if (_puzzleIndex < _puzzles.Length - 1)
            {
                _puzzleIndex++;
                StartCoroutine(coroutine_ShowNextPuzzle());
                // Cleared so that CheckScrolling shows the newly selected puzzle once the strip
                // reaches it.
                _hasScrolled = false;
            }
            else
            {
                StartCoroutine(coroutine_ShowOutro());
            }
        }

        private void CheckScrolling()
        {
            if (_stripScroller != null && !_hasScrolled)
            {
                // A puzzle whose camera region is centred at y = -10 is shown once ScrollPosition
                // reaches 9.5, half a unit before its centre.
                if (_stripScroller.ScrollPosition >= -_puzzles[_puzzleIndex].CameraRegion.Center.y - 0.5f)
                {
                    _hasScrolled = true;
                    _puzzles[_puzzleIndex].ShowPuzzle();
                }
            }
        }

        private void FetchPuzzles()
        {
            _puzzles = GetComponentsInChildren<CrashPuzzle>();
        }

        /// <summary>
        /// OnValidate and Reset refill _puzzles from child CrashPuzzle components, so the array
        /// follows hierarchy order and any ordering set by hand is replaced.
        /// </summary>
        protected virtual void OnValidate()
        {
            FetchPuzzles();
        }

        protected override void Reset()
        {
            base.Reset();
            FetchPuzzles();
        }

        private IEnumerator coroutine_ShowNextPuzzle()
        {
            yield return new WaitForSeconds(1f);

            CurrentPuzzle.ContentNode.StartNode();
            CurrentPuzzle.gameObject.SetActive(true);
            CurrentPuzzle.StartPuzzle();

            Vector3 end = CurrentPuzzle.transform.position;
            Vector3 start = end + Vector3.down * 1f;

            // The tween is not yielded, so the coroutine ends at once while the puzzle slides up
            // one unit over a second.
            Easing.TweenVector3(start, end, 1f, Easing.Type.QuadOut, (Vector3 v) =>
            {
                CurrentPuzzle.transform.position = v;
            });
        }

        private IEnumerator coroutine_ShowOutro()
        {
            yield return new WaitForSeconds(1f);

            yield return null;

            Debug.LogWarning("Showing outro");

            foreach (GameObject outroObject in _outroObjectsToHide)
            {
                outroObject.gameObject.SetActive(true);

                Vector3 end = outroObject.transform.position;
                Vector3 start = end + Vector3.down * 1f;

                // Each object gets its own tween started in the same frame, so all outro objects
                // rise together.
                Easing.TweenVector3(start, end, 1f, Easing.Type.QuadOut, (Vector3 v) =>
                {
                    outroObject.transform.position = v;
                });
            }
        }

        private IEnumerator coroutine_DoesNothing(ContentNode from, ContentNode to, System.Action<float> action)
        {
            Debug.LogWarning("Doing transition " + from.name + " -> " + to.name);
            action(0.5f);
            yield break;
        }
    }
}
