/*
 * Turns the flat scene-event log into per-playthrough reports. ParseData splits the log into
 * groups. A group starts at a Started event for the first enabled level and ends at an EndedMisc
 * event for the end scene. Groups with no level completion or abort are dropped. Each kept group
 * becomes a MultipleScenePlaythroughData, which builds its per-scene list first, because the total
 * playtime subtracts the time spent in the non-level rows of that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class SceneSessionReader {
    #region Data Objects

    public class SingleScenePlaythroughData {
        public enum SceneType {
            Level,
            Menu,
            End
        }

        public readonly Scenes scene;
        public readonly TimeSpan timeSpan;
        public readonly bool completed;
        public readonly SceneType sceneType;

        public SingleScenePlaythroughData(Scenes scene, TimeSpan timeSpan, bool completed, SceneType sceneType) {
            this.scene = scene;
            this.timeSpan = timeSpan;
            this.completed = completed;
            this.sceneType = sceneType;
        }

        /// <summary>
        /// Keeps a's scene, completion flag and type, and sums only the durations.
        /// </summary>
        public static SingleScenePlaythroughData AddTimeSpans(SingleScenePlaythroughData a, SingleScenePlaythroughData b) {
            return new SingleScenePlaythroughData(a.scene, a.timeSpan + b.timeSpan, a.completed, a.sceneType);
        }
    }

    public class MultipleScenePlaythroughData {
        public readonly SingleScenePlaythroughData[] scenes;
        public readonly TimeSpan totalPlaytime;
        public readonly int completedLevelsCount;

        private readonly SceneSession[] _sceneSessions;

        public MultipleScenePlaythroughData(SceneSession[] sceneSessions) {
            _sceneSessions = sceneSessions;
            // scenes must be filled before GetTotalPlaytime runs, because that method reads it.
            scenes = GetSceneInfo();
            totalPlaytime = GetTotalPlaytime();
            completedLevelsCount = GetCompletedLevelCount();
        }

        /// <summary>
        /// Pairs each Started entry with the entry right after it. The duration is the gap between
        /// their timestamps, completed means the next entry is EndedWithComplete, and the type
        /// comes from the next entry. A Started entry that is last in the log is skipped.
        /// </summary>
        private SingleScenePlaythroughData[] GetSceneInfo() {
            List<SingleScenePlaythroughData> ret = new List<SingleScenePlaythroughData>();

            for (int i = 0; i < _sceneSessions.Length; i++) {
                SceneSession s = _sceneSessions[i];
                if (s.Type == SceneSession.EventType.Started && i + 1 < _sceneSessions.Length) {
                    SceneSession nextSession = _sceneSessions[i + 1];
                    SingleScenePlaythroughData sceneData = new SingleScenePlaythroughData(_sceneSessions[i].Scene, nextSession.Timestamp.Subtract(s.Timestamp),
                        nextSession.Type == SceneSession.EventType.EndedWithComplete, GetSceneType(nextSession));

                    // If this is a menu...
                    if (sceneData.sceneType == SingleScenePlaythroughData.SceneType.Menu
                        // ... and the last entry is also a menu...
                        && ret.Count > 0 && ret[ret.Count-1].sceneType == SingleScenePlaythroughData.SceneType.Menu) {
                        // ... add this sceneData with that one
                        ret[ret.Count-1] = SingleScenePlaythroughData.AddTimeSpans(ret[ret.Count-1], sceneData);
                    }
                    else {
                        // A menu that directly follows another menu was merged above instead. For
                        // example, menus of 30 s and 10 s become one 40 s row under the first
                        // menu's scene.
                        ret.Add(sceneData);
                    }
                }
            }

            return ret.ToArray();
        }

        private TimeSpan GetTotalPlaytime() {
            // Uses the first end event; without one, the second-to-last entry serves as the end
            // point.
            SceneSession lastSession = _sceneSessions.Where(IsEndEvent).FirstOrDefault();
            if (lastSession == null) {
                lastSession = _sceneSessions[_sceneSessions.Length - 2];
            }

            TimeSpan totalTime = new TimeSpan(System.Linq.Enumerable.Sum(scenes.Where(s => s.sceneType != SingleScenePlaythroughData.SceneType.Level), s => s.timeSpan.Ticks));

            // Wall time from the first entry to that end point, minus the time in Menu and End
            // rows. For example, 600 s overall with 120 s of menus gives 480 s.
            return lastSession.Timestamp.Subtract(_sceneSessions[0].Timestamp) - totalTime;
        }

        /// <summary>
        /// Flags each level index at most once, so completing the same level twice still counts as
        /// one.
        /// </summary>
        private int GetCompletedLevelCount() {
            bool[] levelsComplete = new bool[LevelManager.Instance.Levels.Count];

            foreach (SceneSession session in _sceneSessions) {
                if (session.Type == SceneSession.EventType.EndedWithComplete && LevelManager.Instance.ContainsLevel(session.Scene)) {
                    levelsComplete[LevelManager.Instance.GetLevelInfoByScene(session.Scene).Index] = true;
                }
            }

            int ret = 0;

            for (int i = 0; i < levelsComplete.Length; i++) {
                if (levelsComplete[i]) ret++;
            }

            return ret;
        }
    }

    #endregion

    private static Scenes _startScene;

    /// <summary>
    /// Caches the scene of the first enabled level. While no level is enabled it stays Scenes.Null,
    /// and the search repeats on every access.
    /// </summary>
    public static Scenes START_SCENE {
        get {
            if (_startScene == Scenes.Null) {
                for (int i = 0; i < LevelManager.Instance.Levels.Count; i++) {
                    if (LevelManager.Instance.Levels[i].Enabled) {
                        _startScene = LevelManager.Instance.Levels[i].SceneID;
                        break;
                    }
                }
            }
            return _startScene;
        }
    }

    public const Scenes END_SCENE = Scenes.scene_end_landing;

    public MultipleScenePlaythroughData[] playthroughs { get; private set; }

    public void ParseData() {
        List<MultipleScenePlaythroughData> ret = new List<MultipleScenePlaythroughData>();
        List<SceneSession> temp = new List<SceneSession>();

        foreach (SceneSession session in SceneSessionData.Data.GetSessionData()) {
            // A start event that arrives while entries are buffered closes the previous group
            // first, so a run abandoned before the end scene still forms its own group.
            if (temp.Count != 0 && IsStartEvent(session)) {
                StorePlaythrough(ret, temp);
            }
            
            temp.Add(session);

            // The end event is added before the group closes, so it belongs to the playthrough it
            // ends.
            if (IsEndEvent(session)) {
                StorePlaythrough(ret, temp);
            }
        }

        // Entries after the last end event form a final, unfinished group.
        if (temp.Count > 0) {
            StorePlaythrough(ret, temp);
        }

        playthroughs = ret.ToArray();
    }

    private void StorePlaythrough(List<MultipleScenePlaythroughData> playthroughs, List<SceneSession> sceneSessions) {

        if (sceneSessions.Count == 0) return;
        // A group with no EndedWithComplete or EndedWithoutComplete entry is discarded, but the
        // buffer is still cleared so that parsing continues with an empty one.
        if (sceneSessions.Where(s => s.Type == SceneSession.EventType.EndedWithComplete || s.Type == SceneSession.EventType.EndedWithoutComplete).Count() == 0) {
            sceneSessions.Clear();
            return;
        }

        MultipleScenePlaythroughData playthrough = new MultipleScenePlaythroughData(sceneSessions.ToArray());

        playthroughs.Add(playthrough);

        // Clears the caller's buffer for reuse; the playthrough keeps its own array copy made
        // above.
        sceneSessions.Clear();
    }

    private static bool IsEndEvent(SceneSession session) {
        return session.Scene == END_SCENE && session.Type == SceneSession.EventType.EndedMisc;
    }

    private static bool IsStartEvent(SceneSession session) {
        return session.Scene == START_SCENE && session.Type == SceneSession.EventType.Started;
    }

    private static bool IsNonlevelEvent(SceneSession session) { 
        return LevelManager.Instance.GetLevelInfoByScene(session.Scene) == null;
    }

    /// <summary>
    /// End is tested before Menu, so the end scene's EndedMisc entry counts as End even when that
    /// scene has no level info.
    /// </summary>
    private static SingleScenePlaythroughData.SceneType GetSceneType(SceneSession session) {
        if (IsEndEvent(session)) return SingleScenePlaythroughData.SceneType.End;
        if (IsNonlevelEvent(session)) return SingleScenePlaythroughData.SceneType.Menu;
        return SingleScenePlaythroughData.SceneType.Level;
    }
}
