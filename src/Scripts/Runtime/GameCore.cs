using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's one persistent object: counts sessions and playtime, knows the device's form, and
/// runs the topmost registered back action when the device's back button is pressed.
/// </summary>
public class GameCore : AbstractMonoBehaviour
{
    public static GameCore Instance { get; private set; }

    private readonly List<Action> _backActions = new List<Action>();

    public static void Init()
    {
        if (Instance != null) return;

        Instance = new GameObject("GameCore").AddComponent<GameCore>();
        DontDestroyOnLoad(Instance.gameObject);

        CollageData.Data.Init();
        PlayerData.Data.TotalSessions++;
        PlayerData.Data.TotalSessionsThisPlaythrough++;
        AnalyticsManager.OnApplicationLaunched();
    }

    /// <summary>A tablet's screen is wider than a phone's for its height.</summary>
    public bool IsTablet
    {
        get { return (float)Mathf.Min(Screen.width, Screen.height) / Mathf.Max(Screen.width, Screen.height) > 0.7f; }
    }

    public void RegisterBackAction(Action action)
    {
        _backActions.Remove(action);
        _backActions.Add(action);
    }

    public void UnregisterBackAction(Action action)
    {
        _backActions.Remove(action);
    }

    protected override void Update()
    {
        base.Update();

        PlayerData.Data.TotalPlaytime += Time.unscaledDeltaTime;
        PlayerData.Data.TotalPlaytimeThisPlaythrough += Time.unscaledDeltaTime;

        if (Input.GetKeyDown(KeyCode.Escape) && _backActions.Count > 0)
        {
            _backActions[_backActions.Count - 1]();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (Instance == this) Instance = null;
    }
}
