/*
 * Box panel that completes its content node as soon as the BoxPuzzle raises its completion event.
 * The handler is subscribed in Awake, so the event is caught whatever state the node is in. When
 * the node starts, the two touch hints are handed to the puzzle.
 */
using System.Collections;
using Puzzles.Box;

namespace Levels.MovingIn3
{
	using UnityEngine;
	using Daldavel.Audio;

	[RequireComponent(typeof(ContentNode))]
	public class MovingIn3LevelPanelBox : AbstractMovingIn3LevelPanel
	{
		// Inspector
		[SerializeField]
		BoxPuzzle _boxPuzzle = null;
		[SerializeField]
		private TouchHint _hintLeft = null;
		[SerializeField]
		private TouchHint _hintRight = null;
		
		private bool _complete = false;

		protected override void Awake()
		{
			base.Awake();
			
			this._boxPuzzle.OnPuzzleCompleteEvent += this.OnBoxPuzzleComplete;
		}

		protected override void OnNodeStart()
		{
			base.OnNodeStart();

			this._boxPuzzle.SetupHints(this._hintLeft, this._hintRight);
		}


		/// <summary>
		/// After three seconds, plays the hint only if the flap is still under 0.3 from its start,
		/// then stops it once that distance reaches 0.3.
		/// </summary>
		IEnumerator coroutine_ShowTip(TouchHint hint, BoxPuzzleFlap flap)
		{
			yield return WaitForSeconds(3.0f);

			if (flap.GreatestDistanceFromStart < 0.3f)
			{
				hint.Play();

				while (flap.GreatestDistanceFromStart < 0.3f)
				{
					yield return null;
				}
				
				hint.Stop();
			}
		}
		
		protected override void OnNodeComplete()
		{
			base.OnNodeComplete();

			this._complete = true;
		}

		private void OnBoxPuzzleComplete(AbstractPuzzle puzzle)
		{
			this._contentNode.CompleteNode();
		}

	}

}
