using UnityEngine;

public class ParallaxLayer : AbstractMonoBehaviour {
	[Space(10)]
	[SerializeField] private Camera _camera;

	private Camera CurrentCamera {
		get {
			if (_camera != null) return _camera;
			// With no camera assigned, Camera.main is looked up again on every access.
			return Camera.main;
		}
	}

	/// <summary>
	/// How much influence will the Camera position have on this object's position calculation.
    /// 
    /// 0 = no influence
    /// 
    /// 1 = object will match camera's position (object is VERY distant)
    /// 
    /// GREATER THAN 0 = object is more distant from camera than Z
    /// 
    /// LESS THAN 0 = object is closer to camera than Z (will be inversely influence by camera position)
	/// 
	/// </summary>
	[Tooltip("How much influence will the Camera position have on this object's position calculation.\r\n\r\n0 = no influence\r\n\r\n1 = object will match camera's position (object is VERY distant)\r\n\r\nGREATER THAN 0 = object is more distant from camera than Z\r\n\r\nLESS THAN 0 = object is closer to camera than Z (will be inversely influence by camera position)")]
	[SerializeField] private float _cameraInfluence = 0.5f;

	private Vector3 _startPosition;

	#region Monobehaviour
	protected override void Awake() {
		base.Awake();

		// Captured once. Any later move of the object from elsewhere is overwritten every frame.
		_startPosition = transform.position;
	}

	protected override void Update() {
		base.Update();

		UpdatePosition();
	}

	protected override void LateUpdate() {
		base.LateUpdate();

		// Recomputed in LateUpdate as well, so camera moves made during Update are followed in the
		// same frame.
		UpdatePosition();
	}
	#endregion


	#region Private functions
	private void UpdatePosition() {
		// Unclamped, so influence outside 0..1 extrapolates. With start x 10 and camera x 20, 0.5
		// gives 15 and -0.5 gives 5.
		var position = Vector3.LerpUnclamped(_startPosition, CurrentCamera.transform.position, _cameraInfluence);

		// doesn't really make sense to have this moving in the Z direction so we're setting it to original value
		position.z = _startPosition.z;

		transform.position = position;
	}
	#endregion
}
