/*
 * Wraps the pull minigame: shows a touch hint three seconds after the panel starts, and when the
 * paint object reports completion, completes the content node and stops the hint.
 */
namespace Levels.WakeUp {
    using UnityEngine;
    public class WakeUpLevelPanelPull : AbstractWakeUpLevelPanel {

        [SerializeField]
        private WakeUpLevelPanelPullPaintObject _paint;
        [SerializeField]
        private TouchHint _touchHint;

        protected override void Start () {
            base.Start();
            _paint.OnCompleteAction += OnMinigameComplete;
        }

        protected override void OnPanelStart () {
            base.OnPanelStart();
            TimeDelayedCallback(3f, _touchHint.Play);
        }

        private void OnMinigameComplete () {
            CompleteContentNode();
            _touchHint.Stop();
        }
    }
}
