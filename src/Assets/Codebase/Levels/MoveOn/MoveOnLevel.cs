/*
 * Runs the move-on level. Every node transition in the content sequence tells its destination
 * panel when the transition starts and on each update from halfway on. When the window panel
 * reports completion, the level finishes with a 3-second loading-screen fade-out.
 */
using Renmelor.CSM;
using UnityEngine;
using UnityEngine.Events;

namespace Levels.MoveOn
{

    public class MoveOnLevel : AbstractLevel
    {

        [SerializeField]
        private ContentSequence _contentSequence;
        [SerializeField]
        private MoveOnLevelPanelWindow _windowPanel;

        protected override void Start()
        {
            base.Start();

            _windowPanel.OnPanelCompleteEvent += OnLevelComplete;

            var properties = _contentSequence.Nodes;

            foreach (var property in properties)
            {
                property.ToNext.OnUpdateEvent.AddListener(OnNodeTransitionUpdate);
                property.ToNext.OnStartEvent.AddListener(OnNodeTransitionStart);
            }
        }

        private void OnLevelComplete()
        {
            RenmelorLoadingScreen.OverrideLoaderFadeOutTime = true;
            RenmelorLoadingScreen.LoaderFadeOutTime = 3.0f;
            this.CompleteLevel();
        }

        private void OnNodeTransitionStart(TransitionEventInfo transitionInfo)
        {
            // Every transition target must carry an AbstractMoveOnLevelPanel for this call to
            // reach a panel.
            var panel = transitionInfo.to.GetComponent<AbstractMoveOnLevelPanel>();
            panel.OnTransitionStart();
        }

        private void OnNodeTransitionUpdate(TransitionEventInfo transitionInfo)
        {
            // This matches every update from t = 0.5 onward, not just one, so OnTransitionMidpoint
            // can run several times per transition.
            if (transitionInfo.t >= 0.5f)
            {
                var panel = transitionInfo.to.GetComponent<AbstractMoveOnLevelPanel>();
                panel.OnTransitionMidpoint();
            }
        }

    }
}
