using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Systems.DialogueBox
{
    /// <summary>
    /// A box showing a localized message and one button per choice; tapping a button dismisses the box,
    /// then runs that button's callback. A button marked as the back event is also pressed by the back key.
    /// </summary>
    public class DialogueBox : AbstractMonoBehaviour
    {
        /// <summary>
        /// What the box says: the localization term of its message
        /// </summary>
        public class SetupProperties
        {
            public string messageTerm;

            public SetupProperties(string messageTerm)
            {
                this.messageTerm = messageTerm;
            }
        }

        [SerializeField]
        private Text _messageText;

        [SerializeField]
        private DialogueBoxButton _buttonTemplate;

        private List<DialogueBoxButton> _buttons = new List<DialogueBoxButton>();

        private DialogueBoxButton _backButton;

        private bool _isDismissed;

        public event Action<DialogueBox> OnDismissEvent;

        /// <summary>
        /// Call once per box. Each call adds another set of buttons, and registers another back
        /// action if a back button is marked.
        /// </summary>
        public void Setup(SetupProperties setupProperties, DialogueBoxButton.SetupProperties[] buttonProperties)
        {
            _messageText.text = I2.Loc.LocalizationManager.GetTermTranslation(setupProperties.messageTerm);

            // The template stays hidden and only serves as the source of clones. The clones share
            // its parent, so the layout places them.
            _buttonTemplate.gameObject.SetActive(false);

            foreach (var properties in buttonProperties)
            {
                var button = Instantiate(_buttonTemplate, _buttonTemplate.transform.parent);
                button.gameObject.SetActive(true);
                button.Setup(properties);
                button.OnClickEvent += OnButtonClicked;
                _buttons.Add(button);

                if (properties.isBackEvent)
                {
                    // If several buttons are marked as the back event, the last one wins.
                    _backButton = button;
                }
            }

            if (_backButton != null)
            {
                GameCore.Instance.RegisterBackAction(OnBackPressed);
            }
        }

        /// <summary>
        /// Safe to call twice. The back action is unregistered before OnDismissEvent is raised.
        /// Destroy takes effect at the end of the frame, so the caller's code after Dismiss still
        /// runs.
        /// </summary>
        public void Dismiss()
        {
            if (_isDismissed)
            {
                return;
            }

            _isDismissed = true;

            if (_backButton != null)
            {
                GameCore.Instance.UnregisterBackAction(OnBackPressed);
            }

            if (OnDismissEvent != null)
            {
                OnDismissEvent(this);
            }

            Destroy(gameObject);
        }

        private void OnBackPressed()
        {
            OnButtonClicked(_backButton);
        }

        private void OnButtonClicked(DialogueBoxButton button)
        {
            // Ignores a second tap, or the back key, arriving after the box was dismissed in the
            // same frame.
            if (_isDismissed)
            {
                return;
            }

            // Dismiss first, so the callback (often a scene load or another dialogue) finds no box open.
            Dismiss();

            if (button.Properties.onClick != null)
            {
                button.Properties.onClick();
            }
        }
    }
}
