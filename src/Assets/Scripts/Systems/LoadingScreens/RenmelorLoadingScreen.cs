using FMOD.Studio;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RenmelorLoadingScreen : LoadingScreen 
{
    private static readonly string LOG_TAG = "[RenmelorLoadingScreen]".Colored(MoreColors.Orange);

    public const string SCENE_LOADER_KEY = "loading_screen_RENMELOR_a";
    public const string SCENE_LOADER_PATH = "UI/LoadingScreen_Renmelor";

    public static readonly Color DEFAULT_COLOR_FADE = Color.black;

    //SET DURING LOADER
    public static bool OverrideLoaderFadeInTime = false;
    public static bool OverrideLoaderFadeOutTime = false;
    public static bool OverrideLoaderFadeInColor = false;
    public static bool OverrideLoaderFadeOutColor = false;
    private const float DEFAULT_TIME_SHOW = 0.3f;
    private const float DEFAULT_TIME_WAIT = 0.5f;
    private const float DEFAULT_TIME_HIDE = 0.3f;
    public static float LoaderFadeInTime = DEFAULT_TIME_SHOW;

    public static float ScreenWaitTime = DEFAULT_TIME_WAIT;

    public static float LoaderFadeOutTime = DEFAULT_TIME_HIDE;

    public static Color LoaderFadeInColor = DEFAULT_COLOR_FADE;

    public static Color LoaderFadeInAndOutColor { set { LoaderFadeInColor = value; LoaderFadeOutColor = value; } }

    public static Color LoaderFadeOutColor = DEFAULT_COLOR_FADE;

    [SerializeField] 
    private Image _background;

    [SerializeField] 
    private CanvasGroup _canvasGroup;

    private FMOD.Studio.System _fmod;
    private Bus _allBus;

    protected override void Start()
    {
        base.Start();

        _fmod = FMODUnity.RuntimeManager.StudioSystem;
        _fmod.getBus("bus:/All", out _allBus);

        StartCoroutine(start_cr());
    }

    public override void OnSetup()
    {
        base.OnSetup();

        if (LevelManager.Instance.IsSceneALevel(PreviousScene))
        {
            var level = LevelManager.Instance.GetLevelInfoByScene(PreviousScene);

            if(!OverrideLoaderFadeInTime)
                LoaderFadeInTime = level.FadeTimeEnd;

            if(!OverrideLoaderFadeInColor)
            LoaderFadeInColor = level.FadeColorEnd.Value;
        }

        if (LevelManager.Instance.IsSceneALevel(NextScene))
        {
            var level = LevelManager.Instance.GetLevelInfoByScene(NextScene);

            if(!OverrideLoaderFadeOutTime)
            LoaderFadeOutTime = level.FadeTimeStart;

            if(!OverrideLoaderFadeOutColor)
            LoaderFadeOutColor = level.FadeColorStart.Value;
        }

        _background.color = LoaderFadeInColor;

        Debug.Log("[RenmelorLoadingScreen] FROM: " + PreviousScene + " TO: " + NextScene + "\r\nShow Fade Time: " + LoaderFadeInTime + " ---------- Hide Fade Time: " + LoaderFadeOutTime);
	}

	public override void OnLoadingComplete()
    {
        base.OnLoadingComplete();

        StartCoroutine(wait_cr());
    }

    public override void OnActivationComplete() 
    {
        base.OnActivationComplete();

        StartCoroutine(end_cr());
    }

    private void ResetValues()
    {
        LoaderFadeInTime = DEFAULT_TIME_SHOW;
        ScreenWaitTime = DEFAULT_TIME_WAIT;
        LoaderFadeOutTime = DEFAULT_TIME_HIDE;

        LoaderFadeInColor = DEFAULT_COLOR_FADE;
        LoaderFadeOutColor = DEFAULT_COLOR_FADE;

        OverrideLoaderFadeInTime = false;
        OverrideLoaderFadeOutTime = false;
        OverrideLoaderFadeInColor = false;
        OverrideLoaderFadeOutColor = false;
    }

    protected virtual void SetValue(float value)
    {
        _allBus.setVolume(1 - value);

        _canvasGroup.alpha = value;
    }

    protected virtual void SetRaycastBlocking(bool isBlockingRaycasts)
    {
        _canvasGroup.interactable = isBlockingRaycasts;
        _canvasGroup.blocksRaycasts = isBlockingRaycasts;
    }

    private IEnumerator start_cr()
    {
        SetRaycastBlocking(true);

        yield return this.TweenValue(0, 1, LoaderFadeInTime, Easing.Type.Linear, SetValue);

        CurrentState = State.Loading;

        // Only perform device orientation changes in PROD mode
        // ::NOTE:: PC players will not have their device orientation changed
        #if !UPDATE_RESOURCES_MODE
        var nextLevel = LevelManager.Instance.GetLevelInfoByScene(NextScene);
        if (nextLevel == null) // Non-level
        {
            Screen.orientation = ScreenOrientation.Portrait;
            Debug.Log(LOG_TAG + " Changing screen orientation to '" + Screen.orientation + "' for Non-Level");
        }
        else
        {
            var orientation = (ScreenOrientation)nextLevel.Orientation;
            if (orientation != Screen.orientation)
            {
                Screen.orientation = orientation;
                Debug.Log(LOG_TAG + " Changing screen orientation to '" + Screen.orientation + "' for Level '" + nextLevel.DisplayName + "'");
            }
        }
        #endif
    }

    private IEnumerator wait_cr()
    {
		_background.color = LoaderFadeInColor;

        float t = 0f;
		float TIME = ScreenWaitTime;
		while( t < TIME ) 
        {
			_background.color = Color.Lerp( LoaderFadeInColor, LoaderFadeOutColor, t / TIME );
			t += Time.deltaTime;

			yield return null;
		}
        _background.color = LoaderFadeOutColor;

        CurrentState = State.Ready;
    }

    private IEnumerator end_cr()
    {
        SetRaycastBlocking(false);

        yield return this.TweenValue(1, 0, LoaderFadeOutTime, Easing.Type.Linear, SetValue);

        CurrentState = State.Complete;

        ResetValues();
    }
}
