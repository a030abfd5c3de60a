/*
 * Adds no behaviour to AbstractTouchPadMinigame and only requires a CanvasGroup on the same
 * object.
 */
using UnityEngine;

namespace Levels.Minigames.Sexytime
{
    [RequireComponent(typeof(CanvasGroup))]
    public class SexytimeMinigame : AbstractTouchPadMinigame
    {
    }
}
