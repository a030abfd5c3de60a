/*
 * Completes the content node on the first touch that ends anywhere, through the global touch
 * manager.
 */
using UnityEngine;

namespace Levels.Moving.In
{
    [RequireComponent(typeof(ContentNode))]
    public class MovingIn2LevelPanelYear : AbstractMonoBehaviour
    {
        private ContentNode _contentNode;
        private bool _isComplete;

        protected override void Awake()
        {
            base.Awake();
            _contentNode = GetComponent<ContentNode>();
        }

        protected override void Start()
        {
            base.Start();
            TouchInputManager.Instance.OnTouchEndEvent += OnTouchEnd;
        }

        private void OnTouchEnd(TouchInfo touch)
        {
            if (_isComplete)
            {
                return;
            }
            // Set before completing, so later touches return early and the node is completed only
            // once.
            _isComplete = true;
            _contentNode.CompleteNode();
        }
    }
}
