/*
 * Spawns speech bubbles for two speakers into one shared stack that scrolls upward. A spawn first
 * hides that speaker's small bubble. After 0.2 seconds it clones the speaker's template, offsets
 * it sideways, scales it in and pushes every bubble in the stack up by one step. Update eases each
 * bubble toward its target height and destroys those whose target passes the despawn bound. It
 * also eases both small bubbles toward their shown or hidden size.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

namespace Levels.Argument {

public class ArgumentLevelBubblePool : AbstractMonoBehaviour {

	private const float MOVE_DISTANCE = 0.072f;
	private const float BUBBLE_SIZE_SMOOTHING = 7f;

	#region Events
	public Action OnHisBubbleShow;
	#endregion Events

	#region Variables
	[Header("Template references")]
	[SerializeField] private Transform _hisBubbleTemplate;
	[SerializeField] private Transform _herBubbleTemplate;

	[Header("Small bubble references")]
	[SerializeField] private Transform _herSmallBubble;
	[SerializeField] private Transform _hisSmallBubble;

	[Header("Horizontal drift between bubbles")]
	[SerializeField] private float _driftOffset = 0.03f;
	[SerializeField] private float _driftMax = 1.5f;
	[SerializeField] private OffsetBehaviour _offsetBehaviour;
	/// <summary>
	/// Target scale factor of each small bubble, 1 when shown and 0 when hidden; Update eases the
	/// actual scale toward it.
	/// </summary>
	private float _hisSmallBubbleSize;
	private float _herSmallBubbleSize;

	[Header("Cleanup properties")]
	[SerializeField][Tooltip("The local y-position at which the bubble is destroyed")]
	private float _bubbleDespawnBounds = 0.3f;

	/// <summary>
	/// Offset counters: in Drift mode they count 1, 2, 3 and so on, and in Alternate mode they flip
	/// between 1 and -1.
	/// </summary>
	private int _hisOffset = 1;
	private int _herOffset = 1;

	/// <summary>
	/// Replaced in Start by the templates' local y positions, which become the resting height of
	/// each new bubble.
	/// </summary>
	private float _hisBubbleStartPosition = 1f;
	private float _herBubbleStartPosition = 1f;

	List<Bubble> _bubbles;

	#endregion Variables

	#region Initialization
	protected override void Start() {
		base.Start();

		_hisBubbleTemplate.gameObject.SetActive(false);
		_herBubbleTemplate.gameObject.SetActive(false);

		_bubbles = new List<Bubble>();

		// store intitial transform position of templates
		_herBubbleStartPosition = _herBubbleTemplate.transform.localPosition.y;
		_hisBubbleStartPosition = _hisBubbleTemplate.transform.localPosition.y;
	}
	#endregion Initialization

	#region Animation
	protected override void Update() {
		base.Update();

		// bubbles movement
		for(int i = _bubbles.Count - 1; i >= 0; i--) {
			Bubble bubble = _bubbles[i];

			bubble.UpdatePosition();

			// Despawn bubbles at the end of the screen
			if(bubble.targetPosition > _bubbleDespawnBounds) {
				Destroy(bubble.transform.gameObject);
				_bubbles.RemoveAt(i);
			}
		}

		_herSmallBubble.localScale = Vector3.Lerp(_herSmallBubble.localScale,  Vector3.one * _herSmallBubbleSize, Time.deltaTime * BUBBLE_SIZE_SMOOTHING);
		_hisSmallBubble.localScale = Vector3.Lerp(_hisSmallBubble.localScale,  Vector3.one * _hisSmallBubbleSize, Time.deltaTime * BUBBLE_SIZE_SMOOTHING);
	}
	#endregion Animation

	#region Public Functions
	/// <summary>
	/// Only the sprites fade; the bubbles stay in the list and keep moving until they despawn.
	/// </summary>
	public void FadeOutAllBubbles(float time) {
		foreach (Bubble bubble in _bubbles) {
			StartCoroutine(coroutine_FadeBubble(bubble.spriteRenderer, time));
		}
	}

	public void ShowHisSmallBubble() {
		_hisSmallBubbleSize = 1;
	}

	public void ShowHerSmallBubble() {
		_herSmallBubbleSize = 1;
	}

	public void HideHerSmallBubble() {
		_herSmallBubbleSize = 0;
	}

	public void HideHisSmallBubble() {
		_hisSmallBubbleSize = 0;
	}

	[Button]
	public void SpawnHisBubble() {
		_hisSmallBubbleSize = 0;
		TimeDelayedCallback(0.2f, this.GenerateHisBubble);
	}

	[Button]
	public void SpawnHerBubble() {
		_herSmallBubbleSize = 0;
		TimeDelayedCallback(0.2f, this.GenerateHerBubble);
	}

	private void GenerateHerBubble() {
		// Spawned one step below the resting height; MoveBubblesUp below also raises this new
		// bubble, so it ends at the template's height while older ones move one step higher.
		var bubble = Bubble.Spawn(_herBubbleTemplate, _herBubbleStartPosition - MOVE_DISTANCE);
		_bubbles.Add(bubble);
		// Her bubbles shift left. In Drift mode the shift grows by 0.03 per bubble (0.03, 0.06,
		// ...) up to 1.5 with the defaults, and in Alternate mode it swings between 0.03 left and
		// 0.03 right.
		bubble.transform.SetLocalPosition( x: bubble.transform.localPosition.x - Mathf.Min(_herOffset * _driftOffset, _driftMax) );
		StartCoroutine(coroutine_ShowBubble(bubble.transform, 1, Easing.Type.ExpoOut));

		MoveBubblesUp(MOVE_DISTANCE);

		if (_offsetBehaviour == OffsetBehaviour.Alternate) {
			_herOffset *= -1;
		} else if (_offsetBehaviour == OffsetBehaviour.Drift) {
			_herOffset++;
		}
	}

	private void GenerateHisBubble() {
		var bubble = Bubble.Spawn(_hisBubbleTemplate, _hisBubbleStartPosition - MOVE_DISTANCE);
		_bubbles.Add(bubble);
		// Mirror of the her-side offset: his bubbles add to x, so they shift right.
		bubble.transform.SetLocalPosition( x: bubble.transform.localPosition.x + Mathf.Min(_hisOffset * _driftOffset, _driftMax) );
		StartCoroutine(coroutine_ShowBubble(bubble.transform, 1, Easing.Type.ExpoOut));

		MoveBubblesUp(MOVE_DISTANCE);

		if (_offsetBehaviour == OffsetBehaviour.Alternate) {
			_hisOffset *= -1;
		} else if (_offsetBehaviour == OffsetBehaviour.Drift) {
			_hisOffset++;
		}
	}
	#endregion Public Functions

	#region Utility Functions
	private void MoveBubblesUp(float distance) {
		foreach (Bubble bubble in _bubbles) {
			bubble.targetPosition += distance;
		}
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
	private IEnumerator coroutine_FadeBubble(SpriteRenderer sprite, float time) {
		float alpha = sprite.color.a;
		yield return Easing.TweenValue(alpha, 0, time, Easing.Type.Linear, (t) => {
			SetAlpha(sprite, t);
		});
	}

	private IEnumerator coroutine_ShowBubble(Transform bubble, float time, Easing.Type ease) {
		yield return bubble.TweenScale(Vector3.zero, Vector3.one, time, ease);
	}

	private IEnumerator coroutine_HideBubble(Transform bubble, float time, Easing.Type ease) {
		yield return bubble.TweenScale(Vector3.one, Vector3.zero, time, ease);
	}
	#endregion Animation

	#region Bubble Pool
	private enum OffsetBehaviour {
		Drift,
		Alternate,
	}

	[Serializable]
	private class Bubble {
		/// <summary>
		/// Multiplied by Time.deltaTime to give the lerp factor in UpdatePosition.
		/// </summary>
		private const float SMOOTHING = 5;

		public Transform transform;
		public SpriteRenderer spriteRenderer;
		public float targetPosition;

		// Moves the bubble transform y-position toward target
		public void UpdatePosition() {
			transform.SetLocalPosition(
				y: Mathf.Lerp(transform.localPosition.y, targetPosition, Time.deltaTime * SMOOTHING)
			);
		}

		public static Bubble Spawn(Transform template, float position) {
			Bubble bubble = new Bubble();
			// Cloned under the template's parent with the template's local position, so x and y
			// start from the template.
			bubble.transform = Instantiate(template, template.parent);
			bubble.transform.name = "[BUBBLE]";
			bubble.targetPosition = position;

			bubble.spriteRenderer = bubble.transform.GetComponentInChildren<SpriteRenderer>();

			// The template was deactivated in Start, so the clone starts inactive and has to be
			// switched on here.
			bubble.transform.gameObject.SetActive(true);

			return bubble;
		}
	}

	#endregion Bubble Pool
}

}
