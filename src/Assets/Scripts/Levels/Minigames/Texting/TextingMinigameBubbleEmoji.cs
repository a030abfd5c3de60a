/*
 * Emoji image in a bubble that pops in. It starts with zero scale and zero preferred size. A 0.25
 * s linear tween then drives the scale to 0.8 with ExpoInOut easing and the preferred width and
 * height to 130 with CubicOut easing, so neighbouring emojis make room as it grows.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using RektTransform;

namespace Levels.Minigames.Texting
{
	/// <summary>
	/// Lets AddComponent on an empty GameObject bring every component Awake reads.
	/// </summary>
	[RequireComponent(typeof(RectTransform), typeof(CanvasGroup), typeof(Image))]
	[RequireComponent(typeof(LayoutElement))]
	public class TextingMinigameBubbleEmoji : AbstractMonoBehaviour
	{
		private const float SIZE = 130f;
		private const float SCALE = 0.8f;
		
		private RectTransform _rectTransform;
		private CanvasGroup _canvasGroup;
		private LayoutElement _layoutElement;
		private Image _image;

		public RectTransform RectTransform { get { return _rectTransform; } }
		
		protected override void Awake()
		{
			base.Awake();
			
			_canvasGroup = GetComponent<CanvasGroup>();
			_image = GetComponent<Image>();
			_rectTransform = GetComponent<RectTransform>();
		
			_layoutElement = GetComponent<LayoutElement>();
			// Zero preferred size, so the layout gives it no space until the tween grows it.
			_layoutElement.preferredHeight = 0f;
			_layoutElement.preferredWidth = 0f;
		}
		
		public void Setup(Sprite emojiSprite)
		{
			_image.sprite = emojiSprite;

			// The rect is full size at once; its visible and layout size come from the scale and
			// LayoutElement tweens.
			_rectTransform.SetSize(Vector2.one * SIZE);
			transform.localScale = Vector3.zero;

			StartCoroutine(Easing.tweenValue_cr(0f, 1f, 0.25f, Easing.Type.Linear, OnScaleTween));
		}
		
		private void OnScaleTween(float value)
		{
			// Scale and layout size use different easings, so the image and the space it takes
			// grow at different rates.
			transform.localScale = Easing.Vector3Ease(Easing.Type.ExpoInOut, Vector3.zero, Vector3.one * SCALE, value);
			float newSize = Easing.Ease(Easing.Type.CubicOut, 0f, SIZE, value);
			_layoutElement.preferredWidth = newSize;
			_layoutElement.preferredHeight = newSize;
		}
	}
}
