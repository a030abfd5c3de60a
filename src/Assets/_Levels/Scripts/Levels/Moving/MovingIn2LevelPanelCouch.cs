/*
 * Shows the nav button one second after the panel starts and completes the content node when it is
 * clicked.
 */
using System.Collections;
using UnityEngine;

namespace Levels.Moving.In
{
    [RequireComponent(typeof(ContentNode))]
    public class MovingIn2LevelPanelCouch : AbstractMovingLevelPanel
    {
        [SerializeField]
        private NavButton _navButton;

        protected override void Start()
        {
            base.Start();
            // Hidden without animation at Start, so the button only appears through the fade-in
            // coroutine.
            _navButton.SetStateImmediate(NavButtonState.Hidden);
        }

        protected override void OnPanelStart()
        {
            base.OnPanelStart();
            StartCoroutine(coroutine_FadeIn());
        }

        private void OnNavButtonClicked()
        {
            _contentNode.CompleteNode();
        }

        private IEnumerator coroutine_FadeIn()
        {
            yield return WaitForSeconds(1f);
            _navButton.SetState(NavButtonState.Visible);
            // The click handler is attached only once the button is shown, so clicks before then
            // do nothing.
            _navButton.OnClickEvent += OnNavButtonClicked;
        }
    }
}
