/*
 * Forwards clicks from the serialized NavButtons to one OnNodePressed delegate, passing along
 * which button was clicked.
 */
using UnityEngine;

namespace Levels.Rediscovery {
    public class RediscoveryMuralInput : AbstractMonoBehaviour {

        public delegate void NodeEvent(NavButton node);
        
        [SerializeField]
        private NavButton[] _nodes;

        public NodeEvent OnNodePressed;

        #region Init

        protected override void Awake()
        {
            base.Awake();

            foreach (var node in _nodes) {
                // Since C# 5 each foreach iteration has its own node variable, so each lambda
                // reports the button it was attached to.
                node.OnClickEvent += () => HandleNodePressed(node);
            }
        }

        #endregion

        private void HandleNodePressed(NavButton node)
        {
            // With no subscriber, a click does nothing.
            if (OnNodePressed != null)
                OnNodePressed(node);
        }
    }
}
