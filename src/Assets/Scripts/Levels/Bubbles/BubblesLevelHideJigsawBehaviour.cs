/*
 * When the jigsaw on this object is completed, this component can disable touch on every piece,
 * and it sets each piece material's _Alpha to 1. It then gives the puzzle a short elastic shake.
 */
using System.Collections;
using UnityEngine;
using Puzzles.Jigsaw;

namespace Levels.Bubbles {
	public class BubblesLevelHideJigsawBehaviour : AbstractMonoBehaviour {
		private const string ALPHA_PROPERTY_NAME = "_Alpha";

		[Header("Solve animation")]
		public float rotateTime = 0.5f;
		public float moveTime = 0.5f;

		[Header("Hide animation")]
		public float hideDelay = 1f;
		public float scaleTime = 1f;

		[SerializeField] private bool _disableTouchables = true;

		private Vector3 _initialSize;
		private JigsawPuzzle _puzzle;

		protected override void Awake() {
			base.Awake();
			_puzzle = GetComponent<JigsawPuzzle>();
		}

		protected override void Start() {
			base.Start();
			_puzzle.OnPuzzleCompleteEvent += OnPuzzleComplete;
			_initialSize = transform.localScale;
		}

		private void OnPuzzleComplete(AbstractPuzzle puzzle) {
			if(_disableTouchables) {
				foreach(JigsawPuzzlePiece piece in _puzzle.Pieces) {
					piece.GetComponent<Touchable>().enabled = false;
				}
			}

			foreach(JigsawPuzzlePiece piece in _puzzle.Pieces) {
				piece.GetComponent<Renderer>().material.SetFloat(ALPHA_PROPERTY_NAME, 1f);
			}

			StartCoroutine(coroutine_Shake(transform));
		}

		/// <summary>
		/// Starts 0.01 units right of the current position and eases back with ElasticOut over a
		/// random 0.3 to 0.5 seconds, advancing by LocalDeltaTime each frame.
		/// </summary>
		private IEnumerator coroutine_Shake(Transform transform) {
			float time = Random.Range(0.3f, 0.5f);
			float t = 0f;
			Vector3 start = transform.localPosition + (Vector3) new Vector2(0.01f, 0f);
			Vector3 end = transform.localPosition;

			while(t < time) {
				float value = t / time;

				transform.localPosition = Easing.Vector3Ease(Easing.Type.ElasticOut, start, end, value);
				t += LocalDeltaTime;
				yield return null;
			}

			// The loop ends before value reaches 1, so the position is snapped to end.
			transform.localPosition = end;
		}
	}
}
