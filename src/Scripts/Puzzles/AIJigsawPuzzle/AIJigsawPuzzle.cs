/*
 * Plays a self-assembling jigsaw. Start gives every piece the shared easing curve and hides the
 * puzzle, coroutine_Show slides it into view, coroutine_Solve moves the pieces one at a time in a
 * shuffled order, and coroutine_Hide shrinks it away. Interrupt sets a flag that the solve loop
 * checks every frame and sends each piece off. OnPuzzleCompleteEvent is raised only when every
 * piece finishes without interruption.
 */
using UnityEngine;

using System.Collections;

namespace Puzzles.AIJigsaw
{
	public class AIJigsawPuzzle : AbstractMonoBehaviour
	{
		public delegate void PuzzleAction(AIJigsawPuzzle puzzle);
		public PuzzleAction OnPuzzleCompleteEvent;

		// Private properties

		[Header("References")]
		[SerializeField] private AIJigsawPuzzlePiece[] _pieces = null;

		[Header("Properties")]
		[SerializeField] private AnimationCurve _easing = null;
		/// <summary>
		/// Passed to each piece as its move duration in seconds, so a full solve lasts roughly this
		/// value times the piece count.
		/// </summary>
		[SerializeField] private float _solveSpeed = 0.5f;

		private IEnumerator _coroutine;
		private bool _interrupted;

		// Accessors

		public AIJigsawPuzzlePiece[] Pieces => _pieces;
		public bool IsSolved { get; private set; }

		protected override void Start()
		{
			base.Start();

			foreach (AIJigsawPuzzlePiece piece in _pieces)
			{
				piece.Setup(_easing);
			}

			this.gameObject.SetActive(false);
		}

		[Button]
		public void Solve()
		{
			StartCoroutine(coroutine_Solve());
		}

		[Button]
		public void Interrupt()
		{
			_interrupted = true;

			foreach (AIJigsawPuzzlePiece piece in _pieces)
			{
				piece.Interrupt();
			}
		}

		public void SetSolveTime(float time)
		{
			_solveSpeed = time;
		}

		public IEnumerator coroutine_Show()
		{
			Vector3 puzzlePosition = this.transform.localPosition;

			this.gameObject.SetActive(true);

			// Rises from half a unit below its resting position over 0.5 seconds.
			yield return Easing.TweenLocalPosition(this.transform, puzzlePosition + Vector3.down * 0.5f, puzzlePosition, 0.5f, Easing.Type.ExpoOut);
		}

		public IEnumerator coroutine_Solve()
		{
			_pieces.SortRandom();
            
			foreach (AIJigsawPuzzlePiece piece in _pieces)
			{
				StartCoroutine(piece.coroutine_Solve(_easing, _solveSpeed));

				while ((!piece.IsSolved))
				{
					// An interrupted solve still marks the puzzle solved but skips the completion
					// event.
					if (_interrupted)
					{
						IsSolved = true;
						yield break;
					}

					yield return null;
				}
			}

			IsSolved = true;

            if (OnPuzzleCompleteEvent != null)
            {
                OnPuzzleCompleteEvent(this);
            }
        }

		public IEnumerator coroutine_Hide()
		{
			Vector3 puzzleScale = this.transform.localScale;
			yield return Easing.TweenScale(this.transform, puzzleScale, Vector3.zero, 0.7f, Easing.Type.BackIn);
		}

		private IEnumerator coroutine_FadeOut()
		{
			yield break;
		}
	}
}
