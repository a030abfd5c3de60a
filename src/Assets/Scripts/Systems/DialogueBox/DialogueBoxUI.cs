/*
 * Keeps the scene's dialogue boxes and the shared fader behind them. CreateDialogueBox clones a
 * hidden portrait or landscape template, sets it up, and tracks it in _boxes. When a box raises
 * its dismiss event, OnBoxDismissed drops it from the list. UpdateVisibility then shows the fader
 * and sets IsActive only while at least one box is still tracked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Systems.DialogueBox
{
    public class DialogueBoxUI : AbstractMonoBehaviour
    {
        public const string PATH = "UI/DialogueBoxUI";

        public static DialogueBoxUI Instance { get; private set; }
        public static bool IsActive { get; private set; }

        [SerializeField]
        private DialogueBoxFader _fader;

        [SerializeField]
        private DialogueBox _dialogueBoxPortraitTemplate;

        [SerializeField]
        private DialogueBox _dialogueBoxLandscapeTemplate;

        [SerializeField]
        private CanvasScaler _canvasScaler;

        private List<DialogueBox> _boxes = new List<DialogueBox>();

        protected override void Awake()
        {
            base.Awake();

            // The first instance to wake becomes Instance; later ones leave it unchanged.
            // OnDestroy clears it only when this instance is the one stored.
            if (Instance == null)
            {
                Instance = this;
            }
        }

        protected override void Start()
        {
            base.Start();

            _dialogueBoxPortraitTemplate.gameObject.SetActive(false);
            _dialogueBoxLandscapeTemplate.gameObject.SetActive(false);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (Instance == this)
            {
                Instance = null;
            }
        }

        public void DismissAll()
        {
            // Loops over a copy so the loop keeps working if OnBoxDismissed removes entries from
            // _boxes while it runs.
            var list = new List<DialogueBox>(_boxes);

            foreach (var box in list)
            {
                box.Dismiss();
            }
        }

        public DialogueBox CreateDialogueBox(DialogueBox.SetupProperties setupProperties, params DialogueBoxButton.SetupProperties[] buttonProperties)
        {
            DialogueBox template = _dialogueBoxPortraitTemplate;

            // A wider-than-tall screen (e.g. 1920x1080) uses the landscape template and makes the
            // scaler match height. A square or tall screen keeps the portrait template.
            if (Screen.width > Screen.height)
            {
                _canvasScaler.matchWidthOrHeight = 1.0f;
                template = _dialogueBoxLandscapeTemplate;
            }

            // The template is enabled only for the clone call, so the copy starts active while the
            // template stays hidden.
            template.gameObject.SetActive(true);
            var box = Instantiate(template, template.transform.parent);
            template.gameObject.SetActive(false);

            box.Setup(setupProperties, buttonProperties);

            box.OnDismissEvent += OnBoxDismissed;
            _boxes.Add(box);
            UpdateVisibility();

            return box;
        }

        private void OnBoxDismissed(DialogueBox box)
        {
            if (_boxes.Contains(box))
            {
                _boxes.Remove(box);
            }

            UpdateVisibility();
        }

        private void UpdateVisibility()
        {
            // For example, with two boxes open, dismissing one leaves the count at 1, so the fader
            // stays visible.
            IsActive = _fader.IsVisible = _boxes.Count > 0;
        }

        public void OnFaderClicked(BaseEventData eventData)
        {
            // Clicking the fader dismisses every open box, the same way DismissAll does.
            var list = new List<DialogueBox>(_boxes);

            foreach (var box in list)
            {
                box.Dismiss();
            }
        }
    }
}
