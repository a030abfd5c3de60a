/*
 * Title panel whose next button is hidden instantly in Awake, shown when the node starts, and
 * completes the node when pressed.
 */
using UnityEngine;

namespace Levels.MovingOut3 {

    [RequireComponent(typeof(ContentNode))]
    public class MovingOut3LevelPanelTitle : AbstractMovingOut3LevelPanel {

        [SerializeField]
        private NavButton _nextButton;

        protected override void Awake() {
            base.Awake();

            // SetStateImmediate hides the button before the first frame, while the later SetState
            // in OnNodeStart reveals it.
            _nextButton.SetStateImmediate(NavButtonState.Hidden);
            _nextButton.OnClickEvent += OnNextButtonPressed;
        }

        protected override void OnNodeStart() {
            base.OnNodeStart();

            _nextButton.SetState(NavButtonState.Visible);
        }

        private void OnNextButtonPressed() {
            _contentNode.CompleteNode();
        }

    }
}
