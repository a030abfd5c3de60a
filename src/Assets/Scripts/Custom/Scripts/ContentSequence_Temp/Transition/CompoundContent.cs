/*
 * Completes its own node once every node in its list is complete, checking the whole list again
 * each time one of them completes.
 */
using UnityEngine;

namespace Renmelor.CSM
{
    [RequireComponent(typeof(ContentNode))]
    public class CompoundContent : AbstractMonoBehaviour
    {
        [SerializeField] private ContentNode[]    _nodes;

        private ContentNode _node;

        protected override void Awake()
        {
            base.Awake();

            _node = GetComponent<ContentNode>();

            // With an empty list no completion event ever arrives, so this component never
            // completes its own node.
            foreach (ContentNode n in _nodes)
            {
                n.OnCompleteEvent += OnCompleteEvent;
            }
        }
        private void OnCompleteEvent()
        {
            foreach (ContentNode n in _nodes)
            {
                if (n.CurrentState != ContentNode.State.Complete)
                    return;
            }

            _node.CompleteNode();
        }
    }
}
