/*
 * One card with an image and two buttons. The first click on either button marks the card complete
 * and reports the button type once through OnInteractedEvent. Pressing either button locks both,
 * so only one can be used. Setup names the card, links it to its controller, and randomly flips
 * the image.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Levels.Minigames.Social
{
	public class SocialMinigameCard : AbstractMonoBehaviour 
	{
		public delegate void OnInteractionDelegate(SocialMinigameCardButton.Type button);
		public event OnInteractionDelegate OnInteractedEvent;
		
		[Header("Image")] [SerializeField] private Image _cardImage = null;
		
		[Header("Buttons")] [SerializeField] private SocialMinigameCardButton _buttonRetweet = null;
		[SerializeField] private SocialMinigameCardButton _buttonHeart = null;

		private bool _isComplete;
		private CanvasGroup _canvasGroup;
		private SocialMinigame _controller;

		public bool IsComplete { get { return _isComplete; } }
		
		protected override void Awake()
		{
			base.Awake();
			
			_canvasGroup = GetComponent<CanvasGroup>();
			_isComplete = false;
			
			_buttonRetweet.Setup(this);
			_buttonHeart.Setup(this);
			
			// The retweet button reports Reblog and the heart reports Like.
			_buttonRetweet.OnClickEvent += () => OnButtonClicked(SocialMinigameCardButton.Type.Reblog);
			_buttonHeart.OnClickEvent += () => OnButtonClicked(SocialMinigameCardButton.Type.Like);
			
			_buttonRetweet.OnPointerDownEvent += OnButtonDown;
			_buttonHeart.OnPointerDownEvent += OnButtonDown;
		}
		
		private void OnButtonClicked(SocialMinigameCardButton.Type button)
		{
			// Later clicks are ignored, so each card reports at most once.
			if (_isComplete) return;
			_canvasGroup.interactable = false;
			_isComplete = true;
			
			if (OnInteractedEvent != null) OnInteractedEvent(button);
		}
		
		private void OnButtonDown()
		{
			// Locks both buttons on press. The pressed button still clicks on release, because its
			// OnPointerUp checks only its own pressed flag.
			_buttonHeart.IsInteractive = false;
			_buttonRetweet.IsInteractive = false;
		}
		
		public void Setup(SocialMinigame controller, Sprite sprite)
		{
			name = "[Card]";
			_controller = controller;
			_cardImage.sprite = sprite;
			// 50% chance of a scale of -1, which flips the image.
			_cardImage.rectTransform.SetScale(UnityEngine.Random.value > 0.5f ? 1f : -1f);
		}
	}
}
