/*
 * Maps the clock camera's x position to a timeline value for an object placed in the scene. The
 * window runs from Position.x minus _startDistance frustum heights to Position.x plus _endDistance
 * frustum heights. The frustum height is measured at this object's depth from the camera.
 * TimelineValue gives the camera's place in that window through MathUtils.GetPercentage. Gizmos
 * draw the window in the editor, faint when unselected and full when selected.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AbstractClockLevelTimelineReactor : AbstractMonoBehaviour {
	[Space(5)]

	[SerializeField] protected float _xOffset;

	[SerializeField, Range(0, 1), Tooltip("The percentage-of-ScreenHeight (in X) distance from the camera where ClockLevelFadeSequence will begin to fade in")]
	protected float _startDistance = 0.5f;
	[SerializeField, Range(0, 1), Tooltip("The percentage-of-ScreenHeight (in X) distance from the camera where ClockLevelFadeSequence will begin to fade out")]
	protected float _endDistance = 0.5f;

	/// <summary>
	/// Null when no ClockLevelCamera is enabled.
	/// </summary>
	protected virtual Camera Camera {
		get {
			if(ClockLevelCamera.Instance == null) {
				return null;
			}

			return ClockLevelCamera.Instance.Camera;
		}
	}

	protected virtual float FrustumHeight {
		get {
			return Camera.GetFrustumHeight(Mathf.Abs(transform.position.z - Camera.transform.position.z));
		}
	}

	protected virtual Vector3 Position {
		get {
			return transform.position + new Vector3(_xOffset, 0f, 0f);
		}
	}

	/// <summary>
	/// Example: Position.x 10, a frustum height of 6 and both distances at 0.5 give a window from 7
	/// to 13.
	/// </summary>
	protected virtual float TimelineValue {
		get {
			return MathUtils.GetPercentage(Position.x - FrustumHeight * _startDistance, Position.x + FrustumHeight * _endDistance, Camera.transform.position.x);
		}
	}

	protected virtual void OnDrawGizmos() {
		DrawGizmos(0.15f);
	}

	protected virtual void OnDrawGizmosSelected() {
		DrawGizmos(1f);
	}

	/// <summary>
	/// Black marks show this object, its offset Position and one frustum height at it. White dashed
	/// lines show the window ends, and a sphere sits at the current TimelineValue between them.
	/// </summary>
	protected virtual void DrawGizmos(float alpha) {
		Gizmos.color = Color.black * new Color(1f, 1f, 1f, alpha * 0.5f);

		Vector3 halfCameraHeight = new Vector3(0f, FrustumHeight * 0.5f, 0f);
		Gizmos.DrawLine(transform.position + halfCameraHeight * 0.5f, transform.position - halfCameraHeight * 0.5f);

		GizmosPlus.DrawLineDotted(transform.position + halfCameraHeight * 0.5f, Position + halfCameraHeight * 0.5f, 0.01f, 0.25f);
		GizmosPlus.DrawLineDotted(transform.position - halfCameraHeight * 0.5f, Position - halfCameraHeight * 0.5f, 0.01f, 0.25f);
		Gizmos.DrawLine(Position + halfCameraHeight, Position - halfCameraHeight);
		Gizmos.DrawLine(Position + halfCameraHeight - Vector3.left * 2f, Position + halfCameraHeight + Vector3.left * 2f);
		Gizmos.DrawLine(Position - halfCameraHeight - Vector3.left * 2f, Position - halfCameraHeight + Vector3.left * 2f);

		Gizmos.color = Color.white * new Color(1f, 1f, 1f, alpha);
		Vector3 frustumHeight = new Vector3(FrustumHeight, 0f, 0f);
		Vector3 startPenumbra = Position - frustumHeight * _startDistance;
		Vector3 endPenumbra = Position + frustumHeight * _endDistance;
		GizmosPlus.DrawLineDashed(Position, startPenumbra, 0.4f);
		GizmosPlus.DrawLineDashed(startPenumbra + Vector3.up * 2f, startPenumbra + Vector3.down * 2f, 0.4f);
		GizmosPlus.DrawLineDashed(Position, endPenumbra, 0.4f);
		GizmosPlus.DrawLineDashed(endPenumbra + Vector3.up * 2f, endPenumbra + Vector3.down * 2f, 0.4f);

		Gizmos.color = Color.white * 2f;
		Gizmos.DrawSphere(Vector3.Lerp(startPenumbra, endPenumbra, TimelineValue), 0.1f);
	}
}
