/*
 * Animates one jigsaw piece from where it sits to the negated local position of its solution
 * marker while fading it in. A single 0–1 tween drives both the alpha and the eased position.
 * Setup must store the curve before coroutine_Solve runs, since SetPosition evaluates it.
 * Interrupt detaches an unsolved piece, keeping its world position, and shrinks it to nothing.
 */
using UnityEngine;

using System.Collections;

namespace Puzzles.AIJigsaw
{
	public class AIJigsawPuzzlePiece : AbstractMonoBehaviour
	{
		public delegate void PieceAction(AIJigsawPuzzlePiece piece);
		public PieceAction OnPieceSolve;
		public PieceAction OnPiecePickUp;
		public PieceAction OnPiecePutDown;

        // Private properties

        private const bool FADE_PIECES = true;

        [SerializeField] private Transform _solutionPosition = null;

        private AnimationCurve _curve;
        private Vector3 _startPosition;

        private Renderer _renderer;
        private float _targetAlpha;

		private bool _solved;

		// Accessors

		public bool IsSolved => _solved;

		// Monobehaviour functions

		protected override void Start()
		{
			base.Start();

			_renderer = this.GetComponent<Renderer>();
            // The material's original alpha becomes full opacity, and SetAlpha scales by it: with
            // 0.8 here, t = 0.5 gives 0.4.
            _targetAlpha = _renderer.material.color.a;
			SetAlpha(0f);
		}

		// Public methods

		public void Setup(AnimationCurve curve)
		{
			_curve = curve;
		}

		public void Interrupt()
		{
			if ((!_solved))
			{
				this.transform.SetParent(null, true);
				Easing.TweenScale(this.transform, this.transform.localScale, Vector3.zero, 1.0f, Easing.Type.QuadOut);
			}
		}

		public IEnumerator coroutine_Solve(AnimationCurve easing, float time)
		{
			_startPosition = this.transform.localPosition;

			if (OnPiecePickUp != null)
			{
				OnPiecePickUp(this);
			}

			// The put-down and solve callbacks fire 0.2 seconds before the move ends, e.g. at 0.3
			// s of a 0.5 s move.
			TimeDelayedCallback(time - 0.2f, () => 
            {
                if (OnPiecePutDown != null)
				{
					OnPiecePutDown(this);
				}

                if (OnPieceSolve != null)
                {
                    OnPieceSolve(this);
                }
				
            });

            yield return Easing.TweenValue(0f, 1f, time, Easing.Type.Linear, SetPosition);

			_solved = true;
		}

		// Private methods

		private void SetPosition(float t)
		{
			SetAlpha(t);
			// LerpUnclamped lets curve values outside 0–1 overshoot the target.
			this.transform.localPosition = Vector3.LerpUnclamped(_startPosition, -_solutionPosition.localPosition, _curve.Evaluate(t));
		}

        private void SetAlpha(float alpha)
        {
            _renderer.material.color = _renderer.material.color.ToAlpha(alpha * _targetAlpha);
        }
	}
}
