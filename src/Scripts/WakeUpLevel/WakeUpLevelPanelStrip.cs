/*
 * Runs a scrolling strip panel. Scroll behaviours found under it stay disabled until the panel
 * starts, when scroller input and the behaviours are switched on together. Start music fades in at
 * the transition midpoint. Clicking the next button fades out the stop emitter, halts the
 * scroller, completes the content node and disables the behaviours again.
 */
namespace Levels.WakeUp {
    using UnityEngine;
    public class WakeUpLevelPanelStrip : AbstractWakeUpLevelPanel {
        private const string BGM_VOLUME_PROPERTY = "volume";

        [SerializeField]
        private ContentScroller _scroller;
        [SerializeField]
        private NavButton _button;

        [Header("Audio")]
        [SerializeField]
        private FMODUnity.StudioEventEmitter _bgmStart;
        [SerializeField]
        private FMODUnity.StudioEventEmitter _bgmStop;

        private AbstractWakeUpLevelPanelStripScrollBehaviour[] _scrollBehaviours;

        protected override void Start () {
            base.Start();
            _button.OnClickEvent += OnNextButtonClicked;
            // Collected once here and disabled at once, so they do not react to scrolling before
            // OnPanelStart.
            _scrollBehaviours = GetComponentsInChildren<AbstractWakeUpLevelPanelStripScrollBehaviour>();
            SetScrollBehaviourActive(false);
        }

        private void OnNextButtonClicked () {
            // Both emitters are optional, and each fade is skipped when its emitter is unassigned.
            // The stop emitter fades from 1 to 0 over 3 seconds and is stopped when the fade ends.
            if (_bgmStop != null) {
                Easing.TweenValue(1f, 0f, 3f, Easing.Type.Linear, SetBackgroundMusicStopVolume, _bgmStop.Stop);
            }
            // Scrolling is halted before the node completes and the behaviours are switched off.
            _scroller.StopImmediate();
            CompleteContentNode();
            SetScrollBehaviourActive(false);
        }

        protected override void OnPanelStart () {
            base.OnPanelStart();
            _scroller.SetInput(true);
            SetScrollBehaviourActive(true);
        }

        internal override void OnTransitionMidpoint () {
            base.OnTransitionMidpoint();
            if (_bgmStart != null) {
                _bgmStart.Play();
                Easing.TweenValue(0f, 1f, 2f, Easing.Type.Linear, SetBackgroundMusicStartVolume);
            }
        }

        private void SetBackgroundMusicStartVolume (float volume) {
            _bgmStart.SetParameter(BGM_VOLUME_PROPERTY, volume);
        }

        private void SetBackgroundMusicStopVolume (float volume) {
            _bgmStop.SetParameter(BGM_VOLUME_PROPERTY, volume);
        }

        private void SetScrollBehaviourActive (bool active) {
            foreach (AbstractWakeUpLevelPanelStripScrollBehaviour behaviour in _scrollBehaviours) {
                behaviour.enabled = active;
            }
        }
    }
}
