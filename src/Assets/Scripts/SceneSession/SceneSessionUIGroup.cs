/*
 * Fills a UI list for one playthrough: a header, one row per scene cloned from a template, and a
 * final totals row.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneSessionUIGroup : AbstractMonoBehaviour {
    [SerializeField] private SceneSessionUIRow _templateLog;
    [SerializeField] private Text _header;

    private const string HEADER_PREFIX = "Playthrough ";

    public void SetLogs(SceneSessionReader.MultipleScenePlaythroughData playthrough, int index) {
        // The template is hidden before Clear and remains a hidden source for the clones.
        _templateLog.gameObject.SetActive(false);
        Clear();

        _header.text = GetHeaderText(index);
        foreach (SceneSessionReader.SingleScenePlaythroughData session in playthrough.scenes) {
            SceneSessionUIRow go = GameObject.Instantiate(_templateLog, transform);
            go.gameObject.SetActive(true);
            go.SetLog(session);
        }

        SceneSessionUIRow totalLog = GameObject.Instantiate(_templateLog, transform);
        totalLog.gameObject.SetActive(true);
        totalLog.SetLogTotal(playthrough);
    }

    private void Clear() {
        _header.gameObject.SetActive(false);
        // Both the header and the template are inactive while DestroyChildren runs, and both are
        // used again after this call.
        gameObject.DestroyChildren();
        _header.gameObject.SetActive(true);
    }

    /// <summary>
    /// For example, an index of 3 gives Playthrough 3.
    /// </summary>
    private static string GetHeaderText(int index) {
        return HEADER_PREFIX + index;
    }
}
