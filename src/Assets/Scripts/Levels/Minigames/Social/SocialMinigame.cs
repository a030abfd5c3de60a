/*
 * Card-feed minigame that shows one card at a time and swaps it each time the player likes or
 * reblogs it. The sprite list is reordered once in Awake, and cards cycle through it. Each
 * interaction plays a sound, triggers haptics and raises OnInteractionEvent. Unless the game is
 * complete, the old card then slides out to the left and a new one slides in from the right over
 * 0.7 s, with input blocked during the slide. StartGame enables input, and CompleteGame disables
 * it and stops new cards.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using FMODUnity;

namespace Levels.Minigames.Social
{
	public class SocialMinigame : AbstractMonoBehaviour
	{
		private const float BAR_LERP_SPEED = 10f;
		
		[SerializeField] private RectTransform _cardPanel = null;
		[SerializeField] private RectTransform _maskPanel = null;

		[Header("Cards")] [SerializeField] private SocialMinigameCard _template = null;
		[SerializeField] private Sprite[] _cardSprites = null;

		[Header("Audio")] [SerializeField] private StudioEventEmitter _sfxLike =  null;
		[SerializeField] private StudioEventEmitter _sfxReblog =  null;

		public event Action OnInteractionEvent; 

		/// <summary>
		/// Number of cards created so far, the first included; it picks the next sprite.
		/// </summary>
		private int _interactionCount;
		private bool _complete;
		private CanvasGroup _cardsPanelCanvasGroup;
		private SocialMinigameCard _currentCard;

		protected override void Awake()
		{
			base.Awake();
			
			_cardsPanelCanvasGroup = _cardPanel.GetComponent<CanvasGroup>();
			List<Sprite> cardSprites = new List<Sprite>(_cardSprites);
			// Reorders a copy with SortRandom and stores it back, so the order stays fixed for the
			// whole game.
			cardSprites.SortRandom();
			_cardSprites = cardSprites.ToArray();
			
			CreateCard();
			SetInteractive(false);
		}

		public void StartGame()
		{
			SetInteractive(true);
		}
		
		public void CompleteGame()
		{
			_complete = true;
			SetInteractive(false);
		}

		private void CreateCard()
		{
			// Runs on the outgoing card itself, so the slide-out is tied to that card's lifetime.
			if (_currentCard != null) _currentCard.StartCoroutine(coroutine_MoveCard(_currentCard, false));
			
			// The template is switched on only while it is cloned, so the clone starts active and
			// the template stays hidden.
			_template.gameObject.SetActive(true);
			SocialMinigameCard card = UnityEngine.Object.Instantiate(_template, _template.transform.parent, true);
			card.Setup(this, GetNextCardSprite());
			card.OnInteractedEvent += OnCardInteracted;
			card.StartCoroutine(coroutine_MoveCard(card, true));
			_currentCard = card;
			_template.gameObject.SetActive(false);
			
			_interactionCount++;
		}
		
		private Sprite GetNextCardSprite()
		{
			// Wraps around: with 5 sprites, the sixth card (count 5) uses sprite 0. An empty array
			// throws here.
			return _cardSprites[_interactionCount % _cardSprites.Length];
		}
		
		private void OnCardInteracted(SocialMinigameCardButton.Type buttonType)
		{
			switch (buttonType)
			{
				case SocialMinigameCardButton.Type.Like: 
					_sfxLike.Play(); 
					break;
				case SocialMinigameCardButton.Type.Reblog: 
					_sfxReblog.Play(); 
					break;
			}
			HapticFeedback.Trigger(HapticFeedbackPattern.ImpactLight);
			
			if (OnInteractionEvent != null) OnInteractionEvent();
			// Once the game is complete, the last card stays on screen.
			if (!_complete) CreateCard();
		}
		
		private void SetInteractive(bool isInteractive)
		{
			_cardsPanelCanvasGroup.blocksRaycasts = isInteractive;
			_cardsPanelCanvasGroup.interactable = isInteractive;
		}
		
		/// <summary>
		/// A new card slides in from 1024 units right of its anchored x; an old card slides from
		/// its x to 1024 units left. Either way the slide takes 0.7 s with ExpoInOut easing.
		/// </summary>
		private IEnumerator coroutine_MoveCard(SocialMinigameCard card, bool isNew)
		{
			SetInteractive(false);
			
			RectTransform cardTransform = card.GetComponent<RectTransform>();
			float t = 0f;
			float startX = cardTransform.anchoredPosition.x;
			float endX = startX - 1024f;
			if (isNew)
			{
				endX = startX;
				startX += 1024f;
			}

			cardTransform.SetLocalPosition(startX);
			// Read back after the move so the y position is kept while x is animated.
			Vector2 newPos = cardTransform.anchoredPosition;

			while (t < 0.7f)
			{
				float val = t / 0.7f;
				newPos.x = Easing.Ease(Easing.Type.ExpoInOut, startX, endX, val);
				cardTransform.anchoredPosition = newPos;
				t += LocalDeltaTime;
				yield return null;
			}
			// The loop ends before val reaches 1, so the card is snapped to the final x.
			newPos.x = endX;
			cardTransform.anchoredPosition = newPos;

			// Input comes back only if the game has not been completed meanwhile.
			if (!_complete) SetInteractive(true);
			if (!isNew) UnityEngine.Object.Destroy(card.gameObject);
		}
	}
}
