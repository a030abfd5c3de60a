/*
 * On Start, points the level camera at the region held by the assigned camera region component.
 */
using UnityEngine;

public class DebugScene : AbstractMonoBehaviour
{
	[SerializeField] LevelCamera _camera;
	[SerializeField] CameraRegionComponent _cameraRegion;

	protected override void Start()
	{
		base.Start();

		_camera.Set(_cameraRegion.region);
	}
}
