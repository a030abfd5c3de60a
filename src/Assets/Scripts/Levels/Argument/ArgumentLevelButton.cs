/*
 * Lets a navigation button complete a content node. The button can start hidden, and it can appear
 * after a delay when the node starts or completes. When pressed, it completes the node and, if
 * set, advances the ContentSequence found in the scene.
 */
using UnityEngine;

namespace Levels.Argument {
[RequireComponent(typeof(NavButton))]
public class ArgumentLevelButton : AbstractMonoBehaviour {

	#region Variables
	[SerializeField] private ContentNode _contentNode;
	[SerializeField] private bool _showOnContentNodeStart;
	[SerializeField] private bool _showOnContentNodeComplete;
	[SerializeField] private float _showDelay;
	[SerializeField] private bool _moveContentSequenceNext;
	[SerializeField] private bool _hideOnStart = true;
	#endregion Variables

	#region References
	private NavButton _navButton;
	private ContentSequence _contentSequence;
	#endregion References

	#region Initialization
	protected override void Awake() {
		base.Awake();

		_navButton = GetComponent<NavButton>();
		_navButton.OnClickEvent += OnPress;

		// Looked up once and only used when _moveContentSequenceNext is set.
		_contentSequence = FindObjectOfType<ContentSequence>();

		// Register to Contentnode events
		if (_showOnContentNodeStart) {
			_contentNode.OnStartEvent += OnContentNodeEvent;
		}

		// With both show flags set, the button is scheduled to show on both events.
		if (_showOnContentNodeComplete) {
			_contentNode.OnCompleteEvent += OnContentNodeEvent;
		}

		if (_hideOnStart) {
			_navButton.SetStateImmediate(NavButtonState.Hidden);
		}
	}
	#endregion Initialization

	#region Workflow
	private void OnContentNodeEvent() {
		TimeDelayedCallback(_showDelay, () => {
			_navButton.SetState(NavButtonState.Visible);
		});
	}
	#endregion Workflow

	#region Public Functions
	public void ShowButton() {
		_navButton.SetState(NavButtonState.Visible);
	}
	#endregion Public Functions

	#region Input
	private void OnPress() {
		// The node is completed before the sequence is advanced.
		_contentNode.CompleteNode();

		if(_moveContentSequenceNext) {
			_contentSequence.Next();
		}
	}
	#endregion Input
}

}
