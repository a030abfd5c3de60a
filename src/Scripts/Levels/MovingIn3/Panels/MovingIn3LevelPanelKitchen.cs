/*
 * Items panel that uses the base behaviour unchanged, tray storage included.
 */
using Levels.Minigames.Grid;

namespace Levels.MovingIn3
{
	using UnityEngine;
	using Daldavel.Audio;

	[RequireComponent(typeof(ContentNode))]
	public class MovingIn3LevelPanelKitchen : AbstractMovingIn3LevelItemsPanel
	{
	}
}
