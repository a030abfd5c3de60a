/*
 * Keeps per-level completion counts, keyed by level id, in a serializable list, and creates a
 * record the first time an id is looked up.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class PlayerLevelData : ISerializationCallbackReceiver
{
    [System.Serializable]
    public class Level
    {
        [SerializeField] private string _id;
        [SerializeField] private int _completeCount;

        public Level(string id) {
            _id = id;
        }

        public string ID
        {
            get
            {
                return _id;
            }
        }

        public bool IsComplete {
            get {
                return _completeCount > 0;
            }
        }

        public int CompleteCount {
            get {
                return _completeCount;
            }
        }

        /// <summary>
        /// Each call adds one, so two completions give a CompleteCount of 2 and make IsComplete
        /// true.
        /// </summary>
        public void SetComplete() {
            _completeCount++;
        }
    }

    [SerializeField] private List<Level> _levels = new List<Level>();

    public PlayerLevelData()
    {
        LevelManagerLevel lvl = LevelManager.Instance != null ? LevelManager.Instance.Levels.FirstOrDefault() : null;
    }

    /// <summary>
    /// Searches linearly by id and returns the first match. On a miss it appends a new record with
    /// a count of 0 and returns that, so callers never get null.
    /// </summary>
    public Level GetLevel(string id) {
        foreach (Level lvl in _levels)
        {
            if (lvl.ID == id)
            {
                return lvl;
            }
        }

        Level levelData = new Level(id);
        _levels.Add(levelData);

        return levelData;
    }
    
    public void OnBeforeSerialize() {
        // Nothing
    }
    
    public void OnAfterDeserialize() {
        // Nothing
    }
}
