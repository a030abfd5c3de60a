/*
 * Forwards a click on its UISimpleButton as OnButtonPressEvent, carrying this key's configured
 * string. The subscription is made in Start.
 */
using UnityEngine;

namespace Levels.Minigames.Dialing
{
    public class DialingMinigameButton : AbstractMonoBehaviour
    {
        [SerializeField] private string _value = null;
        [SerializeField] private UISimpleButton _button = null;

        public delegate void DialingAction(string value);

        public DialingAction OnButtonPressEvent;

        protected override void Start()
        {
            base.Start();

            _button.OnClickEvent += OnPress;
        }

        private void OnPress()
        {
            // Notify others.
            if (OnButtonPressEvent != null)
            {
                // Passes the string set in the inspector, which the keypad appends as it is.
                OnButtonPressEvent(_value);
            }
        }
    }
}
