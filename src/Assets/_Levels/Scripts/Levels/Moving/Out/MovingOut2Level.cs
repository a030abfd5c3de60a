/*
 * Completes the level when the outro's next-level button is clicked.
 */
using UnityEngine;

namespace Levels.Moving.Out
{
    public class MovingOut2Level : AbstractLevel
    {
        [Header("Outro")]
        [SerializeField]
        private NavButton _nextLevelButton;

        protected override void Start()
        {
            base.Start();
            _nextLevelButton.OnClickEvent += OnNextLevelPressed;
        }

        private void OnNextLevelPressed()
        {
            CompleteLevel();
        }
    }
}
