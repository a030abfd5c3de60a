/*
 * Plays an Animator at a reduced frame rate. Awake disables the Animator so it no longer advances
 * on its own, then a coroutine waits framesToSkip frames, summing LocalDeltaTime, and advances the
 * animation by that whole sum in one step. With framesToSkip 4 at 60 fps, the pose changes about
 * 15 times a second, each step about 0.067 s.
 */
using System.Collections;
using UnityEngine;


public class StopMotionAnimator : AbstractMonoBehaviour
{
#region Fields

    private Animator _animator;

#endregion // Fields


    public int framesToSkip = 4;


#region MonoBehaviour Overrides

    protected override void Awake()
    {
        base.Awake();
        _animator = GetComponent<Animator>();
        _animator.updateMode = AnimatorUpdateMode.Normal;
        _animator.StopPlayback();
        _animator.enabled = false;

        StartCoroutine(animate_cr());
    }

#endregion // MonoBehaviour Overrides


    private IEnumerator animate_cr()
    {
        while (true)
        {
            float delta = 0f;

            // Requires framesToSkip of 1 or more, since this loop holds the coroutine's only
            // yield.
            for (int i = 0; i < framesToSkip; ++i)
            {
                yield return null;
                delta += LocalDeltaTime;
            }

            _animator.Update(delta);
        }
    }
}
