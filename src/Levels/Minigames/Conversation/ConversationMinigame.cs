/*
 * Plays a two-sided chat. Each button press clones and shows a _bubbleHer bubble and disables the
 * button; after 0.8 to 1.0 s it clones a _bubbleHim bubble and re-enables the button. The template
 * bubbles are hidden in Awake and used only as sources for clones under the same parent.
 * OnComplete stops any pending reply and leaves the button disabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Levels.Minigames.Conversation
{
    public class ConversationMinigame : AbstractMonoBehaviour
    {
        [SerializeField] private ConversationMinigameBubble _bubbleHer = null;
        [SerializeField] private ConversationMinigameBubble _bubbleHim = null;
        [Space(5)]
        [SerializeField] private ConversationMinigameButton _button = null;

        private bool _isComplete;

        #region Events

        public event System.Action OnInteractionEvent;

        #endregion

        protected override void Awake()
        {
            base.Awake();

            _button.OnClickEvent += OnButtonActivate;

            _bubbleHim.gameObject.SetActive(false);
            _bubbleHer.gameObject.SetActive(false);
        }

        #region Completions

        public void OnComplete()
        {
            _isComplete = true;

            // Stopping the coroutines cancels a reply in flight, so the wait cannot re-enable the
            // button afterwards.
            StopAllCoroutines();

            _button.IsInteractive = false;
        }

        #endregion

        #region Button Press

        private void OnButtonActivate()
        {
            if (_isComplete == true)
            {
                return;
            }

            // Notify others.
            if (OnInteractionEvent != null)
            {
                OnInteractionEvent();
            }

            CreateNewBubble(_bubbleHer);

            // The button stays off until the reply appears, so presses cannot start overlapping
            // waits.
            _button.IsInteractive = false;

            StartCoroutine(coroutine_WaitForHim());
        }

        private IEnumerator coroutine_WaitForHim()
        {
            yield return WaitForSeconds(UnityEngine.Random.Range(0.8f, 1.0f));

            CreateNewBubble(_bubbleHim);

            _button.IsInteractive = true;
        }

        #endregion

        private void CreateNewBubble(ConversationMinigameBubble bubble)
        {
            // The clone is placed under the template's parent and keeps its world placement,
            // because worldPositionStays is true.
            ConversationMinigameBubble newBubble = Instantiate(bubble, bubble.transform.parent, true);
            // The clone must be active before Show, because Unity cannot start a coroutine on an
            // inactive object.
            newBubble.gameObject.SetActive(true);
            newBubble.Show();
        }
    }
}
