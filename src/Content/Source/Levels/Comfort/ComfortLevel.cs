/*
 * Runs a level made of an intro sequence, a jigsaw puzzle and an outro. The intro buttons start
 * hidden and appear as content nodes start, and each press advances the ContentSequence.
 * Completing the puzzle starts an end animation that fades in the end sprite and blends the
 * background colour. It then completes the end node and shows a button that advances again and
 * reveals the outro button a second later. A saved collage image, when one is available, becomes
 * the butterfly material's texture.
 */
using System.Collections;
using Puzzles.Jigsaw;
using UnityEngine;

namespace Levels.Comfort
{
    public class ComfortLevel : AbstractLevel
    {
        private const string FADE_PROPERTY_NAME = "_Alpha";

        [SerializeField]
        private ContentSequence _contentSequence;
        [Header("Intro")]
        [SerializeField]
        private NavButton[] _introButtons;
        [SerializeField]
        private NavButton _titleButton;

        [Header("Puzzles")]
        [SerializeField]
        private JigsawPuzzle _puzzle;
        [SerializeField]
        private NavButton _puzzleNextButton;

        [Header("Outro")]
        [SerializeField]
        private ContentNode _endNode;
        [SerializeField]
        private ContentNode _outro;
        [SerializeField]
        private SpriteRenderer _endSprite;
        [SerializeField]
        private NavButton _outroButton;
        [SerializeField]
        private NavButton _nextLevelButton;

        [Header("Background fade")]
        [SerializeField]
        private Renderer _background;
        [SerializeField]
        private Color _incompleteColor;
        [SerializeField]
        private Color _completeColor;

        [Header("Misc")]
        [SerializeField]
        private CameraRegionComponent _initialCameraRegion;
        [SerializeField]
        private Material _butterflyMaterial;

        [SerializeField]
        private float _scrollThreshold = 0.1f;

        protected override void Awake()
        {
            base.Awake();

            _puzzle.OnPuzzleCompleteEvent += OnPuzzleComplete;
            _puzzle.ContentNode.OnStartEvent += OnPuzzleStart;
        }

        protected override void Start()
        {
            base.Start();

            LevelCamera.Instance.SetDelayed(_initialCameraRegion.region);
            // The end sprite starts fully transparent; Coroutine_EndAnimation fades it in after
            // the puzzle is solved.
            SetHerAlpha(0f);
            LoadSavedTexture();

            foreach (NavButton introButton in _introButtons)
            {
                introButton.OnClickEvent += OnIntroButtonPressed;
                introButton.SetStateImmediate(NavButtonState.Hidden);
            }

            // Buttons 1 to 3 appear when the node with the same index starts, so both
            // _introButtons and the sequence need at least four entries.
            _contentSequence.Nodes[1].node.OnStartEvent += () => { _introButtons[1].SetState(NavButtonState.Visible); };
            _contentSequence.Nodes[2].node.OnStartEvent += () => { _introButtons[2].SetState(NavButtonState.Visible); };
            _contentSequence.Nodes[3].node.OnStartEvent += () => { _introButtons[3].SetState(NavButtonState.Visible); };

            TimeDelayedCallback(1f, () => { _titleButton.SetState(NavButtonState.Visible); });

            _puzzleNextButton.SetStateImmediate(NavButtonState.Hidden);
            _puzzleNextButton.OnClickEvent += OnPuzzleNextButtonPressed;

            _outroButton.SetStateImmediate(NavButtonState.Hidden);
            _outroButton.OnClickEvent += OnOutroButtonPressed;

            _nextLevelButton.OnClickEvent += OnNextLevelButtonPressed;
        }

        private void OnIntroButtonPressed()
        {
            _contentSequence.Next();
        }

        private void OnPuzzleNextButtonPressed()
        {
            _contentSequence.Next();
            TimeDelayedCallback(1f, () => { _outroButton.SetState(NavButtonState.Visible); });
        }

        private void OnOutroButtonPressed()
        {
            _contentSequence.Next();
        }

        private void OnNextLevelButtonPressed()
        {

        }

        protected override void Update()
        {
            base.Update();

            // Pressing S while the puzzle node is started and the puzzle is unsolved snaps every
            // piece into place.
            if (_puzzle.ContentNode.CurrentState == ContentNode.State.Started && !_puzzle.IsSolved && Input.GetKeyDown(KeyCode.S))
            {
                foreach (JigsawPuzzlePiece piece in _puzzle.Pieces)
                {
                    piece.SolveImmediately();
                }
            }
        }

        private void OnPuzzleStart()
        {

        }

        private void OnPuzzleComplete(AbstractPuzzle puzzle)
        {
            StartCoroutine(Coroutine_EndAnimation());
            // CompleteLevel runs at once, while the end animation continues on its own in the
            // coroutine.
            CompleteLevel();
        }

        private void SetHerAlpha(float alpha)
        {
            // Only alpha changes; the material colour keeps its RGB. Reading .material gives this
            // renderer its own material instance.
            _endSprite.material.color = new Color(_endSprite.material.color.r, _endSprite.material.color.g, _endSprite.material.color.b, alpha);
        }

        private void LoadSavedTexture()
        {
            if (_butterflyMaterial == null)
            {
                return;
            }

            // Without an available collage image the material keeps its current texture, and only
            // a warning is logged.
            if (CollageData.Data.CollageImageState == PlayerCollageImageData.State.Available)
            {
                _butterflyMaterial.mainTexture = CollageData.Data.CollageImage;
            }
            else
            {
                Debug.LogWarning("No render texture saved!");
            }
        }

        private IEnumerator Coroutine_EndAnimation()
        {
            // The steps are a 2 s wait, a 2 s sprite fade and a 2 s colour blend, so the next
            // button appears about 6 s after completion.
            yield return new WaitForSeconds(2f);

            yield return Easing.TweenValue(0, 1, 2f, Easing.Type.Linear, SetHerAlpha); //Fade in her sprite

            yield return Easing.TweenValue(0, 1, 2f, Easing.Type.Linear, (t) =>
            {
                _background.material.color = Color.Lerp(_incompleteColor, _completeColor, t);
            }); //Fade in colors

            _endNode.CompleteNode();
            _puzzleNextButton.SetState(NavButtonState.Visible);
        }
    }
}
