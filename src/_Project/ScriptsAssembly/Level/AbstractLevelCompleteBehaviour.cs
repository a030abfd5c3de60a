/*
 * Runs a subclass's level-complete hooks and stops them when the current level resets. StartEvent
 * sets isRunning and calls OnLevelComplete. While running, Update calls UpdateRunning each frame.
 * StopEvent, which is subscribed to the level's reset event in Start, clears the flag and calls
 * OnLevelReset. Subclasses override the three virtual hooks.
 */
#pragma warning disable CS0067

using UnityEngine;
using UnityEngine.Utility;

/// <summary>
/// Base for behaviours that run on level complete and stop on level reset.
/// </summary>
public abstract class AbstractLevelCompleteBehaviour : AbstractMonoBehaviour
{
    protected bool isRunning;

    protected override void Start()
    {
        base.Start();

        // With no current level, nothing is subscribed, so a level reset will never call StopEvent
        // for this object.
        if (LevelManager.CurrentLevel == null)
            return;
        else
            Debug.LogError("This is not broken, after the removal of OnLevelComplete");

        // Unsubscribed again in OnDestroy under the same null check.
        LevelManager.CurrentLevel.OnLevelResetEvent += StopEvent;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (LevelManager.CurrentLevel == null)
            return;
        else
            Debug.LogError("This is not broken, after the removal of OnLevelComplete");

        LevelManager.CurrentLevel.OnLevelResetEvent -= StopEvent;
    }

    protected override void Update()
    {
        base.Update();

        // isRunning is set only by StartEvent and StopEvent.
        if (isRunning)
            UpdateRunning();
    }
    
    /// <summary>
    /// Sets the flag before calling the hook, so UpdateRunning starts on the next Update.
    /// </summary>
    public void StartEvent(AbstractLevel level)
    {
        isRunning = true;
        OnLevelComplete();
    }

    public void StopEvent(AbstractLevel level)
    {
        isRunning = false;
        OnLevelReset();
    }

    /// <summary>
    /// Empty hooks: subclasses override only the ones they need.
    /// </summary>
    public virtual void UpdateRunning() { }
    public virtual void OnLevelComplete() { }
    public virtual void OnLevelReset() { }
}
