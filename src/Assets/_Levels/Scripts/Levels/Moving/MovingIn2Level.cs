/*
 * Wires the level's end sequence. When the final panel completes, the tray is set up with storage
 * kept but no tray, no slots and no items. When the outro starts, strip scrolling is enabled and
 * the tray is hidden, and the nav button completes the level.
 */
using UnityEngine;

namespace Levels.Moving.In
{
	public class MovingIn2Level : AbstractLevel
	{
		[Header("Panels")]
		[SerializeField]
		private ContentNode _finalPanel;

		[Header("Tray")]
		[SerializeField]
		private Minigames.Shelf.ShelfMinigameTray _tray;

		[Header("Outro")]
		[SerializeField]
		private ContentNode _outro;
        [SerializeField]
        private StripScroller _stripScroller;
        [SerializeField]
		private NavButton _navButton;

		protected override void Start()
		{
			base.Start();
			_navButton.OnClickEvent += OnEndButtonPressed;
			_outro.OnStartEvent += OnOutroStart;
			_finalPanel.OnCompleteEvent += OnFinalPanelComplete;
		}

		private void OnFinalPanelComplete()
		{
			_tray.Setup(false, true, 0, new Minigames.Shelf.ShelfMinigameItem[0]);
		}

		private void OnOutroStart()
		{
			_stripScroller.EnableScrolling();
			_tray.gameObject.SetActive(false);
		}

		private void OnEndButtonPressed()
		{
			CompleteLevel();
		}
	}
}
