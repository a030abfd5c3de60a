/*
 * Runs the phone-answering panel. It starts the phone minigame when the content node starts. Once
 * the call is answered, it waits 1.5 s, completes the node, slides the phone container 2500 units
 * down over one second, and disables the nearest GraphicRaycaster so the panel takes no more taps.
 */
using System.Collections;
using System.Collections.Generic;
using Levels.Minigames.PhoneAnswering;
using UnityEngine;
using UnityEngine.UI;

namespace Levels.Adulthood3
{
    [RequireComponent(typeof(ContentNode))]
    public class Adulthood3LevelPanelPhone : AbstractAdulthood3LevelInteractivePanel
    {

        #region Inspector
        [SerializeField]
        private PhoneAnsweringMinigame _phoneGame;
        [SerializeField]
        private Transform _phoneContainer;
        #endregion

        protected override void Awake()
        {
            base.Awake();
            _phoneGame.OnCallAnsweredEvent += OnPhoneAnswered;
        }
        /// <summary>
        /// Uses OnNodeStart instead of OnPanelStart, so the phone starts as soon as the node
        /// begins.
        /// </summary>
        protected override void OnNodeStart()
        {
            base.OnNodeStart();
            _phoneGame.StartPhone();
        }

        private void OnPhoneAnswered()
        {
            StartCoroutine(coroutine_Complete());
        }

        #region Coroutines

        private IEnumerator coroutine_Complete()
        {
            yield return WaitForSeconds(1.5f);
            CompleteContentNode();
            Vector3 startPosition = _phoneContainer.localPosition;
            Vector3 endPosition = startPosition + new Vector3(0f, -2500f, 0f);
            StartCoroutine(Easing.tweenPosition_cr(_phoneContainer, true, startPosition, endPosition, 1f, Easing.Type.QuadIn));
            // GetComponentInParent also checks the container itself, so the nearest raycaster up
            // the hierarchy is turned off.
            _contentContainer.GetComponentInParent<GraphicRaycaster>().enabled = false;
        }
        #endregion
    }
}
