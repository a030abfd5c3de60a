/*
 * Forwards the start event of the ContentNode on this GameObject to any OnNodeStartEvent
 * subscribers, then enables input on the assigned content scroller.
 */
using UnityEngine;

public class LettingGoOutroPanel : AbstractMonoBehaviour {

	[SerializeField]
	private ContentScroller _scroller;

	private ContentNode _node;

	public System.Action OnNodeStartEvent;

	protected override void Awake() {
		base.Awake();
		_node = GetComponent<ContentNode>();
		_node.OnStartEvent += OnNodeStart;
	}

	private void OnNodeStart() {
		if (OnNodeStartEvent != null) {
			OnNodeStartEvent();
		}
		_scroller.SetInput(true);
	}
}
