/*
 * Runs an addition puzzle whose second term is missing. Start picks the two terms, labels the
 * first term and the sum, and clones eight draggable number pieces from a template, exactly one of
 * which carries the second term. The question and pieces stay invisible until OnPuzzleStart brings
 * them in. Picking up a piece disables the others; dropping it on the answer field either solves
 * the puzzle or shakes it back, and a drop elsewhere sends it home. OnPuzzleComplete locks input
 * and then either fades the pieces out or keeps them level with the camera before deactivating
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using FMODUnity;

namespace Puzzles.Math
{
    public class MathPuzzle : AbstractPuzzle
    {
        private const string FIRST_TERM_SUFFIX = " +";
        private const string SOLUTION_PREFIX = "= ";
        private const int PIECE_COUNT = 8;

        [SerializeField]
        private MathPuzzlePiece _pieceTemplate    = null;
        [SerializeField]
        private Text _firstTermLabel              = null;
        [SerializeField]
        private Text _solutionLabel               = null;
        [SerializeField]
        private Image _answerField                = null;
        [SerializeField]
        private CanvasGroup _questionContainer    = null;
        [SerializeField]
        private bool _isFirstPuzzle               = false;
        [SerializeField]
        private bool _isFinalPuzzle               = false;

        [Header("Audio")]
        [SerializeField]
        private StudioEventEmitter _pickUpSfx     = null;
        [SerializeField]
        private StudioEventEmitter _putDownSfx    = null;

        private int _firstTerm                    = 0;
        private int _secondTerm                   = 0;
        private int _solution                     = 0;

        private Transform _pieceContainer         = null;
        private Transform _draggingPieceContainer = null;
        private MathPuzzlePiece[] _pieces         = null;

        protected override void Start()
        {
            base.Start();

            // The question must exist before GeneratePieces runs, because AssignSolutionValues
            // reads _secondTerm.
            GenerateQuestion();
            GeneratePieces();

            _firstTermLabel.text = _firstTerm.ToString() + FIRST_TERM_SUFFIX;
            _solutionLabel.text = SOLUTION_PREFIX + _solution.ToString();
            FrameDelayedCallback(HideAllPieces);

            // A picked-up piece is reparented here so it leaves the grid container while dragged.
            // Wrong or missed drops move it back to _pieceContainer.
            _draggingPieceContainer      = new GameObject("[DRAGGING PIECE CONTAINER]").transform;
            _draggingPieceContainer.SetParent(transform);

            _questionContainer.alpha = 0.0f;
            _questionContainer.blocksRaycasts = false;
        }

        /// <summary>
        /// Random.Range with ints excludes its maximum. Either the first term is 10-18 and the
        /// second is 2-8, or the first is 2-8 and the second is 6-15. For example, 14 + 5 gives a
        /// solution of 19.
        /// </summary>
        private void GenerateQuestion()
        {
            if (UnityEngine.Random.value > 0.5f)
            {
                _firstTerm = UnityEngine.Random.Range(10, 19);
                _secondTerm = UnityEngine.Random.Range(2, 9);
            }
            else
            {
                _firstTerm = UnityEngine.Random.Range(2, 9);
                _secondTerm = UnityEngine.Random.Range(6, 16);
            }

            _solution = _firstTerm + _secondTerm;
        }

        /// <summary>
        /// The clones share the template's parent, so they land in the same container. The template
        /// is deactivated after values are assigned and is not in _pieces.
        /// </summary>
        private void GeneratePieces()
        {
            _pieceContainer = _pieceTemplate.transform.parent;
            _pieces = new MathPuzzlePiece[PIECE_COUNT];

            for (int i = 0; i < PIECE_COUNT; i++)
            {
                _pieces[i] = Instantiate(_pieceTemplate, _pieceContainer);
                _pieces[i].name = "[PIECE " + i + "]";
                _pieces[i].OnTouchBeginEvent += OnPieceTouchBegin;
                _pieces[i].OnTouchEndEvent += OnPieceTouchEnd;
            }

            AssignSolutionValues();

            _pieceTemplate.gameObject.SetActive(false);
        }

        /// <summary>
        /// Candidates are 1-16 minus the second term. The second term is at most 15, so it always
        /// lies in that range and 15 candidates remain. The first seven after SortRandom join the
        /// second term to make eight distinct values. These are sorted ascending, so piece i shows
        /// the i-th smallest; for a second term of 5, one result is 1, 3, 5, 7, 9, 12, 14, 16.
        /// </summary>
        private void AssignSolutionValues()
        {
            int[] exceptions = new int[] { _secondTerm };
            int[] distractions = Enumerable.Range(1, 16).Except(exceptions).ToArray();
            distractions.SortRandom();

            int[] values = distractions.Take(_pieces.Length-1).Concat(exceptions).ToArray();
            Array.Sort(values);

            for (int i = 0; i < _pieces.Length; i++)
            {
                _pieces[i].Setup(values[i]);
            }
        }

        private void HideAllPieces()
        {
            foreach (var piece in _pieces)
            {
                piece.gameObject.SetActive(false);
            }

            // With the grid disabled, it no longer rearranges the children when a piece is
            // reparented or moved, so each piece keeps the position the layout gave it.
            _pieceContainer.GetComponent<GridLayoutGroup>().enabled = false;
        }

        private void DisableInput()
        {
            foreach (var piece in _pieces)
            {
                piece.InputEnabled = false;
            }
        }

        /// <summary>
        /// Leaves only the held piece raycastable, so another finger cannot grab a second piece
        /// mid-drag.
        /// </summary>
        private void DisableInputExcept(MathPuzzlePiece exception)
        {
            foreach (var piece in _pieces)
            {
                if (piece != exception)
                    piece.InputEnabled = false;
            }
        }

        private void EnableInput()
        {
            foreach (var piece in _pieces)
            {
                piece.InputEnabled = true;
            }
        }

        private void OnPieceTouchBegin(MathPuzzlePiece piece)
        {
            piece.transform.SetParent(_draggingPieceContainer);

            HapticFeedback.Trigger(HapticFeedbackPattern.ImpactHeavy);
            _pickUpSfx.Play();

            DisableInputExcept(piece);
        }

        /// <summary>
        /// On an overlap with the answer field, the piece is first tweened onto the field. A
        /// correct value sets _isSolved and the piece stays there. A wrong value is reparented, and
        /// ShakeAndReturn replaces that tween, because it stops the piece's running movement
        /// coroutine; the piece jitters at the field and then heads home. With no overlap, the
        /// piece goes straight back to its recorded start.
        /// </summary>
        private void OnPieceTouchEnd(MathPuzzlePiece piece)
        {
            if (RectOverlaps(piece.RectTransform, _answerField.rectTransform))
            {
                piece.SetTargetPosition(_answerField.transform.position);
                if (piece.Value == _secondTerm)
                {
                    _isSolved = true;
                }
                else
                {
                    piece.transform.SetParent(_pieceContainer);
                    piece.ShakeAndReturn(_answerField.transform.position);
                }
            }
            else
            {
                piece.ReturnToInitialPosition();
                piece.transform.SetParent(_pieceContainer);
            }

            HapticFeedback.Trigger(HapticFeedbackPattern.ImpactLight);
            _putDownSfx.Play();

            if (!_isSolved)
                EnableInput();
        }

        protected override void OnPuzzleStart()
        {
            base.OnPuzzleStart();
            _questionContainer.blocksRaycasts = true;

            if (_isFirstPuzzle)
                StartCoroutine(coroutine_ShowPuzzle());
            else
                StartCoroutine(coroutine_ShowNextPuzzle());
        }

        protected override void OnPuzzleComplete()
        {
            base.OnPuzzleComplete();
            DisableInput();

            if (_isFinalPuzzle)
                StartCoroutine(coroutine_Hide());
            else
                StartCoroutine(coroutine_CrossfadeBetweenPuzzles());

            HapticFeedback.Trigger(HapticFeedbackPattern.NotificationSuccess);
        }

        /// <summary>
        /// GetWorldCorners fills the corners as bottom-left, top-left, top-right, bottom-right.
        /// Corners 0 and 2 therefore give each rect's minimum and size in world x and y; z is
        /// dropped by the 2D Rect. For example, corners (0,0) and (2,1) make a 2 by 1 rect at the
        /// origin.
        /// </summary>
        private static bool RectOverlaps(RectTransform rect1, RectTransform rect2)
        {
            Vector3[] worldCorners1 = new Vector3[4];
            Vector3[] worldCorners2 = new Vector3[4];

            rect1.GetWorldCorners(worldCorners1);
            rect2.GetWorldCorners(worldCorners2);

            Rect rectA = new Rect(worldCorners1[0], (worldCorners1[2] - worldCorners1[0]));
            Rect rectB = new Rect(worldCorners2[0], (worldCorners2[2] - worldCorners2[0]));

            return rectA.Overlaps(rectB);
        }

        /// <summary>
        /// Reordering _pieces with SortRandom only changes which piece rises first, since values
        /// and layout positions are already fixed. The question container rises 32 units while its
        /// alpha follows the tween value, and this tween is awaited. The pieces then rise from 1024
        /// units below, each started 0.01 s after the previous one without waiting for its tween.
        /// </summary>
        private IEnumerator coroutine_ShowPuzzle()
        {
            _pieces.SortRandom();

            yield return Easing.TweenLocalPosition(_questionContainer.transform,
                _questionContainer.transform.localPosition + Vector3.down * 32, _questionContainer.transform.localPosition,
                0.5f, Easing.Type.Linear, delegate (float value)
                {
                    _questionContainer.alpha = value;
                });

            for (int i = 0; i < _pieces.Length; i++)
            {
                MathPuzzlePiece piece = _pieces[i];
                piece.gameObject.SetActive(true);
                Easing.TweenLocalPosition(piece.transform,
                    piece.transform.localPosition + Vector3.down * 1024, piece.transform.localPosition,
                    0.5f, Easing.Type.QuadOut);
                yield return new WaitForSeconds(0.01f);
            }
        }

        /// <summary>
        /// Here the question tween is not awaited, and every piece appears at once with a shake.
        /// The CanvasGroup added to the piece container is the one coroutine_Hide later fetches to
        /// fade the pieces.
        /// </summary>
        private IEnumerator coroutine_ShowNextPuzzle()
        {
            Easing.TweenLocalPosition(_questionContainer.transform,
                _questionContainer.transform.localPosition + Vector3.down * 32, _questionContainer.transform.localPosition,
                0.5f, Easing.Type.Linear, delegate (float value)
                {
                    _questionContainer.alpha = value;
                });

            CanvasGroup pieceContainerGroup = _pieceContainer.gameObject.AddComponent<CanvasGroup>();
            pieceContainerGroup.alpha = 1;

            float startTime = Time.time;
            float endTime = startTime + 0.5f;

            foreach (var piece in _pieces)
            {
                piece.gameObject.SetActive(true);
                StartCoroutine(coroutine_ShakePiece(piece.transform, 0.5f));
            }

            yield break;
        }

        /// <summary>
        /// Splits the time into two halves. The z rotation eases from 0 to 10 degrees with QuadOut,
        /// then back to 0 with BackOut, which overshoots. With a time of 0.5, each half lasts 0.25
        /// s.
        /// </summary>
        private IEnumerator coroutine_ShakePiece(Transform piece, float time)
        {
            float startTime = Time.time;
            float endTime = startTime + time * 0.5f;

            while (Time.time < endTime)
            {
                float t = Mathf.InverseLerp(startTime, endTime, Time.time);
                piece.transform.SetLocalEulerAngles(z: Easing.Ease(Easing.Type.QuadOut, 0, 10, t));
                yield return null;
            }

            startTime = Time.time;
            endTime = startTime + time * 0.5f;

            while (Time.time < endTime)
            {
                float t = Mathf.InverseLerp(startTime, endTime, Time.time);
                piece.transform.SetLocalEulerAngles(z: Easing.Ease(Easing.Type.BackOut, 10, 0, t));
                yield return null;
            }
        }

        /// <summary>
        /// Over 0.5 s, the piece container slides down 64 units with QuadOut easing while its alpha
        /// falls linearly with the raw t. The final assignments snap both to their end values,
        /// because the loop exits before t reaches 1.
        /// </summary>
        private IEnumerator coroutine_Hide()
        {
            CanvasGroup canvasGroup    = _pieceContainer.gameObject.GetComponent<CanvasGroup>();
            Vector3 startPosition      = _pieceContainer.transform.localPosition;
            Vector3 endPosition        = startPosition + Vector3.down * 64;

            float startTime            = Time.time;
            float endTime              = startTime + 0.5f;
            while (Time.time < endTime)
            {
                float t                   = Mathf.InverseLerp(startTime, endTime, Time.time);
                float value               = Easing.Ease(Easing.Type.QuadOut, 0, 1, t);
                _pieceContainer.transform.localPosition = Vector3.Lerp(startPosition, endPosition, value);
                canvasGroup.alpha         = 1.0f - t;
                yield return null;
            }

            _pieceContainer.transform.localPosition = endPosition;
            canvasGroup.alpha            = 0.0f;
        }

        /// <summary>
        /// Keeps the piece container at the vertical offset from the level camera that it had
        /// before the 1 s pause. For the following second it is repositioned each frame so it moves
        /// with the camera, and then it is deactivated.
        /// </summary>
        private IEnumerator coroutine_CrossfadeBetweenPuzzles()
        {
            float cameraOffset = _pieceContainer.transform.position.y - LevelCamera.Instance.transform.position.y;

            yield return new WaitForSeconds(1.0f);

            float startTime = Time.time;
            float endTime = startTime + 1.0f;

            while (Time.time < endTime)
            {
                yield return null;
                _pieceContainer.transform.SetPosition(y: LevelCamera.Instance.transform.position.y + cameraOffset);
            }

            _pieceContainer.gameObject.SetActive(false);
        }
    }
}
