/*
 * Texting minigame that runs a loop of states: Him, then Her, then Sending, then back to Him.
 * StartGame waits 0.8 to 1 s, shows his bubble with 1 to 3 random emojis, and switches to Her.
 * After one more second it opens an empty bubble for her. In the Her state, emoji buttons add
 * emojis to her bubble up to the limit and create it if needed. Sending needs at least one emoji:
 * it animates her bubble, clears it and starts waiting for him again. OnComplete stops input and
 * new bubbles for her.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using FMODUnity;
using RektTransform;

namespace Levels.Minigames.Texting
{
	public class TextingMinigame : AbstractMonoBehaviour
	{
		/// <summary>
		/// Him: waiting for his reply; Her: the player may compose; Sending: her bubble is
		/// animating out.
		/// </summary>
		public enum State
		{
			Him, Her, Sending
		}
		
		[Header("Bubbles")]
			[SerializeField] private RectTransform _bubblesPanel = null;
			[SerializeField] private TextingMinigameBubbleHer _bubbleHer = null;
			[SerializeField] private TextingMinigameBubbleHim _bubbleHim = null;
		
		[Header("Input")]
			[SerializeField] private UISimpleButton _sendButton = null;
			[Space(5f)][SerializeField] private RectTransform _emojisPanel = null;
			[SerializeField] private Sprite[] _emojiSprites = null;

		[Header("Audio")]
			[SerializeField] private StudioEventEmitter _emojiSfx;
			[SerializeField] private StudioEventEmitter _sendSfx;
			[SerializeField] private StudioEventEmitter _receiveSfx;
		
		private State _state;
		
		/// <summary>
		/// Her bubble being composed; null between a send and the next bubble.
		/// </summary>
		private TextingMinigameBubbleHer _currentHer;
		private TextingMinigameEmojiButton[] _emojiButtons;
		private VerticalLayoutGroup _bubblesLayoutGroup;
		private bool _isComplete;

		public event Action OnInteractionEvent;
		
		protected override void Awake()
		{
			base.Awake();
			
			_sendButton.OnClickEvent += OnSendButtonPressed;
			// The two bubbles are templates: hidden here and cloned by CreateNewBubble.
			_bubbleHim.gameObject.SetActive(false);
			_bubbleHer.gameObject.SetActive(false);

			_bubblesLayoutGroup = _bubblesPanel.GetComponent<VerticalLayoutGroup>();
			
			// One 150 by 150 button per emoji sprite, parented to the emoji panel.
			_emojiButtons = new TextingMinigameEmojiButton[_emojiSprites.Length];
			for (int i = 0; i < _emojiSprites.Length; i++)
			{
				Sprite sprite = _emojiSprites[i];
				GameObject button = new GameObject("[EmojiButton] " + sprite.name);
				TextingMinigameEmojiButton emojiButton = button.AddComponent<TextingMinigameEmojiButton>();
				
				emojiButton.RectTransform.SetParent(_emojisPanel, false);
				emojiButton.RectTransform.SetSize(new Vector2(150f, 150f));
				
				emojiButton.Setup(sprite);
				// Captures the local declared in this iteration, so each handler passes its own
				// button.
				emojiButton.OnClickEvent += () => OnEmojiButtonPressed(emojiButton);
				
				_emojiButtons[i] = emojiButton;
			}
		}
		
		public void StartGame()
		{
			StartCoroutine(coroutine_WaitForHim());
		}
		
		public void OnComplete()
		{
			_isComplete = true;
			_sendButton.IsInteractive = false;
		}
		
		private void OnSendButtonPressed()
		{
			if (_isComplete) return;
			if (_currentHer == null) return;
			// An empty bubble cannot be sent.
			if (_currentHer.EmojiCount < 1) return;
			if (_state != State.Her) return;
			
			if (OnInteractionEvent != null) OnInteractionEvent();
			HapticFeedback.Trigger(HapticFeedbackPattern.ImpactHeavy);
			StartCoroutine(coroutine_Send());
			_sendSfx.Play();
		}
		
		private void OnEmojiButtonPressed(TextingMinigameEmojiButton button)
		{
			if (_isComplete) return;
			if (_state != State.Her) return;
			// Tapping an emoji during the one-second wait creates her bubble early, and the wait
			// then skips making another.
			if (_currentHer == null) _currentHer = CreateNewBubble(_bubbleHer) as TextingMinigameBubbleHer;
			HapticFeedback.Trigger(HapticFeedbackPattern.ImpactLight);

			// Haptics fire even when the bubble is full, but no emoji is added then.
			if (_currentHer.EmojiCount >= TextingMinigameAbstractBubble.MAX_EMOJI_COUNT) return;
			_currentHer.AddEmoji(button.EmojiSprite);
			_emojiSfx.Play();
		}
		
		private TextingMinigameAbstractBubble CreateNewBubble(TextingMinigameAbstractBubble bubble)
		{
			// The clone shares the template's parent and keeps its world position.
			TextingMinigameAbstractBubble newBubble = Instantiate(bubble, bubble.transform.parent, true);
			newBubble.gameObject.SetActive(true);
			newBubble.Show();
			return newBubble;
		}
		
		private IEnumerator coroutine_WaitForHim()
		{
			_state = State.Him;
			yield return WaitForSeconds(UnityEngine.Random.Range(0.8f, 1f));

			TextingMinigameAbstractBubble hisResponse = CreateNewBubble(_bubbleHim);
			HapticFeedback.Trigger(HapticFeedbackPattern.NotificationSuccess);
			
			// Random.Range with int arguments excludes the maximum, so this gives 1 to
			// MAX_EMOJI_COUNT emojis.
			int count = UnityEngine.Random.Range(1, TextingMinigameAbstractBubble.MAX_EMOJI_COUNT + 1);
			for (int i = 0; i < count; i++)
			{
				hisResponse.AddEmoji(_emojiSprites[UnityEngine.Random.Range(0, _emojiSprites.Length)]);
			}
			
			// Set before the one-second wait, so the player can add emojis straight away.
			_state = State.Her;
			_receiveSfx.Play();
			yield return WaitForSeconds(1f);
			if (_currentHer == null && !_isComplete) _currentHer = CreateNewBubble(_bubbleHer) as TextingMinigameBubbleHer;
		}
		
		private IEnumerator coroutine_Send()
		{
			_state = State.Sending;
			
			_currentHer.Send();
			// Waits as long as her bubble's fill animation lasts before clearing it and waiting
			// for him again.
			yield return WaitForSeconds(TextingMinigameBubbleHer.TIME_SEND);
			
			_currentHer = null;
			yield return StartCoroutine(coroutine_WaitForHim());
		}
	}
}
