/*
 * Shows one sprite frame at a time for each of two characters by setting SpriteRenderer alpha, not
 * by swapping sprites. SetFrames applies the same index to both frame arrays. It either snaps the
 * alphas or starts a half-second crossfade from the tracked active frame to the new one. The
 * active-frame fields are what crossfades fade out from. HideAll clears them, so the next
 * SetFrames only fades in.
 */
using UnityEngine;
using System.Collections;

namespace Levels.Fight
{
	public class FightLevelCharacterAnimator : AbstractMonoBehaviour
	{
		[Header("Animation frames")]
		[SerializeField] SpriteRenderer[] 	_krishFrames;
		[SerializeField] SpriteRenderer[] 	_florenceFrames;

		SpriteRenderer 	_activeKrishFrame;
		SpriteRenderer  _activeFlorenceFrame;

		////////////////////////////////////////////////
		// MAIN                                       //
		////////////////////////////////////////////////
		protected override void Start()
		{
			base.Start();

			// Snaps frame 0 of each character to full alpha and every other frame to 0.
			SetFrames(0, false);
		}

		////////////////////////////////////////////////
		// PUBLIC                                     //
		////////////////////////////////////////////////
		public void SetFrames(int index, bool crossfade = true)
		{
			SetFrame(_krishFrames, ref _activeKrishFrame, index, crossfade);
			SetFrame(_florenceFrames, ref _activeFlorenceFrame, index, crossfade);
		}

		public void HideAll(bool crossfade = true)
		{
			if (!crossfade)
			{
				// HIDE ALL INSTANTLY
				
				for (int i = 0; i < _krishFrames.Length; i++)
				{
					SetAlpha(_krishFrames[i], 0f);
				}

				for (int i = 0; i < _florenceFrames.Length; i++)
				{
					SetAlpha(_florenceFrames[i], 0f);
				}
			}
			else 
			{
				StartCoroutine(coroutine_Crossfade(_activeFlorenceFrame, null));
				StartCoroutine(coroutine_Crossfade(_activeKrishFrame, null));
			}

			_activeFlorenceFrame = null;
			_activeKrishFrame = null;
		}

		////////////////////////////////////////////////
		// PRIVATE                                    //
		////////////////////////////////////////////////
		private void SetFrame(SpriteRenderer[] frames, ref SpriteRenderer _activeFrame, int index, bool crossfade = true)
		{
			// Clamps the index into the array: with 3 frames, 5 becomes 2 and -1 becomes 0. The
			// array needs at least one frame, because frames[safeIndex] is read below.
			int safeIndex = Mathf.Max(Mathf.Min(index, frames.Length - 1), 0);

			for (int i = 0; i < frames.Length; i++)
			{
				SpriteRenderer f = frames[i];

				if (!crossfade)
				{
					SetAlpha(f, i == safeIndex ? 1 : 0);
				}
				else
				{
					// A crossfade starts only when the target differs from the active frame. With
					// no active frame it just fades the target in, and other frames keep their
					// alpha.
					if (i == safeIndex && _activeFrame != f)
					{
						StartCoroutine(coroutine_Crossfade(_activeFrame, f));
					}
				}

				
			}

			_activeFrame = frames[safeIndex];
		}

		private void SetAlpha(SpriteRenderer sprite, float alpha)
		{
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
		}

		/////////////
		// ROUTINE //
		/////////////
		private IEnumerator coroutine_Crossfade(SpriteRenderer outFrame, SpriteRenderer inFrame)
		{
			float startTime = Time.time;
			const float TIME = 0.5f;

			while (Time.time < startTime + TIME)
			{
				// t runs from 0 to 1 over the 0.5 seconds.
				float t = Mathf.InverseLerp(startTime, startTime + TIME, Time.time);
				if (outFrame != null)
					SetAlpha(outFrame, 1f - t);

				if (inFrame != null)
					SetAlpha(inFrame, t);

				yield return null;
			}

			// The alphas are set exactly after the loop, because the last frame inside the loop
			// can stop short of t = 1.
			if (outFrame != null)
				SetAlpha(outFrame, 0f);
			if (inFrame != null)
				SetAlpha(inFrame, 1f);
		}
	}
}
