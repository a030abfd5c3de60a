/*
 * Keeps one lazily loaded collage record, whose only payload is the player's collage image, and
 * stores it as JSON. The static Data getter tries cloud save first, then PlayerPrefs, and
 * otherwise creates and saves a fresh instance. Save writes the same JSON string to PlayerPrefs
 * and, when it is available, to cloud save. Init must run before SaveCollageImageTexture, because
 * it sets up the material that the image setter updates.
 */
using Serialization;
using UnityEngine;

public class CollageData : ISerializable {
    #region Static

    private static bool LOG = false;

    private const string KEY = "collage_data";
    private static CollageData _data;

    public static CollageData Data {
        get {
            // Loading runs only while _data is null; a failed load leaves it null, so the next
            // access tries again.
            if (_data == null) {
                // Try loading from Cloud Save first
                if (CloudSaveManager.IsCloudSaveAvailable) {
                    string data = CloudSaveManager.GetSaveData(CloudSaveManager.DataType.CollageData);
                    if (data != null) {
                        _data = Json.Deserialize<CollageData>(data);
                        // A cloud string that fails to deserialize falls through to PlayerPrefs
                        // instead of returning null.
                        if (_data != null) {
                            return _data;
                        }
                    }
                }

                // Load from PlayerPrefs
                if (PlayerPrefs.HasKey(KEY))
                {
                    _data = Json.Deserialize<CollageData>(PlayerPrefs.GetString(KEY));
                }
                else
                {
                    // _data is assigned before Save because Save serializes the static instance.
                    _data = new CollageData();
                    _data.Save();
                }

                if (_data != null)
                {
                    if (LOG) Debug.Log("[CollageData] Data loaded: \n" + Json.Serialize(_data));
                }
                else
                {
                    if (LOG) Debug.LogWarning("[CollageData] Data could not be loaded!");
                    return null;
                }
            }

            return _data;
        }
    }
    
    /// <summary>
    /// Serializes the static _data and writes it to PlayerPrefs first, then mirrors the identical
    /// string to cloud save when that is available.
    /// </summary>
    public void Save() {
        string data = Json.Serialize(_data);
        PlayerPrefs.SetString(KEY, data);
        if (CloudSaveManager.IsCloudSaveAvailable) {
            CloudSaveManager.SetSaveData(CloudSaveManager.DataType.CollageData, data);
        }
        if (LOG) Debug.Log("[CollageData] Data Saved: \n" + data);
    }

    public static void ResetData() {
        Debug.LogWarning("[CollageData] " + "Resetting CollageData\r\n".Colored(MoreColors.OrangeRed));
        _data = new CollageData();
        _data.Save();
    }

    #endregion

    [SerializeField] private PlayerCollageImageData _collageImageData = new PlayerCollageImageData();

    /// <summary>
    /// Run once after loading; it loads the material that the Image setter later writes to.
    /// </summary>
    public void Init() {
        _collageImageData.OnInit();
    }
    
    public void OnSerialize() {
        // Nothing
    }
    
    public void OnDeserialize() {
        // nothing
    }
    
    public void OnDestroy() {
        _collageImageData.OnDestroy();
    }

    #region Collage Image
    
    public PlayerCollageImageData.State CollageImageState {
        get {
            return _collageImageData.CurrentState;
        }
    }
    
    public Texture2D CollageImage {
        get {
            return _collageImageData.Image;
        }
    }
    
    /// <summary>
    /// The Image setter encodes the texture and refreshes the material; Save then stores this
    /// record.
    /// </summary>
    public void SaveCollageImageTexture(Texture2D texture) {
        _collageImageData.Image = texture;
        Save();
    }

    #endregion
}
