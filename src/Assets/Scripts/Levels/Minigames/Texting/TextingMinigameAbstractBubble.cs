/*
 * Base for chat bubbles. It keeps the list of emoji children in the message panel and reports how
 * many there are. Show grows the LayoutElement's preferred height from 0 back to its starting
 * value over 0.7 s, so the surrounding layout opens up for the bubble.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using RektTransform;

namespace Levels.Minigames.Texting
{
	[RequireComponent(typeof(CanvasGroup))]
	public abstract class TextingMinigameAbstractBubble : AbstractMonoBehaviour 
	{
		/// <summary>
		/// Not checked by AddEmoji; callers compare EmojiCount with it.
		/// </summary>
		public const int MAX_EMOJI_COUNT = 3;

		[SerializeField] protected RectTransform _icon = null;
		[SerializeField] protected RectTransform _bubble = null;
		[SerializeField] protected RectTransform _messagePanel = null;

		private List<TextingMinigameBubbleEmoji> _emojis;
		private RectTransform _rectTransform;
		private LayoutElement _layoutElement;
		/// <summary>
		/// Read in Awake as the full height Show animates toward.
		/// </summary>
		private float _startHeight;
		
		public int EmojiCount { get { return _emojis.Count; } }

		protected override void Awake()
		{
			base.Awake();
			_rectTransform = GetComponent<RectTransform>();
			_layoutElement = GetComponent<LayoutElement>();
			_startHeight = _layoutElement.preferredHeight;
			
			_emojis = new List<TextingMinigameBubbleEmoji>();
		}
		
		public virtual TextingMinigameBubbleEmoji AddEmoji(Sprite emojiSprite)
		{
			// Builds the emoji on a new GameObject; its RequireComponent attributes supply the
			// RectTransform, Image and the rest.
			GameObject emoji = new GameObject("[Emoji] " + emojiSprite.name);
			TextingMinigameBubbleEmoji newEmoji = emoji.AddComponent<TextingMinigameBubbleEmoji>();
			_emojis.Add(newEmoji);
			// Parented without keeping its world position, so it takes the panel's local space
			// before Setup sizes it.
			newEmoji.RectTransform.SetParent(_messagePanel, false);
			newEmoji.Setup(emojiSprite);
			return newEmoji;
		}
		
		public void RemoveEmoji(TextingMinigameBubbleEmoji emoji)
		{
			// Only emojis owned by this bubble are removed and destroyed.
			if (_emojis.Contains(emoji))
			{
				_emojis.Remove(emoji);
				Destroy(emoji.gameObject);
			}
		}
		
		public void Show()
		{
			StartCoroutine(coroutine_Show());
		}
		
		private IEnumerator coroutine_Show()
		{
			float t = 0f;
			while (t < 0.7f)
			{
				float val = t / 0.7f;
				_layoutElement.preferredHeight = Easing.Ease(Easing.Type.ExpoOut, 0f, _startHeight, val);
				t += LocalDeltaTime;
				yield return null;
			}
			// Snaps to the full height, since the loop ends before val reaches 1.
			_layoutElement.preferredHeight = _startHeight;
			yield return null;
		}
	}
}
