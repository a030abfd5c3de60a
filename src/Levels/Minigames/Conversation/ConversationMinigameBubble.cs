/*
 * Grows a bubble from zero to its original size with an exponential ease-out over 0.7 s. The
 * target size is read in Awake, so Show must run after Awake and on an active object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RektTransform;
using UnityEngine;

namespace Levels.Minigames.Conversation
{
    public class ConversationMinigameBubble : AbstractMonoBehaviour
    {
        private RectTransform _rectTransform;
        private Vector2 _startSize;

        const float DURATION = 0.7f;

        protected override void Awake()
        {
            base.Awake();
            _rectTransform = GetComponent<RectTransform>();
            _startSize = _rectTransform.GetSize();
        }

        public void Show()
        {
            StartCoroutine(coroutine_Show());
        }

        private IEnumerator coroutine_Show()
        {
            float t = 0;
            while (t < DURATION)
            {
                // val runs from 0 up to just below 1; the final SetSize after the loop lands on
                // the exact size.
                float val = t / DURATION;
                _rectTransform.SetWidth(Easing.Ease(Easing.Type.ExpoOut, 0, _startSize.x, val));
                _rectTransform.SetHeight(Easing.Ease(Easing.Type.ExpoOut, 0, _startSize.y, val));
                t += LocalDeltaTime;
                yield return null;
            }

            _rectTransform.SetSize(_startSize);

            yield return null;
        }
    }
}
