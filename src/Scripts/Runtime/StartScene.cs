/*
 * Runs the first scene. Awake initialises core systems and input, forces portrait orientation,
 * hides the three splash panels, and starts a coroutine that shows them in turn before loading the
 * menu scene. For each panel the coroutine waits half a second, activates the panel, fades the
 * full-screen fader from opaque to clear, and waits until the panel reports completion. It then
 * ends the panel and fades back to opaque. The headphones panel is skipped once settings record it
 * as seen.
 */
using UnityEngine;
using System.Collections;

public class StartScene : AbstractMonoBehaviour {
	[SerializeField]
	private CanvasGroup _fader;
	[Header("Content Panels")]
	[SerializeField]
	private StartSceneSplashScreen _daldenix;
	[SerializeField]
	private StartSceneSplashScreen _mountains;
	[SerializeField]
	private StartSceneSplashScreen _headphones;

    private StartSceneSplashScreen[] _panels;

    protected override void Awake() {
        base.Awake();

        GameCore.Init();
        LevelManager.InitInput();
        RenmelorLoadingScreen.LoaderFadeInAndOutColor = Color.black;

        Screen.orientation = ScreenOrientation.Portrait;

        _panels = new[] { _daldenix, _mountains, _headphones };
        _daldenix.gameObject.SetActive(false);
        _mountains.gameObject.SetActive(false);
        _headphones.gameObject.SetActive(false);

        StartCoroutine(splash_cr());

        if (MenuSceneMusic.Instance == null) MenuSceneMusic.Init();
    }

    private void SetFader(float alpha)
    {
        _fader.alpha = alpha;
        // The fader blocks input only above 0.1 alpha, so panels receive touches near the end of
        // each fade-out.
        bool active = alpha > 0.1f;
        _fader.interactable = active;
        _fader.blocksRaycasts = active;
    }

    /// <summary>
    /// Every panel is deactivated first so only the requested one is active; index must be within
    /// _panels.
    /// </summary>
    private void StartPanel(int index) {
        foreach (var panel in _panels) {
            panel.gameObject.SetActive(false);
        }
        _panels[index].gameObject.SetActive(true);
        _panels[index].StartSplashScreen();
    }

    private void EndPanel(int index) {
        _panels[index].EndSplashScreen();
    }

    private IEnumerator splash_cr() {
        SetFader(1);
        yield return null;
        for (int i = 0; i < _panels.Length; i++) {
            if (_panels[i] == _headphones && SettingsData.Data.HasHeadphonesSplashBeenSeen) continue;
            yield return WaitForSeconds(0.5f);
            StartPanel(i);
            yield return TweenValue(1, 0, 0.4f, Easing.Type.Linear, SetFader);
            while (!_panels[i].IsComplete) {
                yield return null;
            }
            // The seen flag is set only after that panel completes, so leaving early shows it
            // again next launch.
            if (_panels[i] == _headphones) SettingsData.Data.HasHeadphonesSplashBeenSeen = true;
            EndPanel(i);
            yield return TweenValue(0, 1, 1, Easing.Type.Linear, SetFader);
        }
        //Scene change
        SceneLoader.LoadScene(Scenes.scene_menu);
    }
}
