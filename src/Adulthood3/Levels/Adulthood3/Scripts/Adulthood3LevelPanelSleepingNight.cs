/*
 * Hides the navigation button immediately in Start and switches it to visible through the
 * non-immediate SetState only once the panel starts.
 */
using UnityEngine;

namespace Levels.Adulthood3
{
    public class Adulthood3LevelPanelSleepingNight : AbstractAdulthood3LevelInteractivePanel
    {
        #region Inspector
        [SerializeField]
        private NavButton _navButton;
        #endregion

        protected override void Start()
        {
            base.Start();
            _navButton.SetStateImmediate(NavButtonState.Hidden);
        }

        protected override void OnPanelStart()
        {
            base.OnPanelStart();
            _navButton.SetState(NavButtonState.Visible);
        }
    }
}
