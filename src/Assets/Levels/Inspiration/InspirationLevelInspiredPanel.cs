/*
 * Shows the panel's nav button one second after its content node starts and completes the node
 * when the button is clicked. The click handler is attached only when the button becomes visible.
 */
namespace Levels.Inspiration {

	using UnityEngine;
	using System.Collections;

	[RequireComponent(typeof(ContentNode))]
	public class InspirationLevelInspiredPanel : AbstractMonoBehaviour {

		[SerializeField]
		private NavButton _navButton = null;

    private ContentNode _contentNode;

    protected override void Awake() {
      base.Awake();

      _contentNode = GetComponent<ContentNode>();
      _contentNode.OnStartEvent += OnNodeStart;

      _navButton.SetStateImmediate(NavButtonState.Hidden);
		}

    private void OnNavButtonClick() {
      _contentNode.CompleteNode();
    }

    private void OnNodeStart() {
      StartCoroutine(coroutine_StartPanel());
    }
    
    private IEnumerator coroutine_StartPanel() {
      yield return new WaitForSeconds(1f);
      _navButton.SetState(NavButtonState.Visible);
      _navButton.OnClickEvent += OnNavButtonClick;
    }
	}
}
