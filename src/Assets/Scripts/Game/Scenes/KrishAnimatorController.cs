/*
 * Every 0.7 s sets the Animator's left and right arm integer parameters to random pose indices, in
 * a coroutine that runs for as long as this component's coroutines keep running.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class KrishAnimatorController : AbstractMonoBehaviour 
{
	const string RIGHT_ARM_PROPERTY = "Right_Arm";
	const string LEFT_ARM_PROPERTY = "Left_Arm";

	const int LEFT_ARM_POSE_COUNT = 3;
	const int RIGHT_ARM_POSE_COUNT = 3;

	Animator _animator;
	

	protected override void Start () 
	{
		base.Start();

		_animator = GetComponent<Animator>();

		StartCoroutine(coroutine_RandomAnimationCycle());
	}

	void SetRandomAnimation()
	{
        // The integer Range excludes its upper bound, so each arm gets pose 0, 1 or 2.
        _animator.SetInteger(RIGHT_ARM_PROPERTY, UnityEngine.Random.Range(0, RIGHT_ARM_POSE_COUNT));
        _animator.SetInteger(LEFT_ARM_PROPERTY, UnityEngine.Random.Range(0, LEFT_ARM_POSE_COUNT));
	}

	const float INTERVAL_TIME = 0.7f;

	IEnumerator coroutine_RandomAnimationCycle()
	{
		while (true)
		{
			// The wait comes before the change, so the starting pose holds for the first 0.7 s.
			yield return new WaitForSeconds(INTERVAL_TIME);

			SetRandomAnimation();
		}
	}

}
