/*
 * Completes the year panel on the first touch release that comes at least a second after Start,
 * raising OnCompleteEvent only once.
 */
using UnityEngine;

namespace Levels.End {
	public class EndLevelYearPanel : AbstractMonoBehaviour {
		
		public System.Action OnCompleteEvent;

		private bool _isComplete;

		/// <summary>
		/// Looks up the ContentNode again on every read.
		/// </summary>
		public CameraRegion CameraRegion => GetComponent<ContentNode>().CameraRegion;
		
// -------------------------------------------------------------------------------------------------
		protected override void Start () {
			base.Start();
			
			TimeDelayedCallback( 1f, StartPanel );
		}

		private void StartPanel () {
			TouchInputManager.Instance.OnTouchEndEvent += OnTouchEnd;
		}

		private void OnTouchEnd ( TouchInfo touch ) {
			if ( !_isComplete ) {
				_isComplete = true;
				
				if ( OnCompleteEvent != null ) {
					OnCompleteEvent();
				}
			}
		}
	}
}
