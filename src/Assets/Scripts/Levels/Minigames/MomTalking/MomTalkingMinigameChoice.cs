/*
 * Shows one localized answer as a two-line button. Setup positions it by slot, fills the lines
 * with a pairing of the current language and either Chinese Traditional or English, and grows it
 * in. A press marks it selected, tells the owner and shrinks it; the release raises the
 * interaction event and springs it back. Update fades the colors in while it is selected, and Hide
 * fades the text. Each animation is started after StopAllCoroutines, so a new one replaces
 * whatever was running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RektTransform;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Levels.Minigames.MomTalking
{
	public class MomTalkingMinigameChoice : AbstractMonoBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		public event Action<int> OnInteractionEvent = null;
		public event Action<int> OnPointerDownEvent = null;

		/// <summary>
		/// At full press the container shrinks to 80% of its start size.
		/// </summary>
		private const float PRESSED_SCALE = 0.8f;
		private const float COLOR_LERP_SPEED = 20f;

		[SerializeField] private RectTransform        	_container                  = null;
		[SerializeField] private Text                 	_top                        = null;
		[SerializeField] private Text                 	_bottom                     = null;
		
		private Image                               	_image                      = null;
		private RectTransform                       	_rectTransform              = null;
		private IEnumerator                           	_scaleCoroutine             = null;
		private Vector3                               	_startScale                 = Vector3.one;
		/// <summary>
		/// Slot in the owner's pair (0 on top, 1 below), sent back in both events.
		/// </summary>
		private int                                		_index                      = -1;

		private bool 									_isPressed 					= false;
		private bool 									_isInteractive 				= false;
		private bool 									_isSelected 				= false;
		/// <summary>
		/// Eased 0..1 blend from inactive to selected colors.
		/// </summary>
		private float 									_selectedInfluence 			= 0f;

		/// <summary>
		/// Index of this choice's key in the owner's key list.
		/// </summary>
		private int 									_keyIndex					= 0;
		
		/// <summary>
		/// When selected, the background goes from transparent white to solid light blue and the
		/// text from black to white.
		/// </summary>
		private static readonly Color COLOR_BG_INACTIVE 	= new Color32(255, 255, 255, 000);
		private static readonly Color COLOR_BG_SELECTED 	= new Color32(109, 208, 247, 255);
		private static readonly Color COLOR_TEXT_INACTIVE 	= new Color32(000, 000, 000, 255);
		private static readonly Color COLOR_TEXT_SELECTED 	= new Color32(255, 255, 255, 255);
		
		//--------------------------------------
		// Getters / Setters
		//--------------------------------------
		
		public int KeyIndex { get { return _keyIndex; } }

		public bool IsInteractive
		{
			get { return _isInteractive; }
			set { _isInteractive = value; }
		}
		
		//--------------------------------------
		// Initialization
		//--------------------------------------
		
		protected override void Awake()
		{
			base.Awake();
			
			_rectTransform 	= GetComponent<RectTransform>();
			_image 			= GetComponent<Image>();
			// The animations scale _container, not this object, so the start scale comes from it.
			_startScale    	= _container.localScale;
		}

		//--------------------------------------
		// Life Cycle
		//--------------------------------------
		
		protected override void Update()
		{
			base.Update();
			
			// Lerp selected state
			_selectedInfluence = MathUtils.FrameLerp(_selectedInfluence, 0.3f, _isSelected);
			
			// Colors are written only while selected, so an unselected choice keeps whatever
			// colors it already has.
			if (_isSelected)
			{
				_image.color = Color.Lerp(COLOR_BG_INACTIVE, COLOR_BG_SELECTED, _selectedInfluence);
				_top.color = Color.Lerp(COLOR_TEXT_INACTIVE, COLOR_TEXT_SELECTED, _selectedInfluence);
				_bottom.color = Color.Lerp(COLOR_TEXT_INACTIVE, COLOR_TEXT_SELECTED, _selectedInfluence);
			}
		}
		
		//--------------------------------------
		// Interface
		//--------------------------------------
		
		public void Setup(int index, string locKey, int locKeyIndex)
		{
			gameObject.SetActive(true);

			_index = index;
			_keyIndex = locKeyIndex;

			// Slot 0 sits at y 0 and slot 1 one of its own heights below.
			_rectTransform.anchoredPosition = new Vector2(0, -index * _rectTransform.GetHeight());
			
			I2.Loc.TermData td = I2.Loc.LocalizationManager.GetTermData(locKey);
			List<string> allLanguages = I2.Loc.LocalizationManager.GetAllLanguages(false);
			
			string log = "\r\n-----\r\nTranslation Info: " + td.Term + "\r\n-----\r\n";
			log += "Translations: " + td.Languages.Length;
			
			foreach (string lang in td.Languages)
			{
				log += "\r\n  - " + lang;
			}
			
			log += "\r\n\r\nAvailable Languages: ";
			log += allLanguages.Count + "\r\n-----";
				
			foreach (string lang in allLanguages)
			{
				log += "\r\n  - " + lang;
			}
			log += "\r\n\r\n";
			
			Debug.Log("[LOC]".Colored(MoreColors.OrangeRed) + " Finding localiztion terms for " + "MomTalkingMinigame".Bold().Italics().Colored(MoreColors.CornflowerBlue) + log);
			
			// Get indexes to see if we should show inverse translations
			int chineseIndex = 0;
			int englishIndex = 0;
			int currentLanguageIndex = 0;
			
			// An index stays 0 when its language is not in the list, so translation 0 is read in
			// its place.
			for (int i=0; i<allLanguages.Count; i++)
			{
				// Names are compared in lowercase, so "English" and "english" both match.
				if (allLanguages[i].ToLower() == "english") englishIndex = i;
				if (allLanguages[i].ToLower() == "chinese traditional") chineseIndex = i;
				if (allLanguages[i].ToLower() == I2.Loc.LocalizationManager.CurrentLanguage.ToLower()) currentLanguageIndex = i;
			}
			
			string ti = td.GetTranslation(englishIndex, I2.Loc.eTransTag_Input.Any, I2.Loc.eTransTag_Plural.Any);
			string tc = td.GetTranslation(chineseIndex, I2.Loc.eTransTag_Input.Any, I2.Loc.eTransTag_Plural.Any);
			string t1 = td.GetTranslation(currentLanguageIndex, I2.Loc.eTransTag_Input.Any, I2.Loc.eTransTag_Plural.Any);
			
			// Set translations
			if (I2.Loc.LocalizationManager.CurrentLanguage.ToLower().Contains("chinese"))
			{
				// For any Chinese language, the current language goes on top with English in
				// brackets below.
				_top.text = td.GetTranslation(currentLanguageIndex, I2.Loc.eTransTag_Input.Any, I2.Loc.eTransTag_Plural.Any);
				_bottom.text = "(" + td.GetTranslation(englishIndex, I2.Loc.eTransTag_Input.Any, I2.Loc.eTransTag_Plural.Any) + ")";
			}
			else
			{
				// Otherwise Chinese Traditional goes on top with the current language in brackets
				// below; a French player, for example, sees French beneath.
				_top.text = td.GetTranslation(chineseIndex, I2.Loc.eTransTag_Input.Any, I2.Loc.eTransTag_Plural.Any);
				_bottom.text = "(" + td.GetTranslation(currentLanguageIndex, I2.Loc.eTransTag_Input.Any, I2.Loc.eTransTag_Plural.Any) + ")";
			}

			
			// Stops any earlier animation before the grow-in starts.
			StopAllCoroutines();
			StartCoroutine(coroutine_Setup());
		}

		public void Hide()
		{
			StopAllCoroutines();
			StartCoroutine(coroutine_Hide());
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			// Ignored while already held or before coroutine_Setup enables input; this also blocks
			// a second press in the same round.
			if (_isPressed) return;
			if (!_isInteractive) return;

			_isPressed = true;
			// The choice locks itself at once, and selecting it starts the color blend in the next
			// Update.
			_isInteractive = false;
			_isSelected = true;
			
			if (OnInteractionEvent != null)
				OnPointerDownEvent(_index);

			Press();
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			// Only a press that began on this choice completes, since Unity sends the up event to
			// the object that received the down.
			if (!_isPressed) return;
			
			_isPressed = false;

			// The owner hides both choices and replaces them a second later.
			if (OnInteractionEvent != null)
				OnInteractionEvent(_index);

			Release();
		}

		//--------------------------------------
		// Helpers
		//--------------------------------------
		
		private void Press()
		{
			StopAllCoroutines();
			StartCoroutine(coroutine_Press());
		}

		private void Release()
		{
			StopAllCoroutines();
			StartCoroutine(coroutine_Release());
		}

		//--------------------------------------
		// Coroutines
		//--------------------------------------
		
		private IEnumerator coroutine_Press()
		{
			float t = 0;
			Vector3 start = _startScale;
			Vector3 end = _startScale * PRESSED_SCALE;
			
			while (t < 0.1f)
			{
				float val = t / 0.1f;
				_container.localScale = Easing.Vector3Ease(Easing.Type.SineOut, start, end, val);

				t += LocalDeltaTime;
				yield return null;
			}
			
			// The loop stops before val reaches 1, so the end scale is set explicitly.
			_container.localScale = end;
		}

		private IEnumerator coroutine_Release()
		{
			float t = 0;
			Vector3 start = _startScale * PRESSED_SCALE;
			Vector3 end = _startScale;
			
			while (t < 0.5f)
			{
				float val = t / 0.5f;
				
				// BackOut overshoots past the start scale before settling, which gives the release
				// a springy feel.
				_container.localScale = Easing.Vector3Ease(Easing.Type.BackOut, start, end, val);

				t += LocalDeltaTime;
				yield return null;
			}
			
			_container.localScale = end;
		}

		private IEnumerator coroutine_Setup()
		{
			float t = 0f;
			
			// Input turns on 0.15 s into the 0.3 s grow-in.
			TimeDelayedCallback(0.15f, ()=> {
				_isInteractive = true;
			});
			
			// Grows from half to full scale with QuartOut; the exact end scale is set after the
			// loop.
			Vector3 start = _startScale * 0.5f;
			Vector3 end = _startScale;
			
			while (t < 0.30f)
			{
				float val = t / 0.30f;
				_container.localScale = Easing.Vector3Ease(Easing.Type.QuartOut, start, end, val);

				t += LocalDeltaTime;
				yield return null;
			}
			
			_container.localScale = end;
		}
		
		private IEnumerator coroutine_Hide()
		{
			float t = 0;
			
			Vector3 scaleStart = _startScale;
			Vector3 scaleEnd = _startScale * 0.9f;

			Color colorStart = _top.color;
			// Both texts fade from the top text's current color to 25% alpha over 0.2 s.
			Color colorEnd = colorStart.ToAlpha(0.25f);

			// Input is cut off immediately, before the fade starts.
			_isInteractive = false;

			while (t < 0.2f)
			{
				float val = t / 0.2f;
				
				_top.color = Color.Lerp(colorStart, colorEnd, val);
				_bottom.color = Color.Lerp(colorStart, colorEnd, val);

				t += LocalDeltaTime;
				yield return null;
			}
		}
	}
}
