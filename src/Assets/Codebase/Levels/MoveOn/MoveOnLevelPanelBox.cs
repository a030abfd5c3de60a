/*
 * Panel where the player first places a polaroid on the bottom shelf and then opens a box. The box
 * flaps start with input off. While the node is started, Update checks the shelf, and once any
 * item sits there the flaps and hints are enabled. Finishing the box puzzle shows the nav button.
 * Clicking it completes the node and fades the background music volume from 1 to 0 over a second
 * before stopping it.
 */
using FMODUnity;
using Levels.Minigames.Grid;
using Puzzles.Box;
using UnityEngine;

namespace Levels.MoveOn
{
    public class MoveOnLevelPanelBox : AbstractMoveOnLevelPanel
    {
        private const string BGM_VOLUME_PROPERTY = "volume";

        [Header("Shelf minigame"), SerializeField]
        private GridMinigame _shelfBottom;
        [SerializeField]
        private GridMinigameItem _polaroid;

        [Header("Box Minigame"), SerializeField]
        private BoxPuzzle _boxPuzzle;
        [SerializeField]
        private BoxPuzzleFlap _flapLeft;
        [SerializeField]
        private BoxPuzzleFlap _flapRight;
        [Space(10f), SerializeField]
        private TouchHint _hintLeft;
        [SerializeField]
        private TouchHint _hintRight;

        [Header("Navigation"), SerializeField]
        private NavButton _navButton;

        [Header("Audio"), SerializeField]
        private StudioEventEmitter _bgm;

        protected override void Start()
        {
            base.Start();

            _flapLeft.DisableInput();
            _flapRight.DisableInput();

            _navButton.OnClickEvent += OnNextButtonClick;

            _boxPuzzle.OnPuzzleCompleteEvent += OnBoxPuzzleComplete;
        }

        protected override void Update()
        {
            base.Update();

            // This runs on every started frame, so OnPolaroidPlaced runs again on each frame after
            // placement, not just once.
            if (ContentNodeState == ContentNode.State.Started)
            {
                this.CheckComplete();
            }
        }

        private void CheckComplete()
        {
            if (_shelfBottom.ItemCount > 0)
            {
                this.OnPolaroidPlaced();
            }
        }

        private void OnPolaroidPlaced()
        {
            var polaroidSprite = _polaroid.GetComponentInChildren<SpriteRenderer>();
            polaroidSprite.sortingOrder = 125;

            _flapLeft.EnableInput();
            _flapRight.EnableInput();

            _boxPuzzle.SetupHints(_hintLeft, _hintRight);

            // With both colliders off, neither the shelf nor the polaroid can be hit by touches
            // any more.
            _shelfBottom.GetComponent<Collider2D>().enabled = false;
            _polaroid.GetComponent<Collider2D>().enabled = false;
        }

        private void OnBoxPuzzleComplete(AbstractPuzzle puzzle)
        {
            _navButton.SetState(NavButtonState.Visible);
        }

        private void OnNextButtonClick()
        {
            this.CompleteContentNode();

            // The node completes before the fade starts; the music stops only in the tween's
            // completion callback.
            Easing.TweenValue(1.0f, 0.0f, 1.0f, Easing.Type.Linear,
                SetBackgroundMusicVolume,
                () =>
                {
                    _bgm.Stop();
                }
            );
        }

        private void SetBackgroundMusicVolume(float volume)
        {
            _bgm.SetParameter(BGM_VOLUME_PROPERTY, volume);
        }
    }

}
