using System;
using UnityEngine;

/// <summary>
/// The base of every level: it registers with the LevelManager, brings in the level UI and the
/// intro card, and on CompleteLevel records the completion and hands on to the next scene.
/// </summary>
public abstract class AbstractLevel : AbstractMonoBehaviour
{
    public event Action<AbstractLevel> OnLevelResetEvent;

    private float _startTime;
    private bool _isComplete;

    public LevelManagerLevel LevelInfo { get; private set; }

    private Scenes Scene
    {
        get { return LevelInfo != null ? LevelInfo.SceneID : SceneUtility.GetActiveSceneID(); }
    }

    #region Unity Events

    protected override void Awake()
    {
        base.Awake();

        GameCore.Init();
        LevelManager.InitInput();

        LevelInfo = LevelManager.Instance.GetLevelInfoByScene(SceneUtility.GetActiveSceneID());
        LevelManager.OnLevelAwake(this);

        if (LevelUI.Instance == null) Instantiate(Resources.Load<LevelUI>(LevelUI.PATH));
    }

    protected override void Start()
    {
        base.Start();

        _startTime = Time.time;
        AnalyticsManager.OnLevelStart(Scene);

        if (LevelInfo != null) Instantiate(Resources.Load<LevelIntroUI>(LevelIntroUI.PATH)).Init(null);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (!_isComplete) AnalyticsManager.OnLevelEnd(Scene, false, Time.time - _startTime, 0);

        LevelManager.OnLevelDestroyed(this);
    }

    #endregion

    public void CompleteLevel()
    {
        if (_isComplete) return;
        _isComplete = true;

        // An older or a test level is outside the level list: no chapter to record, no next scene.
        if (LevelInfo == null) return;

        LevelManager.OnLevelComplete(this);

        PlayerData.Data.SetLevelComplete(LevelInfo.LevelID);
        AnalyticsManager.OnLevelEnd(Scene, true, Time.time - _startTime, PlayerData.Data.GetLevelCompleteCount(LevelInfo.LevelID));
        SceneSessionData.Data.LevelComplete(Scene);

        if (LevelManager.HasNextLevel)
        {
            SceneLoader.LoadScene(LevelManager.NextScene);
            return;
        }

        var data = PlayerData.Data;
        data.PlaythroughCompleteDate = DateTime.Now;
        data.GamePlaythroughCount++;
        AnalyticsManager.OnGameFinished(data.GamePlaythroughCount, data.TotalSessionsThisPlaythrough, data.TotalSessions,
            data.TotalPlaytimeThisPlaythrough, data.TotalPlaytime, data.PlaythroughStartDate, data.PlaythroughCompleteDate);

        SceneLoader.LoadScene(Scenes.scene_credits);
    }
}
