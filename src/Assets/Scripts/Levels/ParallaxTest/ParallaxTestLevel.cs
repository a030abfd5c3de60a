/*
 * Moves a test camera transform with the arrow keys, smoothing key input into a velocity and
 * keeping the camera at z = -1.
 */
using Puzzles.ClickSequence;
using UnityEngine;

public class ParallaxTestLevel : AbstractMonoBehaviour {

	[SerializeField]
	private Transform _testCamera;

	private Vector2 velocity;

	protected override void Update() {
		base.Update();
		Vector2 force = Vector2.zero;
		
		if(Input.GetKey(KeyCode.LeftArrow)) {
			force.x--;
		}
		if(Input.GetKey(KeyCode.RightArrow)) {
			force.x++;
		}
		if(Input.GetKey(KeyCode.UpArrow)) {
			force.y++;
		}
		if(Input.GetKey(KeyCode.DownArrow)) {
			force.y--;
		}

		// Each frame eases velocity toward the key direction by LocalDeltaTime * 10. Because this
		// uses LerpUnclamped, a product above 1 overshoots that direction.
		velocity = Vector2.LerpUnclamped(velocity, force, LocalDeltaTime * 10);
		Vector3 position = _testCamera.position + (Vector3)velocity * 0.005f;

		position.z = -1;
		_testCamera.position = position;
	}
}
