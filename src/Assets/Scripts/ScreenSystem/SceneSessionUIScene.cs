/*
 * Shows stored play sessions as a portrait list. On Start it builds a SceneSessionReader and
 * renders one cloned group per playthrough under the content parent. The Clear button erases the
 * stored data only on a second press within three seconds, and then re-renders.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A UI Scene (like a menu) that shows the player playthrough logs
/// </summary>
public class SceneSessionUIScene : AbstractMonoBehaviour
{
    #region Privates            

    [Header("UI Elements")]
    [SerializeField]
    private Text _clearButton;

    [SerializeField]
    private RectTransform _contentParent;

    [Header("UI Templates")]
    [SerializeField]
    private SceneSessionUIGroup _templateLogList;

    private SceneSessionReader _reader;

    #region Clear
    // To avoid accidental data clear, you click clear twice to confirm
    private bool _confirmClear;
    #endregion
    #endregion


    #region Unity Events

    protected override void Awake() {
        base.Awake();

        // Portrait mode
        Screen.orientation = ScreenOrientation.Portrait;
    }

    protected override void Start() {
        base.Start();

        // The template stays inactive so it is never shown as an entry itself; only its clones are
        // activated.
        _templateLogList.gameObject.SetActive(false);

        _reader = new SceneSessionReader();

        RenderUI();
    }

    protected override void Update () {
		base.Update ();
	}

    #endregion


    #region Private Functions

    /// <summary>
    /// Re-parses the stored data on every call and destroys the previous groups first, so calling
    /// it again does not duplicate entries. Groups are numbered from 1.
    /// </summary>
    private void RenderUI() {
        // Parse stored data and obtain playthroughsData
        _reader.ParseData();

        // Destroy all children
        ClearContent();

        // Instantiate Logs
        for(int i = 0; i < _reader.playthroughs.Length; ++i){
            SceneSessionReader.MultipleScenePlaythroughData playthrough = _reader.playthroughs[i];
            SceneSessionUIGroup logList = Instantiate(_templateLogList, _contentParent) as SceneSessionUIGroup;

            // Show it
            logList.gameObject.SetActive(true);

            // Setup UI Logs
           logList.SetLogs(playthrough, i+1);
        }

    }

    void ClearContent(){
        _contentParent.DestroyChildren();
    }
    #endregion

    #region Public Functions

    #region Buttons

    public void BackToMainMenu(){
        SceneLoader.LoadScene(Scenes.scene_menu);
    }

    public void Clear(){
        // The first press arms the confirmation and changes the label.
        if(!_confirmClear){
            _clearButton.text = "<color=#"  + GameConstants.LINK_COLOR.ToHex() + ">Sure?</color>";
            _confirmClear = true;

            TimeDelayedCallback(3f, () => {
                // The check matters because a confirmed clear may already have reset the flag and
                // label before the timer fires.
                if(_confirmClear){
                    _confirmClear = false;
                    _clearButton.text = "Clear";
                }
            });
            return;
        }

        // Clearing is followed by a re-render so the list reflects the now-empty data.
        SceneSessionData.Data.Clear();
        RenderUI();
        _confirmClear = false;
        _clearButton.text = "Clear";
    }

    #endregion
    #endregion
}
