/*
 * Drops its children out of view and then removes them: after half a second it eases its local y
 * from 0 to -1 over another half second with SineIn, then destroys its own game object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Levels.Minigames.Grid
{
	public class GridMinigameTrayContainer : AbstractMonoBehaviour
	{
		public void Flush()
		{
			StartCoroutine(coroutine_Flush());
		}

		private IEnumerator coroutine_Flush()
		{
			yield return WaitForSeconds(0.5f);

			float t = 0;
			while (t < 0.5f)
			{
				float val = t / 0.5f;
				float y = Easing.Ease(Easing.Type.SineIn, 0f, -1f, val);
				transform.SetLocalPosition(null, y, null);

				t += LocalDeltaTime;
				yield return null;
			}
			
			Destroy(gameObject);
		}
	}
}
