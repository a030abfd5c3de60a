/*
 * Base for panels driven by the ContentNode on the same object. Awake subscribes the overridable
 * start and complete hooks, and CompleteNode finishes the node.
 */
using UnityEngine;

namespace Game.Levels.Dreams
{
	[RequireComponent(typeof(ContentNode))]
	public abstract class AbstractDreamsLevelPanel : AbstractMonoBehaviour
	{

		private ContentNode _contentNode;

		/// <summary>
		/// Subclasses overriding Awake must call this base version, or the hooks stay unsubscribed
		/// and _contentNode stays null.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			_contentNode = GetComponent<ContentNode>();
			_contentNode.OnStartEvent += OnNodeStart;
			_contentNode.OnCompleteEvent += OnNodeComplete;
		}

		protected virtual void OnNodeStart() {}

		protected virtual void OnNodeComplete() {}

		protected void CompleteNode()
		{
			_contentNode.CompleteNode();
		}
	} 
}
