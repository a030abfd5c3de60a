/*
 * Lets the player scroll down to a puzzle. Node start turns scroller input on. When the scroller
 * reports reaching its end, input is locked, the puzzle's collider is enabled and the puzzle
 * starts. A solved puzzle reveals the nav button, and pressing it raises OnNavButtonPressed and
 * completes the node.
 */
using UnityEngine;
using System;
using Puzzles.Dream;

namespace Game.Levels.Dreams
{
	[RequireComponent(typeof(ContentNode))]
	public class DreamsLevelScrollPuzzlePanel : AbstractDreamsLevelPanel
	{
		public event Action OnNavButtonPressed;
		
		[SerializeField] private ContentScroller _scroller;
		[SerializeField] private DreamPuzzle _puzzle;
		[SerializeField] private NavButton _button;
		[SerializeField] private CameraRegionComponent _bottomCameraRegion;
		[SerializeField] private CameraRegionComponent _topCameraRegion;

		private bool _hasScrolled;

		#region MonoBehaviour

		protected override void Awake()
		{
			base.Awake();
			_puzzle.OnPuzzleCompleteEvent += OnPuzzleComplete;
			_button.OnClickEvent += OnButtonActivate;
			_button.SetStateImmediate(NavButtonState.Hidden);
          
            _scroller.OnScrolledToEnd += OnScrolledToPuzzle;
            // Once the scroller comes to rest at its end, it is halted immediately so no leftover
            // motion moves the view off the puzzle.
            _scroller.OnRestedOnEnd += _scroller.StopImmediate;
        }

        protected override void Start()
        {
	        base.Start();
	        // The puzzle cannot be touched before it is scrolled into view; OnScrolledToPuzzle
	        // re-enables it. Only the first collider GetComponentInChildren finds is toggled.
	        _puzzle.GetComponentInChildren<Collider>().enabled = false;
        }

        protected override void OnNodeStart()
		{
			base.OnNodeStart();
			_scroller.SetInput(true);
		}

		protected override void OnNodeComplete()
		{
			base.OnNodeComplete();
			_scroller.SetInput(false);
		}

		#endregion

		#region Private methods

		private void OnPuzzleComplete(AbstractPuzzle puzzle)
		{
			_button.SetState(NavButtonState.Visible);
		}

		private void OnButtonActivate()
		{
            if(OnNavButtonPressed != null)
                OnNavButtonPressed();

			CompleteNode();
		}

        private void OnScrolledToPuzzle()
        {
	        _hasScrolled = true;
            // Input is turned off so the view stays on the puzzle while it is played.
            _scroller.SetInput(false);
            _puzzle.GetComponentInChildren<Collider>().enabled = true;

            _puzzle.StartPuzzle();
        }

		#endregion
	}
}
