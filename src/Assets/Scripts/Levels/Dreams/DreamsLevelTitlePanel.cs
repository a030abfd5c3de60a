/*
 * Completes its content node when its nav button is clicked.
 */
using UnityEngine;

namespace Game.Levels.Dreams
{
	[RequireComponent(typeof(ContentNode))]
	public class DreamsLevelTitlePanel : AbstractDreamsLevelPanel
	{
		[SerializeField]
		protected NavButton _button;

		#region MonoBehaviour

		protected override void Awake()
		{
			base.Awake();
			_button.OnClickEvent += OnButtonActivate;
		}

		#endregion

		#region Private methods

		private void OnButtonActivate()
		{
			CompleteNode();
		}

		#endregion
		
	}
}
