/*
 * Every 0.7 seconds, sets all assigned animators to the same random pose within the "leftHand"
 * state.
 */
using System.Collections;
using UnityEngine;

namespace Levels.Erosion {
	public class ErosionLevelKrishPanelAnimator : AbstractMonoBehaviour {
		
		private const string RIGHT_ARM_PROPERTY = "Right_Arm";
		private const int RIGHT_ARM_POSE_COUNT = 3;
		private const float INTERVAL_TIME = 0.7f;
		
		[SerializeField] private Animator[] _animators;

// -------------------------------------------------------------------------------------------------
		protected override void Start () {
			base.Start();
			
			StartCoroutine( coroutine_RandomAnimationCycle() );
		}

		private void SetRandomAnimation () {
			// Random.Range with int bounds excludes the upper bound, so t is 0, 1/3 or 2/3 of the
			// state's normalized time.
			float t = Random.Range( 0, RIGHT_ARM_POSE_COUNT ) / (float)RIGHT_ARM_POSE_COUNT;
			foreach ( Animator animator in _animators ) {
				// Forced state name
				animator.Play( "leftHand", 0, t );
			}
		}

		private IEnumerator coroutine_RandomAnimationCycle () {
			while ( true ) {
				yield return new WaitForSeconds( INTERVAL_TIME );
				SetRandomAnimation();
			}
		}
	}
}
