/*
 * A scroll panel whose nav button stays hidden until its puzzle reports completion. The puzzle is
 * started when the node starts, and a button press raises OnNavButtonPressed and then completes
 * the node.
 */
using UnityEngine;
using System;
using Puzzles.Dream;

namespace Game.Levels.Dreams
{
	[RequireComponent(typeof(ContentNode))]
	public class DreamsLevelPuzzlePanel : DreamsLevelScrollPanel
	{
		public event Action OnNavButtonPressed;
		
		[SerializeField]
		private DreamPuzzle _puzzle;

		#region MonoBehaviour

		protected override void Awake()
		{
			base.Awake();
			_puzzle.OnPuzzleCompleteEvent += OnPuzzleComplete;
			_button.OnClickEvent += OnButtonActivate;
			// The button starts hidden, and only OnPuzzleComplete shows it.
			_button.SetStateImmediate(NavButtonState.Hidden);
		}

		protected override void OnNodeStart()
		{
			base.OnNodeStart();
			_puzzle.StartPuzzle();
		}

		#endregion

		#region Private methods

		private void OnPuzzleComplete(AbstractPuzzle puzzle)
		{
			_button.SetState(NavButtonState.Visible);
		}

		private void OnButtonActivate()
		{
			// The event is null when nothing has subscribed, so it is only invoked after this
			// check.
			if (OnNavButtonPressed != null)
				OnNavButtonPressed();

			CompleteNode();
		}

		#endregion
			
	}
}
