/*
 * A phone keypad. Digit buttons append their value up to a length of 10, delete removes the last
 * character, and call completes the game only when the entered text equals the stored constant.
 * Handlers are attached in Start, and every change refreshes the on-screen text. After a
 * successful call all input is ignored.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Levels.Minigames.Dialing
{
    public class DialingMinigame : AbstractMonoBehaviour
    {
        private const string KRISH_NUMBER = "0491570110";
        /// <summary>
        /// Checked before each append, so no append starts once the text holds 10 or more
        /// characters.
        /// </summary>
        private const int MAX_NUMBER_LENGTH = 10;

        [SerializeField] private DialingMinigameButton[] _buttons = null;
        [SerializeField] private UISimpleButton _deleteButton = null;
        [SerializeField] private UISimpleButton _callButton = null;
        [SerializeField] private Text _currentText = null;

        private string _currentString = string.Empty;

        /// <summary>
        /// An exact, case-sensitive string comparison with no trimming or formatting.
        /// </summary>
        private bool _isValid => _currentString.Equals(KRISH_NUMBER);

        private bool _isComplete;

        #region Events

        public System.Action OnMinigameComplete;

        #endregion

        protected override void Start()
        {
            base.Start();

            foreach (DialingMinigameButton button in _buttons)
            {
                button.OnButtonPressEvent += OnButtonPress;
            }

            _deleteButton.OnClickEvent += OnDeletePress;

            UpdateString();

            _callButton.OnClickEvent += OnCall;
        }

        #region Button Presses

        private void OnCall()
        {
            // A call with a wrong number does nothing and keeps the typed text.
            if (_isComplete == true || _isValid == false)
            {
                return;
            }

            // Notify others.
            if (OnMinigameComplete != null)
            {
                OnMinigameComplete();
            }

            _isComplete = true;
        }

        private void OnDeletePress()
        {
            if (_isComplete == true)
            {
                return;
            }

            if (_currentString.Length > 0)
            {
                // Drops the last character; when the text is empty, delete does nothing.
                _currentString = _currentString.Substring(0, _currentString.Length - 1);

                UpdateString();
            }
        }

        private void OnButtonPress(string value)
        {
            if (_isComplete == true)
            {
                return;
            }

            if (_currentString.Length < MAX_NUMBER_LENGTH)
            {
                _currentString += value;

                UpdateString();
            }
        }

        #endregion

        private void UpdateString()
        {
            _currentText.text = _currentString;
        }
    }
}
