/*
 * Panel whose next button is hidden at Start and shown when the node starts, which also
 * deactivates the shared tray. Pressing the button completes the node and fades the music's
 * "volume" parameter from 1 to 0 over 3 seconds, then stops the emitter.
 */
using UnityEngine;

namespace Levels.MovingOut3 {

    [RequireComponent(typeof(ContentNode))]
    public class MovingOut3LevelPanelCouch : AbstractMovingOut3LevelPanel {

        [SerializeField]
        private NavButton _nextButton;

        [Header("Music")]
        [SerializeField]
        FMODUnity.StudioEventEmitter _bgm;

        protected override void Start() {
            base.Start();

            _nextButton.OnClickEvent += OnNextPressed;
            _nextButton.SetStateImmediate(NavButtonState.Hidden);
        }

        protected override void OnNodeStart() {
            base.OnNodeStart();

            _nextButton.SetState(NavButtonState.Visible);
            // This panel needs no tray, so the tray object is turned off rather than only hidden.
            _tray.gameObject.SetActive(false);
        }

        private void OnNextPressed() {
            _contentNode.CompleteNode();

            // The node completes at once while the fade runs on; the emitter stops only in the
            // tween's completion callback.
            TweenValue(1, 0, 3, SetBgmVolume, OnBgmFadeComplete);
        }

        private void SetBgmVolume(float value) {
            _bgm.SetParameter("volume", value);
        }

        private void OnBgmFadeComplete() {
            _bgm.Stop();
        }

    }
}
