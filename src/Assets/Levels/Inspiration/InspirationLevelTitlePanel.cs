/*
 * Controls the title panel's scrolling. Input is enabled when the content node starts and turned
 * off once the scroller reaches the end. When the scroller comes to rest there, the nav button is
 * shown. Clicking it hides the button, completes the node and stops the scroller immediately.
 */
namespace Levels.Inspiration {
	using UnityEngine;

	[RequireComponent(typeof(ContentNode))]
  public class InspirationLevelTitlePanel : AbstractMonoBehaviour {
    
    [SerializeField]
    private ContentScroller _scroller = null;
    [SerializeField]
    private NavButton _navButton = null;

    private ContentNode _contentNode;

    protected override void Awake() {
      base.Awake();
      
      _contentNode = GetComponent<ContentNode>();
      _contentNode.OnStartEvent += OnNodeStart;
      
      _scroller.OnScrolledToEnd += () => {
        _scroller.SetInput(false);
      };
      _scroller.OnRestedOnEnd += OnRestedOnEnd;
    }

    private void OnNodeStart() {
      _scroller.SetInput(true);
    }

    private void OnRestedOnEnd() {
      _navButton.SetState(NavButtonState.Visible);
      _navButton.OnClickEvent += OnNavButtonClicked;
    }

    private void OnNavButtonClicked() {
      _navButton.SetState(NavButtonState.Hidden);

      _contentNode.CompleteNode();
      _scroller.StopImmediate();
    }
  }
}
