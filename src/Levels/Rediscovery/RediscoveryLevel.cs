/*
 * Runs the level as a chain of button presses: the intro button advances the content sequence and
 * a second later enables and starts the music timeline. A single UI next button is reused, with
 * handlers swapped at each stage: music, then mural, then an orientation change to portrait for
 * the outro. Both timelines report completion through OnTimelineComplete, which shows the button.
 * When the outro node completes, the button also schedules the phone, and either answering or
 * ending the call runs the level-end fade.
 */
using System.Collections;
using UnityEngine;

namespace Levels.Rediscovery {

    public class RediscoveryLevel : AbstractLevel {
        
        [SerializeField]
        private ContentSequence _contentSequence;

        [Header("Intro")]
        [SerializeField]
        private CameraRegionComponent _startCameraRegion;

        [Header("Timeline controllers")]
        [SerializeField]
        private RediscoveryMusicTimelineController _musicController;
        [SerializeField]
        private RediscoveryMuralTimelineController _muralController;

        [Header("Outro")]
        [SerializeField]
        private ContentNode _outroNode;
        [SerializeField]
        private ContentNode _phoneNode;
        [SerializeField]
        private Levels.Minigames.PhoneAnswering.PhoneAnsweringMinigame _phone;

        [Header("Buttons")]
        [SerializeField]
        private NavButton _introButton;
        [SerializeField]
        private NavButton _uiNextButton;

        #region Init

        protected override void Start()
        {
            base.Start();

            _introButton.OnClickEvent += OnIntroButtonPressed;
            _uiNextButton.OnClickEvent += OnNextButtonPressed;
            _uiNextButton.OnClickEvent += OnMusicNextButtonPressed;

            // Setup event listeners
            LevelCamera.Instance.SetDelayed (_startCameraRegion.region);

            _musicController.OnTimelineComplete += OnTimelineComplete;
            _musicController.Setup();
            // Both controllers are disabled right after setup so their Update does not drive the
            // camera until their stage begins.
            _musicController.enabled = false;

            _muralController.OnTimelineComplete += OnTimelineComplete;
            _muralController.Setup();
            _muralController.enabled = false;

            _outroNode.OnCompleteEvent += OnOutroComplete;

            _phone.OnCallAnsweredEvent += OnPhoneAnswered;
            // Answering and ending the call both lead to the same level end.
            _phone.OnCallEndedEvent += OnPhoneAnswered;

            // Hidden until a timeline finishes; OnTimelineComplete is what first shows it.
            _uiNextButton.SetStateImmediate(NavButtonState.Hidden);
        }

        #endregion

        private void OnIntroButtonPressed()
        {
            // The sequence advances at once, while the music puzzle waits one second before it is
            // enabled and started.
            _contentSequence.Next();

            TimeDelayedCallback(1f, () => {
                _musicController.enabled = true;
                _musicController.StartPuzzle();
            });
        }

        private void OnMusicNextButtonPressed()
        {
            TimeDelayedCallback(1f, () => { _muralController.enabled = true; });

            // The swap takes effect from the next press: the click that runs this handler has
            // already begun, so OnMuralNextButtonPressed is not called by that same click.
            _uiNextButton.OnClickEvent -= OnMusicNextButtonPressed;
            _uiNextButton.OnClickEvent += OnMuralNextButtonPressed;
        }

        private void OnMuralNextButtonPressed()
        {
            // Unsubscribing itself makes this stage run only once; OnNextButtonPressed stays
            // subscribed and still advances the sequence on this press.
            _uiNextButton.OnClickEvent -= OnMuralNextButtonPressed;

            StartCoroutine(coroutine_OrientationChange());
        }

        // Move to UI sequence for outro
        private void OnNextButtonPressed()
        {
            _contentSequence.Next();
            _uiNextButton.SetState(NavButtonState.Hidden);
        }

        private void OnTimelineComplete()
        {
            _uiNextButton.SetState(NavButtonState.Visible);
        }

        private void OnOutroComplete()
        {
            _uiNextButton.SetState(NavButtonState.Visible);
            _uiNextButton.OnClickEvent += OnOutroNextButtonPressed;
        }

        private void OnOutroNextButtonPressed()
        {
            // The phone starts three seconds after the press.
            var delay = 3f;
            TimeDelayedCallback(delay, _phone.StartPhone);
        }

        private void OnPhoneAnswered()
        {
            StartCoroutine(coroutine_LevelEnd());
        }

        #region Coroutines

        /// <summary>
        /// Fades the screen to full over two seconds, switches to portrait, waits one frame before
        /// recalculating the outro and phone camera regions and another before moving the camera to
        /// the outro region, then waits one second and fades back over two seconds.
        /// </summary>
        private IEnumerator coroutine_OrientationChange()
        {
            var duration = 2f;
            var t = 0.0f;
            while(t < duration) {
                // Linear progress; at t = 1 of 2 seconds the fader alpha is 0.5.
                var val = t / duration;
                LevelUI.Instance.SetFaderAlpha(Easing.Ease(Easing.Type.Linear, 0, 1, val));

                t += Time.deltaTime;
                yield return null;
            }

            // The regions are recalculated only after the following yield, so the new orientation
            // has a frame to take effect before their sizes are read.
            Screen.orientation = ScreenOrientation.Portrait;

            yield return null;

            // Update regions for the new orientation
            _outroNode.CameraRegion.Recalculate();
            _phoneNode.CameraRegion.Recalculate();

            yield return null;

            // Go to and start outro node
            LevelCamera.Instance.Set(_outroNode.CameraRegion);

            yield return WaitForSeconds(1f);

            t = 0.0f;
            while (t < duration)
            {
                var val = t / duration;
                LevelUI.Instance.SetFaderAlpha(Easing.Ease(Easing.Type.Linear, 1, 0, val));

                t += Time.deltaTime;
                yield return null;
            }
        }

        /// <summary>
        /// Waits two seconds, then turns the fader black and fully opaque, completes the level and
        /// waits a further 2.5 seconds.
        /// </summary>
        private IEnumerator coroutine_LevelEnd()
        {
            yield return new WaitForSeconds(2f);

            LevelUI.Instance.SetFaderColor(Color.black);

            // With a duration of 0 the loop condition 0 < 0 is false, so the loop body is skipped
            // and the alpha goes straight to 1 below.
            var duration = 0f;
            var t = 0.0f;
            while (t < duration)
            {
                var val = t / duration;
                LevelUI.Instance.SetFaderAlpha(Easing.Ease(Easing.Type.Linear, 0, 1, val));

                t += Time.deltaTime;
                yield return null;
            }

            LevelUI.Instance.SetFaderAlpha(1f);

            CompleteLevel();

            yield return WaitForSeconds(2.5f);
        }

        #endregion
    }

}
