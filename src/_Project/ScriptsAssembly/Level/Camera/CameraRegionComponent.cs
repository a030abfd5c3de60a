/*
 * Keeps a CameraRegion's Position on this object's transform every frame and before each gizmo
 * draw, so the editor outline follows the object, and recalculates the region once in Awake. The
 * selected object gets full-alpha previews.
 */
using MEC;
using UnityEngine;

public class CameraRegionComponent : AbstractMonoBehaviour
{
	public CameraRegion region = new CameraRegion();

	protected override void Awake()
	{
		base.Awake();
		region.Position = transform.position;
		region.Recalculate();
	}
	protected override void Update()
	{
		base.Update();
		region.Position = transform.position;
	}
	protected override void LateUpdate()
	{
		base.LateUpdate();
		region.Position = transform.position;
	}
	protected virtual void OnDrawGizmos()
	{
		region.Position = transform.position;
		region.DrawGizmos(.25f, false);
	}
	protected virtual void OnDrawGizmosSelected()
	{
		region.Position = transform.position;
		region.DrawGizmos(1, true);
	}
}
