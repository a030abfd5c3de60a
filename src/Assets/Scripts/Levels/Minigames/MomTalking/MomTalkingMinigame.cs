/*
 * Runs a two-choice conversation game built from localization terms. Awake collects the terms
 * found for "minigame/mom/" plus the level key, and StartGame shows the first pair one frame
 * later. Each pair is two clones of a hidden template showing distinct random keys, unless
 * ForceKey asked for a particular one. A pick counts the chosen key, raises OnInteractionEvent,
 * hides both choices and after one second deals a new pair, unless CompleteGame has meanwhile
 * disabled input and sent the per-key pick counts to analytics.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Levels.Minigames.Grid;
using RektTransform;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using I2.Loc;

namespace Levels.Minigames.MomTalking
{
	public class MomTalkingMinigame : AbstractMonoBehaviour
	{
		public event Action OnInteractionEvent = null;
		
		/// <summary>
		/// Awake swaps KEY_REPLACE in KEY_FORMAT for _levelLocKey, so a level key "intro" searches
		/// "minigame/mom/intro".
		/// </summary>
		public const string KEY_REPLACE = "{?}";
		public const string KEY_FORMAT = "minigame/mom/{?}";
		
		[SerializeField] private RectTransform        	_choiceContainer 			= null;
		[SerializeField] private MomTalkingMinigameChoice _choiceTemplate			= null;
		
		[Header("Audio")]
		[SerializeField] private FMODUnity.StudioEventEmitter _sfxSelection 		= null;
		[SerializeField] private FMODUnity.StudioEventEmitter _sfxRefresh 			= null;
		
		[Header("Keys", order=-1)]
		[Comment("Loc key: minigame/mom/{?}")]
		[SerializeField] private string                 _levelLocKey                = null;

		private MomTalkingMinigameChoice[]              _choices                    = null;
		private RectTransform                           _rectTransform              = null;
		private CanvasGroup                             _canvasGroup              = null;
		private Vector2                                 _startPosition              = Vector2.zero;
		private Vector2                                 _startScale                 = Vector2.one;
		/// <summary>
		/// The order of _keys defines the key indexes used by _keyDisplayCount, _responseTracker
		/// and each choice's KeyIndex.
		/// </summary>
		private string[]                                _keys                       = null;
		private int[]                                   _keyDisplayCount            = null;
		private bool                                    _isComplete                 = false;
		
		/// <summary>
		/// One-shot request from ForceKey, consumed by the next SetupNewChoices.
		/// </summary>
		private bool _shouldOverride = false;
		private string _overrideKey = "";
		
		/// <summary>
		/// Maps each key index to the number of times that key was picked, starting at 0.
		/// </summary>
		private Dictionary<int, int> _responseTracker 			= null;
		
		//--------------------------------------
		// Initialization
		//--------------------------------------

		protected override void Awake()
		{
			base.Awake();
			
			_rectTransform = GetComponent<RectTransform>();
			_canvasGroup = GetComponent<CanvasGroup>();
			
			_startPosition = _rectTransform.anchoredPosition;
			_startScale    = _rectTransform.localScale;
			
			// Hide template
			_choiceTemplate.gameObject.SetActive(false);
			
			// Get keys
			string formattedKey = KEY_FORMAT.Replace(KEY_REPLACE, _levelLocKey);
			List<string> termsList = LocalizationManager.GetTermsList(formattedKey);

			string result =  "[MomTalkingMinigame] ".Colored(MoreColors.DodgerBlue);
			result += "Getting loc keys for minigame. ";
			result += "Search Term: " + formattedKey.Colored(MoreColors.Gold);
			result += "\r\nKeys Found: " + termsList.Count.ToString().Bold().Colored(termsList.Count > 0 ? MoreColors.GreenYellow : MoreColors.Red);
			for (int i=0; i<termsList.Count; i++)
			{
				result += "\r\n   " + termsList[i];
			}
			Debug.Log(result);
			
			_keys = termsList.ToArray();
			_keyDisplayCount = new int[_keys.Length];
			
			_responseTracker = new Dictionary<int, int>();
			for (int i=0; i<_keys.Length; i++)
			{
				_responseTracker.Add(i, 0);
			}
		}

		public void StartGame()
		{
			StartCoroutine(coroutine_Start());
		}

		public void CompleteGame()
		{
			// Disabling the group stops further presses on the current choices.
			_canvasGroup.interactable = false;
			_canvasGroup.blocksRaycasts = false;
			
			// Lets a pending choice coroutine stop instead of dealing a new pair.
			_isComplete = true;
			
			// Log to analytics
			AnalyticsManager.OnMinigameMomConversationCompleted(LevelManager.CurrentLevel.LevelInfo.SceneID, _responseTracker);
		}

		public int GetKeyDisplayCount(string key)
		{
			int index = Array.IndexOf(_keys, key);
			// An unknown key reports 0 instead of indexing the array.
			if (index < 0)
				return 0;
		
			return _keyDisplayCount[index];
		}

		public void ForceKey(string key)
		{
			_shouldOverride = true;
			_overrideKey = key;

			// Used only for the log line; translation index 0 is whichever language comes first.
			string translated = LocalizationManager.GetTermData(key).GetTranslation(0, eTransTag_Input.Any, eTransTag_Plural.Any);
			
			Debug.Log("Forcing key: " + translated);
		}
		
		//--------------------------------------
		// Events
		//--------------------------------------
		
		private void OnChoiceInteraction(int index)
		{
			// index is the choice's slot (0 or 1), so the tracker is keyed by that choice's
			// KeyIndex instead.
			_responseTracker[_choices[index].KeyIndex]++;

			if (OnInteractionEvent != null)
				OnInteractionEvent();

			StartCoroutine(coroutine_OnChoiceInteraction(index));
		}
		
		private void OnPointerDown(int index)
		{
			// The first press locks both choices, so the other cannot also be pressed this round.
			foreach (MomTalkingMinigameChoice choice in _choices)
			{
				choice.IsInteractive = false;
			}
		}

		//--------------------------------------
		// Helpers
		//--------------------------------------
		
		private void SetupNewChoices()
		{
			// Old choices are destroyed before the new pair is built in the same container.
			_choiceContainer.DestroyChildren();
			
			_sfxRefresh.Play();

			// Get init indexes
			int indexA = UnityEngine.Random.Range(0, _keys.Length);
			// indexA was drawn from all keys; the method needs at least one key, since
			// _keys[indexA] is read below.
			int indexB = indexA;
			
			if (_shouldOverride)
			{
				int rnd = Array.IndexOf(_keys, _overrideKey);
				if (rnd >= 0)
				{
					// A forced key that is not among _keys is ignored, though the request is still
					// cleared below.
					indexA = rnd;
				}
			}

			// Rerolls until the second key differs; with one key the loop is skipped and both
			// choices show it.
			while (indexA == indexB && _keys.Length > 1)
			{
				indexB = UnityEngine.Random.Range(0, _keys.Length);
			}
			
			if (_shouldOverride)
			{
				// The forced key ends up on the top or bottom slot with even odds.
				if (UnityEngine.Random.value > 0.5f)
				{
					int temp = indexA;
					indexA = indexB;
					indexB = temp;
				}
				_shouldOverride = false;
			}
			
			MomTalkingMinigameChoice choiceA = InstanceTemplate();
			MomTalkingMinigameChoice choiceB = InstanceTemplate();
			
			choiceA.Setup(0, _keys[indexA], indexA);
			choiceB.Setup(1, _keys[indexB], indexB);
			
			choiceA.OnInteractionEvent += OnChoiceInteraction;
			choiceB.OnInteractionEvent += OnChoiceInteraction;
			
			choiceA.OnPointerDownEvent += OnPointerDown;
			choiceB.OnPointerDownEvent += OnPointerDown;

			_choices = new MomTalkingMinigameChoice[] { choiceA, choiceB };
			
			// Iterate counter
			_keyDisplayCount[indexA]++;
			// Both shown keys are counted, so with a single key that key gains two per round.
			_keyDisplayCount[indexB]++;
		}
		
		private MomTalkingMinigameChoice InstanceTemplate()
		{
			// The template is active only around Instantiate, so the clone starts active while the
			// template stays hidden.
			_choiceTemplate.gameObject.SetActive(true);
			MomTalkingMinigameChoice obj = Instantiate(_choiceTemplate, _choiceContainer, true);
			_choiceTemplate.gameObject.SetActive(false);
			
			return obj;
		}

		//--------------------------------------
		// Coroutines
		//--------------------------------------
		
		private IEnumerator coroutine_Start()
		{
			// Wait a frame for buttons to populate
			yield return null;
			// Runs one frame after StartGame.
			SetupNewChoices();
		}

		private IEnumerator coroutine_OnChoiceInteraction(int index)
		{
			_sfxSelection.Play();
			HapticFeedback.Trigger(HapticFeedbackPattern.ImpactLight);
			
			foreach (MomTalkingMinigameChoice choice in _choices)
			{
				choice.Hide();
			}
			
			yield return WaitForSeconds(1.0f);
			
			// If the game completed during the one-second wait, no new pair is dealt.
			if (_isComplete) yield break;
			SetupNewChoices();
		}
	}
}
