using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The screen shown while SceneLoader changes scenes. It loads the next scene once the screen has
/// covered the old one (CurrentState Loading), activates it once the screen is ready (Ready), and
/// goes away once the screen has uncovered the new one (Complete).
/// </summary>
public abstract class LoadingScreen : AbstractMonoBehaviour
{
    public enum State
    {
        None,
        Loading,
        Ready,
        Complete,
    }

    public State CurrentState { get; protected set; }

    public Scenes PreviousScene { get; private set; }

    public Scenes NextScene { get; private set; }

    public void Load(Scenes previousScene, Scenes nextScene)
    {
        PreviousScene = previousScene;
        NextScene = nextScene;
        OnSetup();
        // A subclass advances CurrentState. This coroutine only waits for each state in turn.
        StartCoroutine(load_cr());
    }

    public virtual void OnSetup()
    {
    }

    public virtual void OnLoadingComplete()
    {
    }

    public virtual void OnActivationComplete()
    {
    }

    private IEnumerator load_cr()
    {
        while (CurrentState != State.Loading) yield return null;

        var operation = SceneManager.LoadSceneAsync(NextScene.ToString());
        // With activation held back, Unity stops the load's progress at 0.9, which is what the
        // next line waits for.
        operation.allowSceneActivation = false;
        while (operation.progress < 0.9f) yield return null;
        OnLoadingComplete();

        while (CurrentState != State.Ready) yield return null;
        // The new scene is only activated once the subclass reports Ready.
        operation.allowSceneActivation = true;
        while (!operation.isDone) yield return null;
        OnActivationComplete();

        while (CurrentState != State.Complete) yield return null;
        Destroy(gameObject);
    }
}
