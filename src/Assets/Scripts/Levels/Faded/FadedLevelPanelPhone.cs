/*
 * Starts the phone minigame when the node starts, rather than in OnPanelStart. It calls base so
 * OnPanelStart still runs. Once the call is answered, it waits 1.5 s, completes the node, slides
 * the phone container 2500 units down over one second with QuadIn, and disables the
 * GraphicRaycaster found on the content container or its ancestors so that canvas stops taking UI
 * input.
 */
using UnityEngine;
using System.Collections;
using System;
using Levels.Minigames.PhoneAnswering;

namespace Levels.Faded
{
    [RequireComponent(typeof(ContentNode))]
    public class FadedLevelPanelPhone : AbstractFadedLevelInteractivePanel
    {

        #region Serialized

        [SerializeField]
        private PhoneAnsweringMinigame _phoneGame;

        [SerializeField]
        private Transform _phoneContainer;

        #endregion

        #region AbstractFadedLevelPanel Implementation

        protected override void Awake()
        {
            base.Awake();

            _phoneGame.OnCallAnsweredEvent += OnPhoneAnswered;
        }

        protected override void OnNodeStart()
        {
            base.OnNodeStart();

            _phoneGame.StartPhone();
        }

        #endregion

        #region Event Handling

        private void OnPhoneAnswered()
        {
            StartCoroutine(coroutine_Complete());
        }

        #endregion

        private IEnumerator coroutine_Complete()
        {
            yield return WaitForSeconds(1.5f);

            CompleteContentNode();

            Vector3 startPosition = _phoneContainer.localPosition;
            Vector3 endPosition = startPosition + new Vector3(0, -2500, 0);
            StartCoroutine(Easing.tweenPosition_cr(_phoneContainer, true, startPosition, endPosition, 1f, Easing.Type.QuadIn));

            _contentContainer.GetComponentInParent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
        }
    }
}
