/*
 * Tests the chapter select's rows in three cases. With every level complete, each level has a row
 * in list order under four act headers, and a row loads its chapter. With the first three
 * complete, only four rows show. After the eighth chapter is completed, its row animates to
 * complete while the ninth row and its act header are revealed.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ChapterTests : MenuTest
{
    private static T[] Shown<T>() where T : Component
    {
        // The asserts below rely on the order this yields matching the level list.
        return Object.FindObjectsOfType<T>();
    }

    [Fact]
    public void EveryChapterOfTheListHasItsRowUnderItsActHeaderAndARowLoadsItsChapter()
    {
        Complete(LevelIds);
        OpenMenu();
        Tap("chaptersButton");
        Play(1f);
        var rows = Shown<MenuPanelChaptersRow>();
        Assert.Equal(LevelManager.Instance.Levels, rows.Select(r => r.Level));
        // Row 9 is the tenth chapter, and its second Text child shows "10".
        Assert.Equal("10", rows[9].GetComponentsInChildren<Text>()[1].text);
        Assert.Equal(new[] { "Act I", "Act II", "Act III", "Act IV" }, Shown<MenuPanelChaptersActRow>().Select(a => a.GetComponentInChildren<Text>().text));
        Tap(rows[4]);
        PlayUntil(LevelManager.Instance.Levels[4].SceneID.ToString());
    }

    [Fact]
    public void OnlyChaptersUpToTheFirstUnfinishedShow()
    {
        Complete(LevelIds.Take(3).ToArray());
        OpenMenu();
        // Three completed chapters give four rows: the three done and the first unfinished.
        Assert.Equal(LevelManager.Instance.Levels.Take(4), Shown<MenuPanelChaptersRow>().Select(r => r.Level));
    }

    [Fact]
    public void TheJustCompletedChapterIsTickedAndTheNextRevealedWithItsAct()
    {
        Complete(LevelIds.Take(8).ToArray());
        LoadScene(LevelManager.Instance.Levels[7].SceneID.ToString());
        // Completion is reported from inside the eighth chapter's scene, and StartOnChapters is
        // set before the menu opens, with no chaptersButton tap after it.
        LevelManager.OnLevelComplete(Find<AbstractLevel>());
        MenuScene.StartOnChapters = true;
        OpenMenu();
        var rows = Shown<MenuPanelChaptersRow>().Select(r => r.GetComponent<Animator>()).ToArray();
        var act = Shown<MenuPanelChaptersActRow>()[1].GetComponent<Animator>();
        // Before any frames play, row 7 is idle_incomplete and row 8 and the second act row are
        // idle_hidden. Four seconds later their OnComplete and OnShow flags must be set.
        Assert.True(rows[7].GetCurrentAnimatorStateInfo(0).IsName("idle_incomplete"));
        Assert.True(rows[8].GetCurrentAnimatorStateInfo(0).IsName("idle_hidden") && act.GetCurrentAnimatorStateInfo(0).IsName("idle_hidden"));
        Play(4f);
        Assert.True(rows[7].GetBool("OnComplete") && act.GetBool("OnShow") && rows[8].GetBool("OnShow"));
    }
}
