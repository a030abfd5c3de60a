/*
 * Builds the chapter-select list from LevelManager's levels and, when the player has just finished
 * a level, plays a completion and reveal sequence. Awake walks the enabled, menu-visible levels in
 * order, adds an act header row whenever the act number rises and one chapter row per level, and
 * stops after the first level the player has not completed, so the list ends at the furthest
 * reachable chapter. A just-completed level is set up as incomplete, and the chapter after it (and
 * its act header) starts hidden, so the coroutine started from OnShowAsFirstPanel can animate the
 * completion and then reveal them. Update keeps the scroll content as tall as the row list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using RektTransform;
using UnityEngine;
using UnityEngine.UI;

public class MenuPanelChapters : AbstractMenuPanel
{

    #region Serialized Fields

    [Header("Rows")]
    [SerializeField] MenuPanelChaptersRow _rowTemplate;
    [SerializeField] MenuPanelChaptersActRow _actTemplate;

    [Header("UI")]
    [SerializeField] ScrollRect _scrollRect;
    [SerializeField] RectTransform _scrollRectList;

    [Header("Audio")]
    [SerializeField] FMODUnity.StudioEventEmitter _chapterCompleteSound;
    [SerializeField] FMODUnity.StudioEventEmitter _actRevealSound;
    #endregion

    // Private Vars
    LevelManager.LevelCompleteData _completedLevel;
    /// <summary>
    /// Index in _rows of the completed level's row, used to choose the starting scroll position.
    /// </summary>
    int _completedLevelRowIndex;
    List<MenuPanelChaptersRow> _rows;
    List<MenuPanelChaptersActRow> _acts;

    #region MonoBehaviour Functions

    protected override void Awake()
    {
        base.Awake();

        // Cache refs
        _completedLevel = LevelManager.CompletedLevel;

        // Notify changed
        LevelManager.OnLevelSelectAwake();

        // Init collections
        _rows = new List<MenuPanelChaptersRow>();
        _acts = new List<MenuPanelChaptersActRow>();

        // Instantiate rows
        LevelManagerLevel prevLvl = null;
        // rowIndex counts only rows actually added, so it matches indexes in _rows. currentAct
        // starts at -1 so the first listed level always opens an act header.
        int rowIndex = 0;
        int currentAct = -1;
        for (int i = 0; i < LevelManager.Instance.Levels.Count; i++)
        {
            LevelManagerLevel data = LevelManager.Instance.Levels[i];

            // Check if valid
            if (!data.Enabled) continue;
            if (!data.ShowInMenu) continue;

            // Check if showing
            bool showLevel = true;
            bool complete = PlayerData.Data.IsLevelComplete(data.LevelID);

            // Check if this level is in mid-unlock animation
            if (_completedLevel != null)
            {
                // The completed level is drawn as incomplete at first, so the coroutine's Complete
                // trigger can animate it into the completed state.
                if (_completedLevel.id == data.LevelID)
                {
                    _completedLevelRowIndex = rowIndex;
                    complete = false;
                }

                // The level right after the completed one starts hidden when that completion was
                // the first (count at most 1), since it is newly unlocked and waits for the
                // reveal; replaying an already finished level leaves the next one visible.
                if (prevLvl != null && _completedLevel.id == prevLvl.LevelID)
                {
                    if (PlayerData.Data.GetLevelCompleteCount(prevLvl.LevelID) <= 1)
                    {
                        showLevel = false;
                    }
                }
            }

            // Check if new act
            if (data.Act > currentAct)
            {
                currentAct = data.Act;
                bool showAct = true;

                // Last was completed but this one is still hidden, hide the act
                if (prevLvl != null && _completedLevel != null && PlayerData.Data.GetLevelCompleteCount(_completedLevel.levelInfo.LevelID) < 2 && PlayerData.Data.IsLevelComplete(prevLvl.LevelID) && !PlayerData.Data.IsLevelComplete(data.LevelID))
                {
                    showAct = false;
                }

                // Add act row
                MenuPanelChaptersActRow actRow = Instantiate(_actTemplate, _actTemplate.transform.parent, true);
                actRow.Setup(currentAct, showAct);
                _acts.Add(actRow);
            }

            // Set name
            MenuPanelChaptersRow newRow = Instantiate(_rowTemplate, _rowTemplate.transform.parent, true);
            newRow.Setup(data, showLevel, complete);

            // Add
            _rows.Add(newRow);
            rowIndex++;

            // Stop after adding current unlocking level
            prevLvl = data;
            // This uses the saved completion state, not the overridden complete flag, so the
            // just-completed level does not stop the loop; the first genuinely unfinished level
            // gets a row and no later level does.
            if (!PlayerData.Data.IsLevelComplete(data.LevelID)) break;
        }

        // Hide temps
        _rowTemplate.gameObject.SetActive(false);
        _actTemplate.gameObject.SetActive(false);

        // Add space for click catching
        LayoutElement space = new GameObject("[SPACE]").AddComponent<LayoutElement>();
        space.preferredHeight = 200;
        space.transform.SetParent(_rowTemplate.transform.parent);
    }

    /// <summary>
    /// Each frame the ScrollRect content height is set to the row list's height, so the scroll
    /// range follows the list's current size.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        // Stretch content to fit
        _scrollRect.content.SetHeight(_scrollRectList.GetHeight());
    }

    #endregion

    /// <summary>
    /// The completion sequence runs only when a just-completed level was captured in Awake.
    /// </summary>
    public override void OnShowAsFirstPanel()
    {
        base.OnShowAsFirstPanel();

        // Animate unlocking
        if (_completedLevel != null)
        {
            StartCoroutine(coroutine_AnimateCompleteAndShow(_completedLevel));
        }
    }

    /// <summary>
    /// verticalNormalizedPosition 1 is the top of the content and 0 the bottom; this method also
    /// serves as the tween's per-value callback.
    /// </summary>
    void SetScroll(float value)
    {
        _scrollRect.verticalNormalizedPosition = value;
    }

    /// <summary>
    /// Finds the completed level's row, jumps the scroll near it, plays its Complete animation and
    /// sound, and on a first completion eases the scroll to 0 and reveals the next row, preceded by
    /// its act header when that level begins an act. If the level appears twice, the last match
    /// wins.
    /// </summary>
    IEnumerator coroutine_AnimateCompleteAndShow(LevelManager.LevelCompleteData completedLevel)
    {
        int levelRow = -1;
        for (int i = 0; i < _rows.Count; i++)
        {
            if (_rows[i].Level.LevelID == completedLevel.levelInfo.LevelID)
            {
                levelRow = i;
            }
        }

        // A next row exists only when the completed level was not the final row added in Awake.
        int nextLevelRow = levelRow + 1;
        bool hasNextRow = nextLevelRow < _rows.Count;

        // Wait for ready
        yield return null;

        // Jump down list to completed row
        bool needsScroll = _scrollRect.content.GetHeight() > _scrollRect.viewport.GetHeight();
        // Example: with 4 rows and the completed row at index 1, 1 - 1/4 = 0.75, a quarter of the
        // way down; index 0 gives 1, the very top.
        float startScrollPosition = 1 - _completedLevelRowIndex / (float)_rows.Count;
        SetScroll(startScrollPosition);
        yield return WaitForSeconds(0.5f);

        // Complete row
        _rows[levelRow].Complete();
        _chapterCompleteSound.Play();

        yield return WaitForSeconds(0.5f);

        // Only show next if we haven't seen it already this session
        if (PlayerData.Data.GetLevelCompleteCount(completedLevel.levelInfo.LevelID) < 2)
        {
            // Next
            yield return WaitForSeconds(0.5f);

            // Scroll to top
            if (needsScroll)
            {
                // Eases from the current position to 0 over 0.8 seconds, passing each value
                // through SetScroll; this is skipped when the content fits the viewport.
                yield return Easing.TweenValue(_scrollRect.verticalNormalizedPosition, 0f, .8f, Easing.Type.SineInOut, SetScroll);
            }

            // Show next row
            if (hasNextRow)
            {
                // Show act
				if (_rows[nextLevelRow].Level.IsAnActBeginning)
				{
					// _acts is indexed by the level's Act value, which matches header order only
					// when acts are numbered from 0 without gaps.
					_acts[_rows[nextLevelRow].Level.Act].Show();
                    _actRevealSound.Play();
					yield return WaitForSeconds(1f);
				}

				_rows[nextLevelRow].Show();
			}
        }
    }
}
