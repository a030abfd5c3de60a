/*
 * Hides the nav button immediately at Start, then animates it to visible through SetState when the
 * panel starts. There is no other logic, so this panel only ends through the nav button's own
 * handling.
 */
using UnityEngine;


namespace Levels.Faded
{
    public class FadedLevelPanelSleepingNight : AbstractFadedLevelInteractivePanel
    {
        #region Serialized

        [SerializeField]
        private NavButton _navButton;

        #endregion

        #region AbstractFadedLevelPanel Implementation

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

        #endregion
    }
}
