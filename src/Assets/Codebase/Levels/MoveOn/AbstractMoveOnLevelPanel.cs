/*
 * Base for move-on panels, each tied to a ContentNode on the same object. Awake routes the node's
 * start and complete events to virtual hooks, and CompleteContentNode lets subclasses finish their
 * node. The level is looked up lazily from LevelManager.
 */
using UnityEngine;

namespace Levels.MoveOn
{

    [RequireComponent(typeof(ContentNode))]
    public abstract class AbstractMoveOnLevelPanel : AbstractMonoBehaviour
    {

        public MoveOnLevel Level
        {
            get
            {
                if (_level == null)
                {
                    _level = LevelManager.CurrentLevel as MoveOnLevel;
                }

                return _level;
            }
        }

        public ContentNode.State ContentNodeState
        {
            get { return _contentNode.CurrentState; }
        }

        private ContentNode _contentNode;
        private MoveOnLevel _level;

        protected override void Awake()
        {
            base.Awake();

            _contentNode = GetComponent<ContentNode>();
            _contentNode.OnStartEvent += OnNodeStart;
            _contentNode.OnCompleteEvent += OnNodeComplete;
        }

        /// <summary>
        /// Called by MoveOnLevel when a transition into this panel starts or passes its halfway
        /// point.
        /// </summary>
        internal virtual void OnTransitionStart() { }
        internal virtual void OnTransitionMidpoint() { }

        protected virtual void OnPanelStart() { }

        protected virtual void OnNodeComplete() { }

        protected virtual void OnNodeStart()
        {
            this.OnPanelStart();
        }

        protected void CompleteContentNode()
        {
            _contentNode.CompleteNode();
        }

    }
}
