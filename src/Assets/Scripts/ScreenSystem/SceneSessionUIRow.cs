/*
 * Turns one scene playthrough record, or the totals for a whole playthrough, into text for four UI
 * Text fields: number, level, time and status. SetLog handles single entries and SetLogTotal
 * handles the summary row. Both share GetNiceTimeSpan for the time column.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A representation of a scene playthrough data type to be displayed within the
/// SceneSessionUIScene.cs
/// </summary>
public class SceneSessionUIRow : AbstractMonoBehaviour
{
    const string COMPLETED_TEXT = "Complete";
    const string ABORTED_TEXT = "Aborted";
    const string MENU_TEXT = "Menu";
    const string END_TEXT = "End";
    const string TOTAL_TEXT = "Total";
    const string EMPTY_TEXT = "";
    const int MENU_FONT_SIZE = 20;

    [SerializeField] private Text _number;
    [SerializeField] private Text _level;
    [SerializeField] private Text _time;
    [SerializeField] private Text _status;

    public void SetLog(SceneSessionReader.SingleScenePlaythroughData scenePlaythrough){
        LevelManagerLevel levelInfo = LevelManager.Instance.GetLevelInfoByScene(scenePlaythrough.scene);

        // Level rows show a 1-based number, taken from the zero-based level index, plus the
        // level's display name and its outcome.
        if(scenePlaythrough.sceneType == SceneSessionReader.SingleScenePlaythroughData.SceneType.Level){
            // Data related to ordinary levels with puzzles
            _number.text = (levelInfo.Index + 1).ToString();
            _level.text = levelInfo.DisplayName;
            _status.text = GetStatusText(scenePlaythrough.completed);
        } else {

            // Any scene type other than Level, End or Menu keeps whatever level text the prefab
            // already had.
            if (scenePlaythrough.sceneType == SceneSessionReader.SingleScenePlaythroughData.SceneType.End){
                // Data related to the end credits
                _level.text = END_TEXT;
            } else if (scenePlaythrough.sceneType == SceneSessionReader.SingleScenePlaythroughData.SceneType.Menu){
                // Data related to the main menu
                _level.text = MENU_TEXT;
            }

            // Non-level rows clear the number and status columns and use the smaller menu font.
            _number.text = EMPTY_TEXT;
            _status.text = EMPTY_TEXT;
            _level.fontSize = MENU_FONT_SIZE;
            _time.fontSize = MENU_FONT_SIZE;
            _status.fontSize = MENU_FONT_SIZE;

        }

        _time.text = GetNiceTimeSpan(scenePlaythrough.timeSpan);
    }

    public void SetLogTotal(SceneSessionReader.MultipleScenePlaythroughData playthrough){
        _number.text = EMPTY_TEXT;
        _level.text = TOTAL_TEXT;
        _time.text = GetNiceTimeSpan(playthrough.totalPlaytime);
        // Shows completed levels against one fewer than the number of levels LevelManager lists,
        // for example 4/9 when ten levels are listed.
        _status.text = playthrough.completedLevelsCount + "/" + (LevelManager.Instance.Levels.Count - 1);

        _level.fontStyle = FontStyle.Bold;
        _time.fontStyle = FontStyle.Bold;
    }

    static string GetStatusText(bool completed){
        if(completed){
            return COMPLETED_TEXT;
        } else {
            return ABORTED_TEXT;
        }
    }

    /// <summary>
    /// Hours and their trailing colon appear only when nonzero, and minutes are zero-padded only
    /// after an hour part. For example, 1h 5m 7s gives "1:05:07", 0h 5m 7s gives "5:07", and 0h 12m
    /// 3s gives "12:03".
    /// </summary>
    static string GetNiceTimeSpan(TimeSpan timeSpan){
        string niceString = string.Empty;
        if(timeSpan.Hours > 0){
            niceString += timeSpan.Hours + ":";
            if(timeSpan.Minutes < 10){
                niceString += "0"; 
            }
        }

        niceString += timeSpan.Minutes + ":";

        if(timeSpan.Seconds < 10){
            niceString += "0"; 
        }

        niceString += timeSpan.Seconds;

        return niceString;
    }
    
}
