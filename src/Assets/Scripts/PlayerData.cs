/*
 * Stores player progress: playthrough and session counters, playtime, playthrough dates, per-level
 * completion, moving-panel layouts and an exhibition-mode flag. One static instance is loaded
 * lazily from cloud save, then from PlayerPrefs, and is otherwise created fresh. Save writes its
 * JSON to PlayerPrefs and, when available, to cloud save. Most setters and mutators save at once.
 * The playtime and date setters only change memory, so their values are stored by the next save
 * made elsewhere.
 */
using Serialization;
using System;
using UnityEngine;

[System.Serializable]
public class PlayerData : ISerializable {
    #region Static

    private static bool LOG = false;

    private const string KEY = "player_data";
    private static PlayerData _data;

    public static PlayerData Data {
        get {
            // Loading runs while _data is null. A null deserialize result returns null and leaves
            // _data null, so the next access retries.
            if (_data == null) {
                // Try loading from Cloud Save first
                if (CloudSaveManager.IsCloudSaveAvailable) {
                    string data = CloudSaveManager.GetSaveData(CloudSaveManager.DataType.PlayerData);
                    if (data != null) {
                        // If the cloud string does not deserialize, loading falls back to
                        // PlayerPrefs.
                        _data = Json.Deserialize<PlayerData>(data);
                        if (_data != null) {
                            return _data;
                        }
                    }
                }

                // Load from PlayerPrefs
                if (PlayerPrefs.HasKey(KEY)) {
                    _data = Json.Deserialize<PlayerData>(PlayerPrefs.GetString(KEY));
                }
                else {
                    // Assigned before Save because Save serializes the static _data.
                    _data = new PlayerData();
                    _data.Save();
                }

                if (_data != null) {
                    if (LOG) Debug.Log("[PlayerData] Data loaded: \n" + Json.Serialize(_data));
                }
                else {
                    if (LOG) Debug.LogWarning("[PlayerData] Data could not be loaded!");
                    return null;
                }
            }

            return _data;
        }
    }
    
    /// <summary>
    /// Serializes the static instance, so it stores the shared data whichever instance it is called
    /// on.
    /// </summary>
    public void Save() {
        string data = Json.Serialize(_data);
        PlayerPrefs.SetString(KEY, data);
        if (CloudSaveManager.IsCloudSaveAvailable) {
            CloudSaveManager.SetSaveData(CloudSaveManager.DataType.PlayerData, data);
        }
        if (LOG) Debug.Log("[PlayerData] Data Saved: \n" + data);
    }

    /// <summary>
    /// Replaces the static instance with defaults and saves at once, overwriting the stored
    /// progress in PlayerPrefs and, when available, in cloud save.
    /// </summary>
    public static void ResetData()
    {
        Debug.LogWarning("[PlayerData] " + "Resetting PlayerData\r\n".Colored(MoreColors.OrangeRed));
        _data = new PlayerData();
        _data.Save();
    }

    #endregion

    [SerializeField] private int _gamePlaythroughCount;
    [SerializeField] private int _totalSessions;
    [SerializeField] private int _totalSessionsThisPlaythrough;
    [SerializeField] private float _totalPlaytime;
    [SerializeField] private float _totalPlaytimeThisPlaythrough;
    /// <summary>
    /// Dates are kept as DateTime.ToBinary longs; an unset field of 0 reads back as
    /// DateTime.MinValue.
    /// </summary>
    [SerializeField] private long _playthroughStartDate;
    [SerializeField] private long _playthroughCompleteDate;

    [SerializeField] private PlayerLevelData _levelData = new PlayerLevelData();

    [SerializeField] private PlayerMovingPanelData[] _movingPanelData = new PlayerMovingPanelData[0];

    [SerializeField] private bool _exhibitionModeActive;

    public void Init() {
        // Nothing
    }
    
    public void OnSerialize() {
        // Nothing
    }
    
    public void OnDeserialize() {
        // nothing
    }

    public void OnDestroy()
    {
        // Nothing
    }

    #region Gameplay Sessions

    public int GamePlaythroughCount {
        get {
            return _gamePlaythroughCount;
        }
        set {
            _gamePlaythroughCount = value;
            Save();
        }
    }

    public int TotalSessions {
        get {
            return _totalSessions;
        }
        set {
            _totalSessions = value;
            Save();
        }
    }

    public int TotalSessionsThisPlaythrough {
        get {
            return _totalSessionsThisPlaythrough;
        }
        set {
            _totalSessionsThisPlaythrough = value;
            Save();
        }
    }

    /// <summary>
    /// Does not save; the new value is stored only by a later call that saves.
    /// </summary>
    public float TotalPlaytime {
        get {
            return _totalPlaytime;
        }
        set {
            _totalPlaytime = value;
        }
    }

    public float TotalPlaytimeThisPlaythrough {
        get {
            return _totalPlaytimeThisPlaythrough;
        }
        set {
            _totalPlaytimeThisPlaythrough = value;
        }
    }

    /// <summary>
    /// Converts through ToBinary and FromBinary, which keeps the DateTime kind along with its
    /// ticks. Setting it does not save.
    /// </summary>
    public DateTime PlaythroughStartDate {
        get {
            return DateTime.FromBinary(_playthroughStartDate);
        }
        set {
            _playthroughStartDate = value.ToBinary();
        }
    }

    public DateTime PlaythroughCompleteDate {
        get {
            return DateTime.FromBinary(_playthroughCompleteDate);
        }
        set {
            _playthroughCompleteDate = value.ToBinary();
        }
    }

    #endregion
    
    public bool ExhibitionModeActive {
        get {
            return _exhibitionModeActive;
        }
        set {
            _exhibitionModeActive = value;
            Save();
        }
    }

    #region Level Data

    /// <summary>
    /// GetLevel adds a record for an unknown id, so even this read grows the level list, which is
    /// stored on the next save. An unknown id reads as not complete.
    /// </summary>
    public bool IsLevelComplete(string id) {
        return _levelData.GetLevel(id).IsComplete;
    }

    public void SetLevelComplete(string id) {
        _levelData.GetLevel(id).SetComplete();
        Save();
    }

    /// <summary>
    /// Counts how many times SetLevelComplete ran for this id; an unknown id gives 0.
    /// </summary>
    public int GetLevelCompleteCount(string id)
    {
        return _levelData.GetLevel(id).CompleteCount;
    }

    public void ResetLevelData() {
        _levelData = new PlayerLevelData();
        Save();
    }
    
    #endregion

    #region Moving Panel Data

    /// <summary>
    /// Returns the stored array itself, not a copy. Edits to its elements are stored only when
    /// something saves.
    /// </summary>
    public PlayerMovingPanelData[] GetMovingPanelsData()
    {
        return _movingPanelData;
    }

    public void SetMovingPanelsData(PlayerMovingPanelData[] data)
    {
        _movingPanelData = data;
        Save();
    }

    #endregion
}
