/*
 * The other person's bubble, with no behaviour beyond the base class.
 */
using UnityEngine;

namespace Levels.Minigames.Texting 
{
	[RequireComponent(typeof(CanvasGroup))]
	public class TextingMinigameBubbleHim : TextingMinigameAbstractBubble
	{
		
	}
}
