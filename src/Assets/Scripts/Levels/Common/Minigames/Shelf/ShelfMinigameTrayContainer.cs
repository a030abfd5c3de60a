/*
 * Slides its own object down and then destroys it: after a 0.5 second wait it eases local y from 0
 * to -1 with SineIn over 0.5 seconds, taking its child shelves with it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Levels.Minigames.Shelf
{
	public class ShelfMinigameTrayContainer : AbstractMonoBehaviour
	{
		// Functions
		//---------------------------------------------

		public void OnComplete()
		{
			StartCoroutine( coroutine_OnComplete() );
		}

		private IEnumerator coroutine_OnComplete()
		{
			yield return WaitForSeconds( 0.5f );

			var t = 0f;
			var duration = 0.5f;

			while ( t < duration ) {
				var val = t / duration;
				var y = Easing.Ease( Easing.Type.SineIn, 0f, -1f, val );
				transform.SetLocalPosition( y: y );
				t += LocalDeltaTime;
				yield return null;
			}

			Destroy( gameObject );
		}
	}
}
