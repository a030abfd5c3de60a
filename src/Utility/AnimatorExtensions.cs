using System.Collections;
using UnityEngine;

/// <summary>
/// Class containing static helper methods for animators
/// </summary>
public static class AnimatorExtensions
{
    /// <summary>
    /// Runs on the owner a coroutine that ends once the animator's base layer is in the named state
    /// </summary>
    public static Coroutine WaitForAnimationToStart(this Animator animator, MonoBehaviour owner, string stateName)
    {
        return owner.StartCoroutine(WaitForState(animator, stateName));
    }

    private static IEnumerator WaitForState(Animator animator, string stateName)
    {
        while (!animator.GetCurrentAnimatorStateInfo(0).IsName(stateName))
        {
            yield return null;
        }
    }
}
