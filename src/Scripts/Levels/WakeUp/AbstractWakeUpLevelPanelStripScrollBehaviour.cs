namespace Levels.WakeUp {
	using UnityEngine;

	/// <summary>
	/// This class calls OnScroll with by adjusting the scrolling bounds by the height of the camera.
	/// </summary>
	public abstract class AbstractWakeUpLevelPanelStripScrollBehaviour : AbstractMonoBehaviour {

		private const float EPSILON = 0.00001f;
		private float _previousY;

		/// <summary>
		/// Used to stretch the top bounds of the current height of the camera.
		/// </summary>
		[SerializeField, Range(0, 1)]
		private float _domainBoundTop = 1;

		/// <summary>
		/// Used to stretch the bottom bounds of the current height of the camera.
		/// </summary>
		[SerializeField, Range(0, 1)]
		private float _domainBoundBottom = 1;

		protected virtual void OnScroll(float t) { }

		protected override void Update() {
			base.Update();
			var camY = LevelCamera.Instance.transform.position.y;

			// Recomputes only when the camera has moved. _previousY starts at 0, so a camera
			// resting at y = 0 fires nothing until it moves.
			if(Mathf.Abs(_previousY - camY) > EPSILON) {
				float cameraVerticalOffset = LevelCamera.Instance.CurrentRegion.Bounds.extents.y;
				// E.g. camera at y 0 with extents 5 and both bounds 1: t is 0 at y -5, 0.5 at y 0
				// and 1 at y 5, clamped outside that range.
				var t = Mathf.InverseLerp(camY - (cameraVerticalOffset * _domainBoundTop), camY + (cameraVerticalOffset * _domainBoundBottom), transform.position.y);
				OnScroll(t);
				_previousY = camY;
			}
		}
	}
}
