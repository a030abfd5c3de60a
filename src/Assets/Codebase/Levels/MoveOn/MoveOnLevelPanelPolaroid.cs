/*
 * Panel that, once its node starts, completes the node on any touch end while the node is still in
 * the Started state.
 */
namespace Levels.MoveOn
{

    public class MoveOnLevelPanelPolaroid : AbstractMoveOnLevelPanel
    {

        protected override void OnNodeStart()
        {
            base.OnNodeStart();

            TouchInputManager.Instance.OnTouchEndEvent += OnTouchEnd;
        }

        private void OnTouchEnd(TouchInfo touch)
        {
            if (this.ContentNodeState == ContentNode.State.Started)
            {
                this.CompleteContentNode();
            }
        }

    }
}
