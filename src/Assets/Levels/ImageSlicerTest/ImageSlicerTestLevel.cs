/*
 * Snaps the level camera to a configured starting region when the level starts, after the base
 * start logic has run.
 */
namespace Levels.ImageSlicerTest {
	using UnityEngine;

	public class ImageSlicerTestLevel : AbstractLevel {

		[SerializeField]
		private CameraRegionComponent _startingRegion = null;

		protected override void Start() {
			base.Start();

			LevelCamera.Instance.Set(_startingRegion.region);
		}
	}
}
