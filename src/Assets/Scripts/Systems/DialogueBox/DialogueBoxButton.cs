using System;
using UnityEngine;
using UnityEngine.UI;

namespace Systems.DialogueBox
{
    /// <summary>
    /// One choice of a dialogue box: a button with a localized label that reports its taps to the box
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class DialogueBoxButton : AbstractMonoBehaviour
    {
        /// <summary>
        /// What the button says (a localization term), what it does when tapped,
        /// and whether the back key presses it
        /// </summary>
        public class SetupProperties
        {
            public string labelTerm;

            public Action onClick;

            public bool isBackEvent;

            /// <summary>
            /// isBackEvent starts false. Set it after construction to make the back key press this
            /// button.
            /// </summary>
            public SetupProperties(string labelTerm, Action onClick = null)
            {
                this.labelTerm = labelTerm;
                this.onClick = onClick;
            }
        }

        [SerializeField]
        private Text _label;

        private Button _button;

        public event Action<DialogueBoxButton> OnClickEvent;

        public SetupProperties Properties { get; private set; }

        /// <summary>
        /// The listener is added on instantiation. Properties stays null until Setup, which
        /// DialogueBox calls right after cloning.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            _button = GetComponent<Button>();
            _button.onClick.AddListener(OnButtonClicked);
        }

        public void Setup(SetupProperties properties)
        {
            Properties = properties;
            // Naming the object after its term makes each clone easy to tell apart in the
            // hierarchy.
            name = "DialogueBoxButton_" + properties.labelTerm;
            _label.text = I2.Loc.LocalizationManager.GetTermTranslation(properties.labelTerm);
        }

        private void OnButtonClicked()
        {
            if (OnClickEvent != null)
            {
                OnClickEvent(this);
            }
        }
    }
}
