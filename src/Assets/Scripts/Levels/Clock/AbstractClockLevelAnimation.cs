/*
 * Scrubs the Animator's timeline state to follow a TimelinePuzzle's Progress. Update does nothing
 * until Init supplies the puzzle.
 */
using UnityEngine;
using Puzzles;
using Puzzles.Timeline;

namespace Levels.Clock {
	[RequireComponent(typeof(Animator))]
	public abstract class AbstractClockLevelAnimation : AbstractMonoBehaviour {
		private const float LERP_TIME = 5f;

		[SerializeField] private Camera _testCamera;

		protected TimelinePuzzle _timelinePuzzle;
		protected Animator _animator;
		protected float _normalizedTime;
		protected AnimatorStateInfo _state;

		protected override void Awake() {
			base.Awake();

			_animator = GetComponent<Animator>();
		}

		protected override void Start() {
			base.Start();

			if(LevelManager.CurrentLevel != null) {
				SetSpeed(0f);
			}
		}

		public void Init(TimelinePuzzle timelinePuzzle) {
			_timelinePuzzle = timelinePuzzle;
			SetSpeed(0.1f);
		}

		/// <summary>
		/// Each frame moves _normalizedTime toward Progress by deltaTime * 5 of the remaining gap,
		/// about 8% at 60 fps, which smooths jumps. It then plays timeline at that point.
		/// </summary>
		protected override void Update() {
			base.Update();

			if(_animator == null) {
				return;
			}

			if(_timelinePuzzle == null) {
				return;
			}

			// Update animation
			_normalizedTime = Mathf.Lerp(_normalizedTime, _timelinePuzzle.Progress, Time.deltaTime * LERP_TIME);
			_animator.Play("timeline", 0, _normalizedTime);
			SetSpeed(0.1f);
		}

		private void SetSpeed(float speed) {
			_animator.SetFloat("speed", speed);
		}
	}
}
