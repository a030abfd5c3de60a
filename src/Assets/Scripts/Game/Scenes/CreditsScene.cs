/*
 * Runs the credits screen. A couple of frames after Awake the credits are laid out and the scroll
 * content is sized, then Update slowly scrolls the ScrollRect downward. A manual drag pauses
 * autoscroll for a moment and resets its speed. Once the view rests at the bottom the continue
 * button appears, and pressing it stops autoscroll and loads the end landing scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using RektTransform;


//#########################################################################################################
//#########################################################################################################
public class CreditsScene : AbstractMonoBehaviour
{

	//------CONSTANTS---------------------------------------------------------------------------------------
	const float TIME_TO_MAX_SCROLL_SPEED    = 4.0f;
	const float TIME_BEFORE_TOUCH_HINT      = 8f;
	/// <summary>
	/// Seconds that must pass after the last manual drag before autoscroll resumes.
	/// </summary>
	const float AUTOSCROLL_DELAY            = 0.3f;

	/// <summary>
	/// Serves both as the peak autoscroll rate, in normalized scroll units per second, and as the
	/// velocity below which the view counts as settled at the bottom.
	/// </summary>
	const float SCROLL_VALUE_PER_SECOND_MAX	= 0.01f;

	/// <summary>
	/// Extra content height below the credits, added to their measured height.
	/// </summary>
	const float BOTTOM_SPACE = 400f;

	//------COMPONENTS--------------------------------------------------------------------------------------
	[Header("UI")]
	[SerializeField] RectTransform _mainPanel		= null;
	[SerializeField] ScrollRect _scrollRect			= null;
	[SerializeField] RectTransform _scrollViewContentRect = null;


	[Header("Credits")]
	[SerializeField] CreditsPrefab _credits = null;

	[Header("Buttons")]
	[SerializeField] AbstractNavButton _continueButton;

	//------PROPERTIES--------------------------------------------------------------------------------------
	#region PROPERTIES

	bool _isAutoscrolling;
	float _autoscrollInfluence;

	float _previousInputTime;


	#endregion


	bool _isComplete;
	bool _hasPassedThresshold;

	GameObject _staticFlorencePanel;


	//------PRIVATE METHODS---------------------------------------------------------------------------------
	#region PRIVATE METHODS

	protected override void Awake()
	{
		base.Awake();
		GameCore.Init();
		LevelManager.InitInput();
		
		_isAutoscrolling = true;
		// Counts scene start as input, so autoscroll first waits AUTOSCROLL_DELAY and then begins
		// from zero influence.
		_previousInputTime = Time.time;

		_continueButton.OnClickEvent += OnContinueButtonClicked;


		// The credits start 2048 units down, and the same 2048 is added to the content height
		// below so that this offset can still be scrolled through.
		_credits.rectTransform.anchoredPosition = new Vector2(0f, -2048f);

		FrameDelayedCallback(1, () =>
		{
			_credits.ForceRebuildLayout();
			// The height is read one frame after the forced rebuild so that it comes from the
			// rebuilt layout; for example, credits 3000 tall give 3000 + 400 + 2048 = 5448.
			FrameDelayedCallback(1, () =>
			{
				_scrollViewContentRect.SetHeight(_credits.rectTransform.GetHeight() + BOTTOM_SPACE + 2048);
			});
		});
	}



	protected override void Update()
	{
		base.Update();

		if (!_isComplete)
		{
			// Completion needs both the bottom of the scroll range and a nearly stopped view, and
			// _isComplete latches so the button is shown only once.
			if (_scrollRect.verticalNormalizedPosition <= 0)
			{
				if (Mathf.Abs(_scrollRect.velocity.y) < SCROLL_VALUE_PER_SECOND_MAX)
				{
					_isComplete = true;
					_continueButton.SetState(NavButtonState.Visible);
				}
			}
		}

		//------handling auto scroll----------------------------------------------------
		if (!_isAutoscrolling)
		{
			return;
		}

		if (Time.time - _previousInputTime < AUTOSCROLL_DELAY)
		{
			return;
		}

		// Leftover ScrollRect motion, such as inertia after a fling, is left to finish before
		// autoscroll adds its own movement.
		if (Mathf.Abs(_scrollRect.velocity.y) > 0.1f)
		{
			return;
		}


		// Step = 0.01 × influence × frame time, and the unclamped lerp lets an influence above 1
		// exceed the 0.01 rate; for example, influence 0.5 with a 0.02 s frame moves 0.0001 of the
		// range.
		float normalizedAmountToScroll = Mathf.LerpUnclamped(0f, SCROLL_VALUE_PER_SECOND_MAX /* seconds**/, _autoscrollInfluence) * LocalDeltaTime;

		// Influence is ramped by FrameLerp using the 4-second constant, and a drag resets it to
		// zero.
		_autoscrollInfluence = MathUtils.FrameLerp(_autoscrollInfluence, TIME_TO_MAX_SCROLL_SPEED, true);

		_scrollRect.verticalNormalizedPosition -= normalizedAmountToScroll;
		// Clamping keeps the position within 0..1, so the <= 0 completion check is met exactly at
		// the bottom.
		_scrollRect.verticalNormalizedPosition = Mathf.Clamp01(_scrollRect.verticalNormalizedPosition);
	}



	void OnContinueButtonClicked()
	{
		_isAutoscrolling = false;
		
		RenmelorLoadingScreen.LoaderFadeInTime = 3f;
		RenmelorLoadingScreen.LoaderFadeOutTime = 3f;
		SceneLoader.LoadScene(Scenes.scene_end_landing);
	}
	#endregion

	public void OnManuallyDragged(BaseEventData eventData)
	{
		// With influence at zero, autoscroll restarts from rest once AUTOSCROLL_DELAY has passed
		// after this drag.
		_autoscrollInfluence = 0;
		_previousInputTime = Time.time;
	}
}
