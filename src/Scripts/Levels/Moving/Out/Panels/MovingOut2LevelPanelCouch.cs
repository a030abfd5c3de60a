/*
 * Panel that keeps its NavButton hidden from Start. One second after the panel starts, it fades
 * the button in and listens for its click, and the click completes the panel's content node.
 */
using System.Collections;
using Levels.Minigames.Grid;

namespace Levels.Moving.Out
{
	using UnityEngine;
	using Levels.Minigames.Shelf;
	using Daldavel.Audio;
	using System.Collections.Generic;
	
	[RequireComponent(typeof(ContentNode))]
	public class MovingOut2LevelPanelCouch : AbstractMovingLevelPanel
	{
		[SerializeField]
		private NavButton _navButton = default(NavButton);
		
		protected override void Start()
		{
			base.Start();
			this._navButton.SetStateImmediate(NavButtonState.Hidden);
		}

		protected override void OnPanelStart()
		{
			base.OnPanelStart();
			
			StartCoroutine(this.coroutine_FadeIn());
		}

		private void OnNavButtonClicked()
		{
			this._contentNode.CompleteNode();
		}

		private IEnumerator coroutine_FadeIn()
		{
			yield return WaitForSeconds(1.0f);
			this._navButton.SetState(NavButtonState.Visible);
			// Because the subscription waits for the delay, the node cannot be completed before
			// the button is shown.
			this._navButton.OnClickEvent += this.OnNavButtonClicked;
		}
	}

}
