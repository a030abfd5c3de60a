/*
 * End scene. Awake initialises core systems, input and saved data. Start shows the collage texture
 * as a butterfly image, registers the link, review and continue buttons, and fades in from a full
 * fader. The state moves from Init to All once the fade ends, butterfly clicks toggle between All
 * and Butterfly, and Continue sets Ending, fades out and loads the start scene. Update eases a
 * butterfly influence toward the current state and applies it to the zoomed butterfly view.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public class EndScene : AbstractMonoBehaviour
{
	[SerializeField] CanvasGroup _fader;

	[Header("Butterfly")]
	[SerializeField] UISimpleButton _butterflyButton;
	[SerializeField] CanvasGroup _butterflyFrameCanvasGroup;
	[SerializeField] RawImage _butterflyImage;
	[SerializeField] CanvasGroup _butterflyPanel;
	[SerializeField] RectTransform _butterflyScaleContainer;

	[Header("Camera")]
	[SerializeField] LevelCamera _camera;
	[SerializeField] CameraRegionComponent _regionAll;

	[Header("Buttons")]
	[SerializeField] UISimpleButton _buttonSocialFacebook;
	[SerializeField] UISimpleButton _buttonSocialTwitter;
	[SerializeField] UISimpleButton _buttonSocialInstagram;
	[SerializeField] UISimpleButton _buttonSocialEmail;
	[SerializeField] UISimpleButton _buttonReview;
	[SerializeField] UISimpleButton _buttonContinue;

	[Header("Other")]
	[SerializeField] GameObject _socialPanel;
	[SerializeField] GameObject _exhibitionPanel;



	Vector3 _butterflyStartScale;
	Vector2 _butterflyStartAnchoredPosition;

	#region SETUP/INIT
	protected override void Awake()
	{
		base.Awake();
		GameCore.Init();
		LevelManager.InitInput();

		PlayerData.Data.Init();
		CollageData.Data.Init();

		RenmelorLoadingScreen.LoaderFadeInAndOutColor = Color.white;

		// The exhibition panel is hidden on entry.
		_exhibitionPanel.SetActive(false);

	}

	protected override void Start()
	{
		base.Start();

		_butterflyImage.texture = CollageData.Data.CollageImage;

		_fader.gameObject.SetActive(true);

		StartCoroutine(coroutine_Start());

		_buttonSocialFacebook.OnClickEvent += OnFacebookClicked;
		_buttonSocialTwitter.OnClickEvent += OnTwitterClicked;
		_buttonSocialInstagram.OnClickEvent += OnInstagramClicked;
		_buttonSocialEmail.OnClickEvent += OnEmailClicked;
		_buttonReview.OnClickEvent += OnReviewClicked;
		_buttonContinue.OnClickEvent += OnContinuePressed;

		_butterflyStartScale = _butterflyScaleContainer.localScale;
		_butterflyStartAnchoredPosition = _butterflyScaleContainer.anchoredPosition;

		_butterflyButton.OnClickEvent += OnButterflyClicked;
		_butterflyPanel.gameObject.SetActive(true);
		// Starts fully zoomed out, with the panel transparent and not catching input.
		SetButterflyAmount(0f);

		_camera.Set(_regionAll.region);
	}

	void OnButterflyClicked()
	{
		// Clicks during Init or Ending are ignored, so the zoom only toggles after the intro fade.
		if(_state == State.All)
		{
			_state = State.Butterfly;

		}else if(_state == State.Butterfly)
		{
			_state = State.All;
		}
	}

	#endregion
	State _state = State.Init;

	public enum State
	{
		Init,
		All,
		Butterfly,
		Ending
	}
	protected override void Update()
	{
		base.Update();
		// Influence moves up while the state is Butterfly and back down otherwise, with 2 passed
		// as the FrameLerp time.
		_butterflyInfluence = MathUtils.FrameLerp(_butterflyInfluence, 2f, _state == State.Butterfly);
		SetButterflyAmount(_butterflyInfluence);
	}

	float _butterflyInfluence = 0f;

	void SetButterflyAmount(float value)
	{
		// Stays interactive while fading out so clicks are still caught until the value drops to
		// 0.01 or below.
		bool state = _state == State.Butterfly || value > 0.01f;

		_butterflyPanel.interactable = state;
		_butterflyPanel.blocksRaycasts = state;

		float alpha = Easing.Ease(Easing.Type.CubicOut, 0, 1, value);
		_butterflyPanel.alpha = alpha;



		// The framed thumbnail fades out as the zoomed panel fades in.
		_butterflyFrameCanvasGroup.alpha = 1f - alpha;

		// At 0 the container has its start scale and position, and at 1 it is three times larger
		// with its anchored position at zero.
		_butterflyScaleContainer.localScale = Easing.Vector3Ease(
			Easing.Type.CubicInOut,
			_butterflyStartScale,
			_butterflyStartScale * 3f,
			value);


		_butterflyScaleContainer.anchoredPosition =
			Easing.Vector3Ease(
				Easing.Type.CubicInOut,
				_butterflyStartAnchoredPosition,
				Vector2.zero,
				value);
	}


	/// <summary>
	/// These handlers open the studio's social pages, an email draft, or the review dialogue.
	/// </summary>
	void OnFacebookClicked()
	{
		Application.OpenURL("https://www.facebook.com/examplegames");
	}



	void OnTwitterClicked()
	{
		Application.OpenURL("https://twitter.com/examplegames");
	}

	void OnInstagramClicked()
	{
		Application.OpenURL("https://www.instagram.com/examplegames/");
	}

	void OnEmailClicked()
	{
		Application.OpenURL("mailto:contact@studio.example");
	}

	void OnMailingListClicked()
	{
		Application.OpenURL("http://studio.example/paxemail.htm");
	}


	void OnReviewClicked()
	{
        ReviewManager.OpenReviewDialogue();
	}


	bool _continuing = false;
	void OnContinuePressed()
	{
		// Repeated presses are ignored once the exit has begun.
		if(_continuing)
		{
			return;
		}
		_continuing = true;

		// Stops the intro coroutine so it cannot set the state back to All after Ending.
		StopAllCoroutines();
		StartCoroutine(coroutine_Complete());
	}


	void SetFader(float alpha)
	{
		// The fader blocks input only while visibly above 0.01 alpha.
		bool state = alpha > 0.01f;

		_fader.alpha = alpha;

		_fader.interactable = state;
		_fader.blocksRaycasts = state;
	}



	IEnumerator coroutine_Start()
	{
		SetFader(1f);

		// Holds the fader fully opaque for 1 s, then fades it out over 0.4 s.
		yield return WaitForSeconds(1f);

		yield return TweenValue(1f, 0f, 0.4f, Easing.Type.Linear, SetFader);

		_state = State.All;
	}



	IEnumerator coroutine_Complete()
	{
		_state = State.Ending;

		// Fades to opaque over 1 s before loading, so the scene change is hidden.
		yield return TweenValue(0f, 1f, 1f, Easing.Type.Linear, SetFader);
		SceneLoader.LoadScene(Scenes.scene_start);
	}
}
