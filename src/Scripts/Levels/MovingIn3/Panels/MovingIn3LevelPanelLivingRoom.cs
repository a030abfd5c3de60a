/*
 * Items panel that also hides the shared tray right after the base completion locks items and
 * flushes the tray.
 */
using Levels.Minigames.Grid;

namespace Levels.MovingIn3
{
	using UnityEngine;
	using Daldavel.Audio;
	
	[RequireComponent(typeof(ContentNode))]
	public class MovingIn3LevelPanelLivingRoom : AbstractMovingIn3LevelItemsPanel
	{
		protected override void OnNodeComplete()
		{
			base.OnNodeComplete();

			this._tray.IsVisible = false;
			
		}

		
	}
}
