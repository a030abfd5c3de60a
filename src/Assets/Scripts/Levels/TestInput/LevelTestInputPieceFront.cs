/*
 * A touchable test piece that grows to full scale while targeted and, when dropped on a back
 * piece, glides horizontally to that piece's x.
 */
using Puzzles.Button;
using UnityEngine;

[RequireComponent(typeof(Touchable))]
public class LevelTestInputPieceFront : AbstractMonoBehaviour {

	private const float SCALE_SPEED = 10f;
	private const float MOVE_SPEED = 10f;

	private Touchable _touchable;

	private float _x;

	protected override void Awake() {
		base.Awake();
		_touchable = GetComponent<Touchable>();
		_touchable.OnDropEvent += OnDrop;
		_x = transform.position.x;
	}
	
	protected override void Update() {
		base.Update();

		const float START_SCALE = 0.5f;
		float scale = START_SCALE;
		if(_touchable.IsTargeted) {
			scale = 1;
		}

		// Each frame covers LocalDeltaTime * 10 of the remaining scale gap, so the smoothing speed
		// depends on frame time.
		transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one * scale, LocalDeltaTime * SCALE_SPEED);

		transform.SetPosition(x: Mathf.Lerp(transform.position.x, _x, LocalDeltaTime * MOVE_SPEED));
	}

	private void OnDrop(TouchInfo touch) {
		// Dropping on anything other than a back piece keeps the old target x, so the piece glides
		// back there.
		if(touch.dropTarget.GetComponent<LevelTestInputPieceBack>() == null) {
			return;
		}
		_x = touch.dropTarget.transform.position.x;
	}
}
