/*
 * Items panel that uses the base behaviour unchanged, tray storage included.
 */
namespace Levels.MovingIn3
{
	using UnityEngine;
	using Daldavel.Audio;

	[RequireComponent(typeof(ContentNode))]
	public class MovingIn3LevelPanelShoes : AbstractMovingIn3LevelItemsPanel
	{
	}

}
