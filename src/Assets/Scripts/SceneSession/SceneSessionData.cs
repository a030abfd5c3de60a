/*
 * Keeps an append-only log of scene events in a lazily loaded static instance, stored as JSON in
 * PlayerPrefs only. The recording methods add entries in memory without saving. Save writes the
 * log out, and so does Clear, which empties it first. SceneSessionReader reads the log back
 * through GetSessionData.
 */
using Serialization;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SceneSessionData : ISerializable {
    #region Static

    private static bool LOG = false;

    private const string KEY = "scene_session_data";
    private static SceneSessionData _data;

    public static SceneSessionData Data {
        get {
            // A null deserialize result returns null and leaves _data null, so the next access
            // retries.
            if (_data == null) {
                // Load from PlayerPrefs
                if (PlayerPrefs.HasKey(KEY))
                {
                    _data = Json.Deserialize<SceneSessionData>(PlayerPrefs.GetString(KEY));
                }
                else
                {
                    _data = new SceneSessionData();
                    // _data is set before Save because Save serializes the static instance.
                    _data.Save();
                }

                if (_data != null)
                {
                    if (LOG) Debug.Log("[SceneSessionData] Data loaded: \n" + Json.Serialize(_data));
                }
                else
                {
                    if (LOG) Debug.LogWarning("[SceneSessionData] Data could not be loaded!");
                    return null;
                }
            }

            return _data;
        }
    }

    #endregion

    [SerializeField] private List<SceneSession> _sessions;

    /// <summary>
    /// Gives fresh instances an empty list so that the recording methods can append at once.
    /// </summary>
    public SceneSessionData() {
        _sessions = new List<SceneSession>();
    }

    public void Save() {
        string data = Json.Serialize(_data);
        PlayerPrefs.SetString(KEY, data);
        if (LOG) Debug.Log("[SceneSessionData] Data Saved: \n" + data);
    }
    
    public void OnSerialize() {
        // Nothing
    }
    
    public void OnDeserialize() {
        // nothing
    }

    /// <summary>
    /// Entry order is the timeline the reader relies on: it pairs each Started entry with the entry
    /// right after it.
    /// </summary>
    public void SceneStart(Scenes scene) {
        _sessions.Add(new SceneSession(SceneSession.EventType.Started, scene));
    }

    public void LevelComplete(Scenes scene) {
        _sessions.Add(new SceneSession(SceneSession.EventType.EndedWithComplete, scene));
    }

    public void LevelAbort(Scenes scene) {
        _sessions.Add(new SceneSession(SceneSession.EventType.EndedWithoutComplete, scene));
    }

    public void SceneEnd(Scenes scene) {
        _sessions.Add(new SceneSession(SceneSession.EventType.EndedMisc, scene));
    }

    /// <summary>
    /// Returns a copy, so callers cannot change the stored log through it.
    /// </summary>
    public SceneSession[] GetSessionData() {
        return _sessions.ToArray();
    }

    public void Clear() {
        _sessions.Clear();
        Data.Save();
    }
}
