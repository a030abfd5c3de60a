/*
 * Completes its content node on the first touch end reported by TouchInputManager. After that,
 * _isComplete makes every later touch end do nothing.
 */
using Daldavel.Audio;

namespace Levels.MovingIn3
{
	using UnityEngine;
	using UnityEngine.UI;

	[RequireComponent(typeof(ContentNode))]
	public class MovingIn3LevelPanelYear : AbstractMovingIn3LevelPanel
	{
		private bool _isComplete = false;
		
		protected override void Start()
		{
			base.Start();

			TouchInputManager.Instance.OnTouchEndEvent += OnTouchEnd;
		}

		private void OnTouchEnd(TouchInfo touch)
		{
			if (this._isComplete)
			{
				return;
			}

			this._isComplete = true;

			this._contentNode.CompleteNode();
		}
	}

}
