/*
 * A level that registers two custom transition overrides on its serialized content sequence at
 * start, each under a string key passed to SetCustomOverride. One override is a coroutine that
 * shakes the camera around the target region. The other is a transition object that eases the
 * camera from the source region to the target region.
 */
using System;

namespace Levels.CSMTest {
	using Renmelor.CSM;
	using System.Collections;
	using UnityEngine;

	public class CSMTestLevel : AbstractLevel {

		[SerializeField]
		private ContentSequence _contentSequence;

		public ContentSequence ContentSequence {
			get {
				return _contentSequence;
			}
		}

		protected override void Start() {
			base.Start();

			CustomPanTransition test = new CustomPanTransition(2);
			ContentSequence.SetCustomOverride("custom_test_CRASH", coroutine_CustomCoroutine);
			ContentSequence.SetCustomOverride("custom_test_GROUND", test);
		}

		/// <summary>
		/// Every frame the camera is set to the target region and then offset on each axis by up to
		/// 10 units times (1 - progress), so the shake fades over one second. For example, halfway
		/// through, the offset is at most 5. The final Set and the callback with 1 make it end
		/// exactly on the region.
		/// </summary>
		private IEnumerator coroutine_CustomCoroutine(ContentNode from, ContentNode to, Action<float> updateCallback) {
			float t = 0;
			float time = 1;
			while(t < time) {
				float val = t / time;
				LevelCamera.Instance.Set(to.CameraRegion);
				LevelCamera.Instance.transform.AddPosition(UnityEngine.Random.Range(-10f, 10f) * (1 - val), UnityEngine.Random.Range(-10f, 10f) * (1 - val));
				if(updateCallback != null) {
					updateCallback(val);
				}
				// Advances by the level's LocalDeltaTime, so the shake follows this level's time
				// scale.
				t += LocalDeltaTime;
				yield return null;
			}
			LevelCamera.Instance.Set(to.CameraRegion);
			if(updateCallback != null) {
				updateCallback(1);
			}
			yield return null;
		}

		[Serializable]
		public class CustomPanTransition : AbstractTransition {
			
			/// <summary>
			/// Length of the pan in seconds; Start above builds this transition with 2.
			/// </summary>
			public float duration;
			public float valueTwo;
			public bool valueThree;

			public CustomPanTransition(float duration) {
				this.duration = duration;
			}

			public override string Label {
				get {
					return "Custom: Example Test";
				}
			}

			/// <summary>
			/// Pans with CubicOut easing from the source region to the target region over duration
			/// seconds, using Time.deltaTime, then snaps to the target and reports 1. With a
			/// duration of 0 the loop is skipped and the camera snaps at once.
			/// </summary>
			protected override IEnumerator coroutine_Transition() {

				//custom logic
				Debug.Log("[CustomTransition] Using custom object override: ExampleTestTransition");

				LevelCamera.Instance.Set(_from.CameraRegion);

				float t = 0;
				float time = duration;
				while(t < time) {
					float val = t / time;
					Update(val);
					Debug.Log("[ExampleTestTransition] Custom Test Transition: " + val);
					LevelCamera.Instance.Lerp(_from.CameraRegion, _to.CameraRegion, Easing.Ease(Easing.Type.CubicOut, 0, 1, val));
					t += Time.deltaTime;
					yield return null;
				}
				LevelCamera.Instance.Set(_to.CameraRegion);
				Update(1);
				yield return null;
			}
		}
	}
}
