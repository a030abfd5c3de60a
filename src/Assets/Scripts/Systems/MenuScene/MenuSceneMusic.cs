/*
 * Persistent menu music player that survives scene loads. Init instantiates the prefab at PATH,
 * Awake keeps only the first instance and starts playback, and FadeOut ramps the volume parameter
 * down before stopping and destroying it.
 */
using System.Collections;
using FMODUnity;
using UnityEngine;

public class MenuSceneMusic : AbstractMonoBehaviour
{
	///////////////////////////////////////////////////////////////////////////////////
	// DATA

    public const string PATH = "Audio/MenuScene_Music"; 

    public static MenuSceneMusic Instance { get; private set; }

    [SerializeField]
    private StudioEventEmitter  _musicEvent;
    
	///////////////////////////////////////////////////////////////////////////////////
	// MONOBEHAVIOUR

    public static MenuSceneMusic Init()
    {
        return Instantiate(Resources.Load<MenuSceneMusic>(PATH));
    }

    protected override void Awake()
    {
        base.Awake();

        // A second instance destroys itself at once and returns before playing, so calling Init
        // again keeps only the music already running.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
        _musicEvent.Play();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (Instance == this)
        {
            Instance = null;
        }
    }
    
	///////////////////////////////////////////////////////////////////////////////////
	// API
    
    public void FadeOut()
    {
        StartCoroutine(coroutine_FadeOut());
    }

    private void SetVolume(float value)
    {
        // Volume goes through the event's "volume" parameter rather than the emitter itself.
        _musicEvent.SetParameter("volume", value);
    }

    private IEnumerator coroutine_FadeOut()
    {
        yield return TweenValue(1, 0, 1, SetVolume);

        _musicEvent.Stop();
        // Destroying the object clears Instance in OnDestroy, so a later Init can create fresh
        // music.
        Destroy(gameObject);
    }
}
