/*
 * The player's bubble. It starts with the outline fully drawn and the fill empty. Send runs two
 * coroutines side by side: an elastic scale pump on the bubble over 1.2 s, and a TIME_SEND
 * sine-eased fill that swaps the outline for the fill.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Levels.Minigames.Texting
{
	[RequireComponent(typeof(CanvasGroup))]
	public class TextingMinigameBubbleHer : TextingMinigameAbstractBubble
	{
		/// <summary>
		/// TextingMinigame waits this long after Send before it clears the bubble.
		/// </summary>
		public const float TIME_SEND = 0.5f;
		
		[Header("Her")]
			[SerializeField] private Image _fill;
			[SerializeField] private Image _outline;
	
		protected override void Awake()
		{
			base.Awake();
			SetFill(0f);
		}

		public override TextingMinigameBubbleEmoji AddEmoji(Sprite emojiSprite)
		{
			TextingMinigameBubbleEmoji emoji = base.AddEmoji(emojiSprite);
			return emoji;
		}

		private void SetFill(float t)
		{
			_fill.fillAmount = t;
			// The outline and the fill always add up to 1, so one replaces the other as the fill
			// grows.
			_outline.fillAmount = 1f - t;
		}

		public void Send()
		{
			StartCoroutine(coroutine_Pump());
			StartCoroutine(coroutine_Send());
		}
		
		private IEnumerator coroutine_Pump()
		{
			Vector3 start = Vector3.one;
			Vector3 end = start * 1.1f;
			// Passed the 1.1 scale before the 1.0 scale, over 1.2 s with ElasticOut easing.
			yield return Easing.tweenScale_cr(_bubble, end, start, 1.2f, Easing.Type.ElasticOut);
		}
		
		private IEnumerator coroutine_Send()
		{
			float t = 0f;
			while (t < TIME_SEND)
			{
				float val = t / TIME_SEND;
				SetFill(Easing.Ease(Easing.Type.SineInOut, 0f, 1f, val));
				t += LocalDeltaTime;
				yield return null;
			}
			// Snaps to fully filled, since the loop ends before val reaches 1.
			SetFill(1f);
			yield return null;
		}
	}
}
