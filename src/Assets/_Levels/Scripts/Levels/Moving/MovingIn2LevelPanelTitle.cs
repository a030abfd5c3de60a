/*
 * Completes this panel's content node as soon as the box puzzle reports completion; the panel
 * keeps its own ContentNode reference instead of using the moving panel base.
 */
using Puzzles.Box;
using UnityEngine;

namespace Levels.Moving.In
{
    [RequireComponent(typeof(ContentNode))]
    public class MovingIn2LevelPanelTitle : AbstractMonoBehaviour
    {
        [SerializeField]
        private BoxPuzzle _boxPuzzle;

        private ContentNode _contentNode;

        protected override void Awake()
        {
            base.Awake();
            _contentNode = GetComponent<ContentNode>();
            _boxPuzzle.OnPuzzleCompleteEvent += OnBoxPuzzleComplete;
        }

        private void OnBoxPuzzleComplete(AbstractPuzzle puzzle)
        {
            _contentNode.CompleteNode();
        }
    }
}
