/*
 * Keeps the flap's front or back sprite drawn on top depending on its local y rotation, with the
 * filter sprite fixed above both.
 */
using UnityEngine;

namespace Levels.Argument {

public class ArgumentLevelBoxFlap : AbstractMonoBehaviour {

	#region Variables
	[SerializeField] private SpriteRenderer _front;
	[SerializeField] private SpriteRenderer _back;
	[SerializeField] private SpriteRenderer _filter;

	/// <summary>
	/// Serialized, so the inspector shows the flap's current y angle, copied each frame in Update.
	/// </summary>
	[SerializeField] private float _debugRotation;
	#endregion Variables

	#region Initialization
	protected override void Start() {
		base.Start();

		_filter.sortingOrder = 100; // should be above everything
	}
	#endregion Initialization

	#region Animation
	protected override void Update() {
		base.Update();

		_debugRotation = transform.localRotation.eulerAngles.y;
		// Together the two ranges cover y angles strictly between 90 and 270, where the front gets
		// sorting order 200 and the back 0; at other angles the orders swap.
		if (transform.localRotation.eulerAngles.y > 90 && transform.localRotation.eulerAngles.y <= 180
		 || transform.localRotation.eulerAngles.y >= 180 && transform.localRotation.eulerAngles.y < 270 ) {
		 	_front.sortingOrder = 200;
		 	_back.sortingOrder = 0;
		}else{
		 	_front.sortingOrder = 0;
		 	_back.sortingOrder = 200;
		}
	}
	#endregion Animation
}

}
