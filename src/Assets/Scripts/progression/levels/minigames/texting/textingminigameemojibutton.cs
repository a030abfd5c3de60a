/*
 * A button that shows one emoji sprite. Setup records the sprite in EmojiSprite and puts it on the
 * Image cached in Awake, so Setup has to run after Awake. The required RectTransform is exposed so
 * callers can position the button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Levels.Minigames.Texting
{
	[RequireComponent(typeof(RectTransform), typeof(CanvasGroup), typeof(Image))]
	public class TextingMinigameEmojiButton : UISimpleButton
	{
        /// Private Members
        private RectTransform _rectTransform;
        private CanvasGroup _canvasGroup;
        private Image _image;

        /// Properties
        public Sprite EmojiSprite { get; private set; }
        public RectTransform RectTransform { get { return _rectTransform; } }

        /// Lifecycle
        protected override void Awake()
		{
			base.Awake();

            _canvasGroup = GetComponent<CanvasGroup>();
            _image = GetComponent<Image>();
            _rectTransform = GetComponent<RectTransform>();
		}

        /// Methods

        public void Setup(Sprite emojiSprite)
        {
            // EmojiSprite keeps the sprite so callers can read back which emoji this button shows.
            EmojiSprite = emojiSprite;
            _image.sprite = emojiSprite;
        }
	}
}
