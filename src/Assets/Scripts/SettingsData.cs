/*
 * Holds user settings (language, music, sound effects, paper effect, vibration, cloud saves and
 * the headphones splash) in a lazily loaded static instance, stored as JSON in PlayerPrefs. Each
 * setter goes through OnChanged, which notifies listeners and then saves, so every change is
 * stored at once.
 */
using Serialization;
using System;
using UnityEngine;

[System.Serializable]
public class SettingsData {
    #region Static

    private static bool LOG = false;

    private const string KEY = "settings_data";
    private static SettingsData _data;

    public static SettingsData Data {
        get {
            // A null deserialize result returns null and leaves _data null, so the next access
            // tries again.
            if (_data == null) {
                // Load from PlayerPrefs
                if (PlayerPrefs.HasKey(KEY))
                {
                    _data = Json.Deserialize<SettingsData>(PlayerPrefs.GetString(KEY));
                }
                else
                {
                    _data = new SettingsData();
                    // Assigned first because Save serializes the static _data.
                    _data.Save();
                }

                if (_data != null)
                {
                    if (LOG) Debug.Log("[SettingsData] Settings loaded: \n" + Json.Serialize(_data));
                }
                else
                {
                    if (LOG) Debug.LogWarning("[SettingsData] Settings could not be loaded!");
                    return null;
                }
            }

            return _data;
        }
    }

    public void Init()
    {
    }
    
    public void Save() {
        string data = Json.Serialize(_data);
        PlayerPrefs.SetString(KEY, data);
        if (LOG) Debug.Log("[SettingsData] Settings Saved: \n" + data);
    }

    /// <summary>
    /// Replaces the static instance with defaults and saves it. Listeners attached to the old
    /// instance's OnSettingsChangedEvent are not carried over to the new one.
    /// </summary>
    public static void ResetData() {
        Debug.LogWarning("[SettingsData] " + "Resetting SettingsData\r\n".Colored(MoreColors.OrangeRed));
        _data = new SettingsData();
        _data.Save();
    }

    #endregion

    /// <summary>
    /// A plain delegate field, so assigning it with = replaces every other listener; use += to add
    /// one.
    /// </summary>
    public Action OnSettingsChangedEvent;

    /// <summary>
    /// Defaults for a fresh install or a reset: English, every toggle on, and the splash not yet
    /// seen.
    /// </summary>
    [SerializeField] private string _language = "English";
    [SerializeField] private bool _musicEnabled = true;
    [SerializeField] private bool _sfxEnabled = true;
    [SerializeField] private bool _paperGrainEffectEnabled = true;
    [SerializeField] private bool _vibrationEnabled = true;
    [SerializeField] private bool _hasHeadphonesSplashBeenSeen = false;
    [SerializeField] private bool _useCloudSaves = true;

    public string Language {
        get {
            return _language;
        }
        set {
            _language = value;
            OnChanged();
        }
    }
    
    public bool MusicEnabled {
        get {
            return _musicEnabled;
        }
        set {
            _musicEnabled = value;
            OnChanged();
        }
    }

    public bool SfxEnabled {
        get {
            return _sfxEnabled;
        }
        set {
            _sfxEnabled = value;
            OnChanged();
        }
    }

    public bool PaperEffectEnabled {
        get {
            return _paperGrainEffectEnabled;
        }
        set {
            _paperGrainEffectEnabled = value;
            OnChanged();
        }
    }

    public bool VibrationEnabled {
        get {
            return _vibrationEnabled;
        }
        set {
            _vibrationEnabled = value;
            OnChanged();
        }
    }
    
    public bool CloudSavesEnabled {
        get {
            return _useCloudSaves;
        }
        set {
            _useCloudSaves = value;
            OnChanged();
        }
    }

    public bool HasHeadphonesSplashBeenSeen {
        get
        {
            return _hasHeadphonesSplashBeenSeen;
        }
        set
        {
            _hasHeadphonesSplashBeenSeen = value;
            OnChanged();
        }
    }

    /// <summary>
    /// Listeners run before Save, so they see the new value before it is stored, and a listener
    /// that throws stops the save.
    /// </summary>
    private void OnChanged() {
        OnSettingsChangedEvent?.Invoke();
        Save();
    }
}
