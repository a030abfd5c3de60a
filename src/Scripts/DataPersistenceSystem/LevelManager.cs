/*
 * Keeps the game's ordered list of levels and the scenes that begin each act in a ScriptableObject
 * asset, loaded on demand from Resources. Static members track the level whose scene is running
 * and a completion record that lasts across scene loads, because static fields are not reset when
 * a scene changes. Levels call OnLevelAwake, OnLevelComplete and OnLevelDestroyed, and the level
 * select calls OnLevelSelectAwake. Lookups scan the list in its stored order, and next/previous
 * navigation skips disabled entries. Each LevelManagerLevel holds one level's serialized settings,
 * and a new entry gets a fresh GUID as its ID.
 */
using Characters.Player;
using UnityEngine;
using System.Collections.Generic;
using System;

public class LevelManager : ScriptableObject
{
    public const string PATH = "LevelManager/level_manager_data";

    private static LevelManager _instance;
    public static LevelManager Instance {
        get {
            // Loaded lazily on first access; if no asset exists at PATH, Resources.Load gives
            // null, so the load is tried again on every access.
            if (_instance == null) _instance = Resources.Load<LevelManager>(PATH);
            return _instance;
        }
    }

    #region Static Data

    /// <summary>
    /// Set only through OnLevelAwake and cleared only through OnLevelDestroyed.
    /// </summary>
    private static AbstractLevel _currentLevel;
    public static AbstractLevel CurrentLevel {
        get { return _currentLevel; }
    }

    public static Scenes CurrentScene {
        get { return SceneUtility.GetActiveSceneID(); }
    }

    /// <summary>
    /// The next and previous scene properties give Scenes.None when the active scene is not in the
    /// list or has no enabled neighbour in that direction.
    /// </summary>
    public static Scenes PreviousScene {
        get { return Instance.GetPreviousLevelScene(CurrentScene); }
    }

    public static Scenes NextScene {
        get { return Instance.GetNextLevelScene(CurrentScene); }
    }

    public static bool HasNextLevel {
        get { return Instance.GetNextLevelScene(CurrentScene) != Scenes.None; }
    }

    public static bool HasPreviousLevel {
        get { return Instance.GetPreviousLevelScene(CurrentScene) != Scenes.None; }
    }

    #region Cross-Scene Data
    /// <summary>
    /// Set by OnLevelComplete and cleared when the next level or the level select wakes, so it can
    /// be read only in the scenes loaded between those points.
    /// </summary>
    public static LevelCompleteData CompletedLevel { get; private set; }

    public static void OnLevelAwake(AbstractLevel level)
    {
        // The first level to register is kept; another level waking while one is registered does
        // not replace it.
        if (_currentLevel == null) _currentLevel = level;
        CompletedLevel = null;
    }

    public static void OnLevelComplete(AbstractLevel level)
    {
        CompletedLevel = new LevelCompleteData(level.LevelInfo.LevelID);
    }

    public static void OnLevelSelectAwake() {
        CompletedLevel = null;
    }

    public static void OnLevelDestroyed(AbstractLevel level)
    {
        // Cleared only by the level that is registered, so destroying some other level leaves the
        // current one in place.
        if (_currentLevel == level) _currentLevel = null;
    }

    public class LevelCompleteData
    {
        public readonly string id;
        public readonly LevelManagerLevel levelInfo;
        
        public LevelCompleteData(string id)
        {
            this.id = id;
            // Resolved once, when the record is made; levelInfo is null if no entry in Levels has
            // this ID.
            levelInfo = Instance.GetLevelInfoByID(id);
        }
    }

    public const string TOUCH_INPUT_MANAGER_PATH = "Input/TouchInputManager";

    public static void InitInput() {
        // Creates a TouchInputManager from its prefab only if none exists; the new instance is not
        // kept here.
        if (TouchInputManager.Instance == null) {
            var _ = Instantiate(Resources.Load<TouchInputManager>(TOUCH_INPUT_MANAGER_PATH));
        }
    }
    #endregion
    #endregion

    /// <summary>
    /// The act number of a scene is its position in this array, starting at 0.
    /// </summary>
    [SerializeField]
    private Scenes[] _actBeginnings;

    [SerializeField]
    private List<LevelManagerLevel> _levels = new List<LevelManagerLevel>();
    
    #region Public Functions
    public List<LevelManagerLevel> Levels {
        get {
            // Replaces a null list so that callers always get a list back.
            if (_levels == null) _levels = new List<LevelManagerLevel>();

            return _levels;
        }
    }

    public bool ContainsLevel(Scenes scene) {
        foreach (var level in Levels) {
            if (level.SceneID == scene) {
                return true;
            }
        }

        return false;
    }
    
    /// <summary>
    /// Returns the first enabled entry in list order, or logs an error and returns null when none
    /// is enabled.
    /// </summary>
    public LevelManagerLevel GetFirstPlayableLevel() {
        for (int i = 0; i < _levels.Count; ++i) {
            var level = _levels[i];

            if (!level.Enabled) continue;
            
            Debug.Log($"[{nameof(LevelManager)}] Getting first playable level: {level.DisplayName}");
            
            return level;
        }
        
        Debug.LogError($"[{nameof(LevelManager)}] {"No playable level found".Colored(MoreColors.OrangeRed)}");
        return null;
    }
    
    /// <summary>
    /// Same scan as GetFirstPlayableLevel but from the end of the list.
    /// </summary>
    public LevelManagerLevel GetLastPlayableLevel() {
        for (int i = _levels.Count - 1; i >= 0; --i) {
            var level = _levels[i];

            if (!level.Enabled) continue;
            
            Debug.Log($"[{nameof(LevelManager)}] Getting last playable level: {level.DisplayName}");
            
            return level;
        }
        
        Debug.LogError($"[{nameof(LevelManager)}] {"No playable level found".Colored(MoreColors.OrangeRed)}");
        return null;
    }
    
    public LevelManagerLevel GetLevelInfoByScene(Scenes scene) {
        foreach (var level in Levels) {
            if (level.SceneID == scene) {
                return level;
            }
        }

        return null;
    }

    public LevelManagerLevel GetLevelInfoByID(string id) {
        foreach (var level in Levels) {
            if (level.LevelID == id) {
                return level;
            }
        }

        return null;
    }

    /// <summary>
    /// Walks the levels in order and records the act index each time it passes an act-start scene,
    /// then returns that index when it reaches the scene asked for. With acts [A, D] and levels A,
    /// B, C, D, E, scene C gives 0 and E gives 1. A level placed before the first act start gives
    /// -1.
    /// </summary>
    public int GetActNumberByScene(Scenes scene) {
        int actCount = -1;
        for (int i = 0; i < _levels.Count; ++i) {
            for (int j = 0; j < _actBeginnings.Length; ++j) {
                if (_actBeginnings[j] == _levels[i].SceneID) {
                    actCount = j;
                    break;
                }
            }

            // This test comes after the act-start check, so an act-start scene counts as part of
            // the act it begins.
            if (_levels[i].SceneID == scene) {
                return actCount;
            }
        }

        // The scene is not in the list.
        Debug.LogWarning($"[{nameof(LevelManager)}] No act found for {nameof(Scenes)}.{scene}");
        return -1;
    }

    public bool IsSceneAnActBeginning(Scenes scene) {
        for (int i = 0; i < _actBeginnings.Length; ++i) {
            if (_actBeginnings[i] == scene) {
                return true;
            }
        }

        return false;
    }

    public bool IsSceneALevel(Scenes scene) {
        foreach (var level in Levels) {
            if (level.SceneID == scene) {
                return true;
            }
        }

        return false;
    }

    public Scenes GetNextLevelScene(Scenes scene) {
        return GetLevelNeightbor(scene, 1);
    }

    public Scenes GetPreviousLevelScene(Scenes scene) {
        return GetLevelNeightbor(scene, -1);
    }

    #endregion

    #region Private Functions

    /// <summary>
    /// Gives the index of the first entry with this scene, or -1.
    /// </summary>
    private int GetLevelIndex(Scenes scene) {
        for (int i = 0; i < Levels.Count; ++i) {
            if (Levels[i].SceneID == scene) {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Direction is reduced to -1 or +1, so a value of 5 still moves one step at a time. The walk
    /// then goes outward from the scene's index and skips entries that reuse the same scene, have
    /// no scene, or are disabled. With levels A, B (disabled), C, the next level after A is C, and
    /// the previous level before A is None.
    /// </summary>
    private Scenes GetLevelNeightbor(Scenes scene, int direction) {
        int index = GetLevelIndex(scene);

        if (index < 0) return Scenes.None;

        if (direction < 0) {
            direction = -1;
        }
        else {
            direction = 1;
        }

        for (int i = index + direction; i < Levels.Count && i >= 0; i += direction) {
            if (Levels[i].SceneID != scene && Levels[i].SceneID != Scenes.None && Levels[i].Enabled) {
                return Levels[i].SceneID;
            }
        }

        return Scenes.None;
    }

    #endregion
}

/// <summary>
/// Serializable settings for one level as stored in the asset list; Act and IsAnActBeginning query
/// the LevelManager singleton.
/// </summary>
[Serializable]
public class LevelManagerLevel {
    private static float DEFAULT_FADE_TIME_START = 2.0f;
    private static float DEFAULT_FADE_TIME_END = 2.0f;
    private static readonly Color DEFAULT_FADE_COLOR = Color.black;

    /// <summary>
    /// Unity stores enums as their numbers, so changing these values changes what stored levels
    /// read back.
    /// </summary>
    public enum ScreenOrientation {
        Portrait = 1,
        Landscape = 3
    }
    public const string DEFAULT_DISPLAY_NAME = "NEW LEVEL";
    private const string ICON_PATH_ROOT = "LevelIcons/";

    [SerializeField] private string _levelID;
    [SerializeField, HideInInspector]
    private Scenes _sceneID;

    /// <summary>
    /// FormerlySerializedAs keeps data that was saved under the old field name.
    /// </summary>
    [SerializeField, UnityEngine.Serialization.FormerlySerializedAs("_displayName")]
    private string _name = DEFAULT_DISPLAY_NAME;
    /// <summary>
    /// DisplayIndex adds one to this value, so the default of -1 is shown as 0.
    /// </summary>
    [SerializeField] private int _index = -1;
    
    [SerializeField] Color _titleTextColor = Color.black;
    [SerializeField, UnityEngine.Serialization.FormerlySerializedAs("_numberTextColor")] Color _chapterTextColor = Color.black;
    
    [SerializeField] private bool _showInMenu = true;
    [SerializeField] private bool _enabled = true;
    
    [SerializeField] private ScreenOrientation _screenOrientation = ScreenOrientation.Portrait;
    
    [SerializeField] private OverridableFloat _fadeTimeStart = (OverridableFloat)DEFAULT_FADE_TIME_START;
    [SerializeField] private OverridableFloat _fadeTimeEnd = (OverridableFloat)DEFAULT_FADE_TIME_END;

    [SerializeField] private OverridableColor _fadeColorStart = (OverridableColor)DEFAULT_FADE_COLOR;
    [SerializeField] private OverridableColor _fadeColorEnd = (OverridableColor)DEFAULT_FADE_COLOR;

    /// <summary>
    /// Each entry made by this constructor gets a new, distinct ID.
    /// </summary>
    public LevelManagerLevel() {
        _levelID = System.Guid.NewGuid().ToString();
    }

    public Scenes SceneID { get { return _sceneID; } }
    public string LevelID { get { return _levelID; } }
    
    public ScreenOrientation Orientation { get {
        return _screenOrientation;
    }}

    /// <summary>
    /// A level named Cave gives the term level/Cave/title.
    /// </summary>
    public string DisplayNameLocalizationTerm {
        get {
            return $"level/{_name}/title";
        }
    }

    public string DisplayName {
        get {
            // Looks up the translation through I2 Localization's LocalizationManager.
            return I2.Loc.LocalizationManager.GetTermTranslation(DisplayNameLocalizationTerm);
        }
    }

    public int Index { get { return _index; } }

    public int DisplayIndex {
        get {
            return _index + 1;
        }
    }

    /// <summary>
    /// With _index 2 and a translated name of Cave, this gives 3. Cave.
    /// </summary>
    public string IndexedDisplayName {
        get {
            return DisplayIndex + ". " + DisplayName;
        }
    }

    public Color TitleTextColor {
        get {
            return _titleTextColor;
        }
    }

    public Color ChapterTextColor {
        get {
            return _chapterTextColor;
        }
    }

    public bool Enabled { get { return _enabled; } }
    public bool ShowInMenu { get { return _showInMenu; } }

    /// <summary>
    /// Each read scans the singleton's whole level list.
    /// </summary>
    public int Act { get { return LevelManager.Instance.GetActNumberByScene(SceneID); } }
    public bool IsAnActBeginning { get { return LevelManager.Instance.IsSceneAnActBeginning(SceneID); } }

    public float FadeTimeStart {
        get { return _fadeTimeStart.Value; }
    }

    public float FadeTimeEnd {
        get { return _fadeTimeEnd.Value; }
    }

    public OverridableColor FadeColorStart {
        get { return _fadeColorStart; }
    }

    public OverridableColor FadeColorEnd {
        get { return _fadeColorEnd; }
    }
}
