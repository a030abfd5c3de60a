/*
 * Completes the panel's content node once its box puzzle reports completion; the subscription is
 * made in Awake after base.Awake has cached the node.
 */
using Puzzles.Box;
using UnityEngine;

namespace Levels.Moving.Out
{
    [RequireComponent(typeof(ContentNode))]
    public class MovingOut2LevelPanelBox : AbstractMovingLevelPanel
    {
        [SerializeField]
        private BoxPuzzle _boxPuzzle;

        protected override void Awake()
        {
            base.Awake();
            _boxPuzzle.OnPuzzleCompleteEvent += OnBoxPuzzleComplete;
        }

        private void OnBoxPuzzleComplete(AbstractPuzzle puzzle)
        {
            _contentNode.CompleteNode();
        }
    }
}
