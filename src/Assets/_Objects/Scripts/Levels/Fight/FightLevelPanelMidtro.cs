/*
 * A midtro panel that hides its next button at start, shows it one second after its content node
 * starts, and completes the node when the button is clicked.
 */
using UnityEngine;

namespace Levels.Fight
{
	[RequireComponent(typeof(ContentNode))]
	public class FightLevelPanelMidtro : AbstractMonoBehaviour
	{
		[SerializeField] NavButton 	_nextButton;

		ContentNode 				_contentNode;

		protected override void Awake()
		{
			base.Awake();

			// RequireComponent guarantees this ContentNode exists.
			_contentNode = GetComponent<ContentNode>();
			_contentNode.OnStartEvent += OnNodeStart;
		}

		protected override void Start()
		{
			base.Start();

			_nextButton.SetStateImmediate(NavButtonState.Hidden);
			_nextButton.OnClickEvent += OnNextButtonClick;
		}

		private void OnNextButtonClick()
		{
			_contentNode.CompleteNode();
		}

		private void OnNodeStart()
		{
			TimeDelayedCallback(1f, () => 
			{
				_nextButton.SetState(NavButtonState.Visible);
			});
		}
	}
}
