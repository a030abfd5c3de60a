/*
 * Shows one animation frame at a time for Krish and Florence by setting sprite alpha, either
 * instantly or with a half-second crossfade. Each character's shown sprite is tracked, so
 * SetFrames fades from it to the new frame and HideAll can fade it out. Start shows frame 0
 * instantly.
 */
using System.Collections;
using UnityEngine;

namespace Levels.Argument {

public class ArgumentLevelCharacterAnimator : AbstractMonoBehaviour  {

	#region Variables
	[Header("Animation frames")]
	[SerializeField] private SpriteRenderer[] _krishFrames;
	[SerializeField] private SpriteRenderer[] _florenceFrames;

	private SpriteRenderer _activeKrishFrame;
	private SpriteRenderer _activeFlorenceFrame;
	#endregion Variables

	#region Initialization
	protected override void Start() {
		base.Start();

		SetFrames(index: 0, crossfade: false);
	}
	#endregion Initialization

	#region Public Functions
	// Shows the frame at index for both characters
	public void SetFrames(int index, bool crossfade = true) {
		SetFrame(_krishFrames, ref _activeKrishFrame, index, crossfade);
		SetFrame(_florenceFrames, ref _activeFlorenceFrame, index, crossfade);
	}

	// Removes all sprites
	public void HideAll(bool crossfade = true) {
		if(!crossfade) {
			// Without crossfade every sprite is cleared, not just the shown ones.
			for (int i = 0; i < _krishFrames.Length; i++) {
				SetAlpha(_krishFrames[i], 0);
			}
			for (int i = 0; i < _florenceFrames.Length; i++) {
				SetAlpha(_florenceFrames[i], 0);
			}
		} else {
			// With crossfade only the two currently shown sprites fade out.
			StartCoroutine(coroutine_Crossfade(_activeFlorenceFrame, null));
			StartCoroutine(coroutine_Crossfade(_activeKrishFrame, null));
		}
		_activeFlorenceFrame = null;
		_activeKrishFrame = null;
	}
	#endregion Public Functions

	#region Utility Functions
	private void SetFrame(SpriteRenderer[] frames, ref SpriteRenderer _activeFrame, int index, bool crossfade = true) {
		// Out-of-range indices are clamped: with three frames, 5 shows frame 2 and -1 shows frame
		// 0.
		var clampIndex = Mathf.Max(Mathf.Min(index, frames.Length - 1), 0);

		for (int i = 0; i < frames.Length; i++) {
			var sprite = frames[i];

			// Without crossfade every frame is set directly, the chosen one to 1 and all others to
			// 0.
			if (!crossfade) {
				SetAlpha(sprite, i == clampIndex ? 1 : 0);
			} else if (i == clampIndex && _activeFrame != sprite){
				StartCoroutine(coroutine_Crossfade(_activeFrame, sprite));
			}
		}

		_activeFrame = frames[clampIndex];
	}

	private void SetAlpha(SpriteRenderer sprite, float alpha) {
		sprite.color = new Color(
			sprite.color.r,
			sprite.color.g,
			sprite.color.b,
			alpha
		);
	}
	#endregion Utility Functions

	#region Animation
	private IEnumerator coroutine_Crossfade(SpriteRenderer outFrame, SpriteRenderer inFrame) {
		float startTime = Time.time;
		// Runs on Time.time for 0.5 seconds: 0.25 seconds in, the outgoing frame is at alpha 0.75
		// and the incoming frame at 0.25.
		while (Time.time < startTime + 0.5f) {
			float t = Mathf.InverseLerp(startTime, startTime + 0.5f, Time.time);

			if (outFrame != null) {
				SetAlpha(outFrame, 1 - t);
			}

			if (inFrame != null) {
				SetAlpha(inFrame, t);
			}

			yield return null;
		}
		// Final alphas are set exactly, since the loop ends before t reaches 1.
		if (outFrame != null) {
			SetAlpha(outFrame, 0);
		}

		if (inFrame != null) {
			SetAlpha(inFrame, 1);
		}
	}
	#endregion Animation
}

}
