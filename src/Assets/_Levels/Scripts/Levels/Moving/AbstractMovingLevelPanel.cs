/*
 * Base for moving-level panels. It caches the required ContentNode and marks itself started when
 * the node raises its start event; subclasses that override OnPanelStart must call base to set
 * _isStarted.
 */
using UnityEngine;

namespace Levels.Moving
{
    [RequireComponent(typeof(ContentNode))]
    public abstract class AbstractMovingLevelPanel : AbstractMonoBehaviour
    {
        protected ContentNode _contentNode { get; private set; }
        protected bool _isStarted { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            _isStarted = false;
            _contentNode = GetComponent<ContentNode>();
            _contentNode.OnStartEvent += OnPanelStart;
        }

        protected virtual void OnPanelStart()
        {
            _isStarted = true;
        }
    }
}
