/*
 * Emits bubbles for a "his" side and a "her" side by cloning hidden templates. The bubbles drift
 * outward and are faded and destroyed once they have travelled far enough. Each bubble keeps a
 * scalar target distance along a random direction. Every frame, Update eases each live bubble
 * toward direction times distance and retires any whose distance passes the despawn bound.
 * Spawning a bubble also adds to the distance of every live bubble, so a burst pushes older
 * bubbles further out. Two small bubbles are scaled toward a shown or hidden size every frame, and
 * each Spawn call hides the matching one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Levels.Fight
{
	public class FightLevelBubblePool : AbstractMonoBehaviour
	{
		private const float MOVE_DISTANCE = 0.01f;
		private const float BUBBLE_SIZE_SMOOTHING = 7f;

		public System.Action OnHisBubbleShow;

		[Header("Template references")]
		[SerializeField] Transform 		_hisBubbleTemplate;
		[SerializeField] Transform 		_herBubbleTemplate;

		[Header("Small bubble references")]
		[SerializeField] Transform 		_herSmallBubble;
		[SerializeField] Transform 		_hisSmallBubble;

		[Header("Horizontal drift between bubbles")]
		[SerializeField] float 			_driftOffset 	= 0.03f;
		[SerializeField] float 			_driftMax 		= 1.5f;

		[Header("Cleanup properties")]
		[SerializeField]
		[Tooltip("The local y-position at which the bubble is destroyed")]
		float 			_bubbleDespawnBounds 	= 0.3f;

		[SerializeField] OffsetBehaviour _offsetBehaviour;

		

		int 					_hisOffset 				= 1;
		int 					_herOffset 				= 1;

		float					_hisSmallBubbleSize;
		float 					_herSmallBubbleSize;
		
		float 					_hisBubbleStartPosition	= 1f;
		float 					_herBubbleStartPosition	= 1f;

		List<Bubble> 			_bubbles;





		////////////////////////////////////////////////
		// MAIN                                       //
		////////////////////////////////////////////////
		protected override void Start()
		{
			base.Start();

			// Deactivate templates
			_hisBubbleTemplate.gameObject.SetActive(false);
			// The templates are hidden so that only clones appear; Bubble.Spawn activates each
			// clone.
			_herBubbleTemplate.gameObject.SetActive(false);

			// Create bubble array
			_bubbles = new List<Bubble>();

			// Store initial position for templates
			_herBubbleStartPosition = _herBubbleTemplate.transform.localPosition.y;
			_hisBubbleStartPosition = _hisBubbleTemplate.transform.localPosition.y;
		}


		protected override void Update()
		{
			base.Update();

			// Update current bubbles 
			// Loop backwards as we could be removing a bubble as we're looping
			for (int i = _bubbles.Count - 1; i >= 0; i--)
			{
				Bubble bubble = _bubbles[i];
				bubble.UpdatePosition();
				// Distance grows by 0.01 per second on its own, plus 0.01 for each bubble spawned.
				// With the default bound of 0.3, a bubble left undisturbed lasts roughly 30
				// seconds.
				if (bubble.targetPosition > _bubbleDespawnBounds)
				{
					// Stop updating.
					bubble.FadeOut();
					// Once removed, the bubble stops moving during its 1-second fade and is no
					// longer reached by MoveBubblesUp or FadeOutAllBubbles.
					_bubbles.RemoveAt(i);
				}
			}

			// Update small bubbles size
			_herSmallBubble.localScale = Vector3.Lerp(_herSmallBubble.localScale, Vector3.one * _herSmallBubbleSize, Time.deltaTime * BUBBLE_SIZE_SMOOTHING);
			_hisSmallBubble.localScale = Vector3.Lerp(_hisSmallBubble.localScale, Vector3.one * _hisSmallBubbleSize, Time.deltaTime * BUBBLE_SIZE_SMOOTHING);
		}

		/// <summary>
		/// Fades only bubbles still in the list, from their current alpha to 0. They stay in the
		/// list and keep moving until the despawn bound retires them.
		/// </summary>
		public void FadeOutAllBubbles(float time) 
		{
			foreach (var bubble in _bubbles)
			{
				StartCoroutine(coroutine_FadeBubble(bubble.spriteRenderer, time));
			}
		}

		public void ShowHisSmallBubble() { _hisSmallBubbleSize = 1f; }
		public void ShowHerSmallBubble() { _herSmallBubbleSize = 1f; }
		public void HideHerSmallBubble() { _herSmallBubbleSize = 0f; }
		public void HideHisSmallBubble() { _hisSmallBubbleSize = 0f; }

		/////////////
		// BUBBLES //
		/////////////
		[Button]
		public void SpawnHisBubble(int emitCount)
		{
			// Hides this side's small bubble while the large bubbles are emitted.
			_hisSmallBubbleSize = 0f;

			// Bubbles are staggered 0.1 seconds apart after a 0.2-second delay: an emitCount of 3
			// spawns at 0.2, 0.3 and 0.4 seconds, and zero or less emits nothing.
			for (int i = 0; i < emitCount; i++)
				TimeDelayedCallback(0.2f + 0.1f * i, GenerateHisBubble);
		}

		[Button]
		public void SpawnHerBubble(int emitCount)
		{
			// Same hiding and staggering as SpawnHisBubble, for the "her" side.
			_herSmallBubbleSize = 0f;

			for (int i = 0; i < emitCount; i++)
				TimeDelayedCallback(0.2f + 0.1f * i, GenerateHerBubble);
		}

		private void GenerateHerBubble()
		{
			// The direction is a unit vector at a random angle in the XY plane, plus a forward
			// component of 0.01 to 0.02. Bubbles therefore fan out in every direction with a
			// slight depth offset.
			Vector3 randomOffset = (Quaternion.Euler(0f, 0f, Random.Range(0f, 360f)) * Vector3.up) + (Vector3.forward * Random.Range(MOVE_DISTANCE, MOVE_DISTANCE * 2f));
			Bubble h = Bubble.Spawn(_herBubbleTemplate, 0f, randomOffset);
			
			// The bubble is added before MoveBubblesUp runs, so a new bubble starts at a distance
			// of 0.01 rather than 0.
			_bubbles.Add(h);
			
			StartCoroutine(coroutine_ShowBubble(h.transform, 1f, Easing.Type.ExpoOut));
			MoveBubblesUp(MOVE_DISTANCE);

			if (_offsetBehaviour == OffsetBehaviour.Alternate)
				_herOffset *= -1;
			else if (_offsetBehaviour == OffsetBehaviour.Drift)
				_herOffset++;
		}

		private void GenerateHisBubble()
		{
			Vector3 randomOffset = (Quaternion.Euler(0f, 0f, Random.Range(0f, 360f)) * Vector3.up) + (Vector3.forward * Random.Range(MOVE_DISTANCE,  MOVE_DISTANCE * 2f));
			Bubble h = Bubble.Spawn(_hisBubbleTemplate, 0f, randomOffset);
			
			_bubbles.Add(h);
			
			StartCoroutine(coroutine_ShowBubble(h.transform, 1f, Easing.Type.ExpoOut));
			MoveBubblesUp(MOVE_DISTANCE);

			if (_offsetBehaviour == OffsetBehaviour.Alternate)
				_hisOffset *= -1;
			else if (_offsetBehaviour == OffsetBehaviour.Drift)
				_hisOffset++;
		}

		private void MoveBubblesUp(float distance)
		{
			foreach (var bubble in _bubbles)
			{
				bubble.targetPosition += distance;
			}
		}

		/// <summary>
		/// Keeps the sprite's RGB and replaces only its alpha.
		/// </summary>
		private void SetAlpha(SpriteRenderer sprite, float alpha)
		{
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
		}

		private IEnumerator coroutine_FadeBubble(SpriteRenderer sprite, float time)
		{
			var alpha = sprite.color.a;
			yield return Easing.TweenValue(alpha, 0f, time, Easing.Type.Linear, t => SetAlpha(sprite, t));
		}

		private IEnumerator coroutine_ShowBubble(Transform bubble, float time, Easing.Type ease)
		{
			yield return Easing.TweenScale(bubble, Vector3.zero, Vector3.one, time, ease);
		}

		private IEnumerator coroutine_HideBubble(Transform bubble, float time, Easing.Type ease)
		{
			yield return Easing.TweenScale(bubble, Vector3.one, Vector3.zero, time, ease);
		}

		/// <summary>
		/// Holds one clone: its transform, the SpriteRenderer found on it or a child, its target
		/// distance and its direction. The pool owns the list and calls UpdatePosition every frame.
		/// </summary>
		[System.Serializable]
		private class Bubble
		{
			const float SMOOTHING = 5f;

			public Transform 	transform;
			public SpriteRenderer 	spriteRenderer;
			public float 		targetPosition;
			public Vector3 		direction;

			public void UpdatePosition()
			{
				// Eases the position toward direction × targetPosition, closing about 5 ×
				// deltaTime of the gap per frame, while targetPosition creeps up by 0.01 per
				// second.
				transform.localPosition = Vector3.Lerp(transform.localPosition, direction * targetPosition, Time.deltaTime * SMOOTHING);
				targetPosition += Time.deltaTime * MOVE_DISTANCE;
			}

			public static Bubble Spawn(Transform template, float position, Vector3 direction)
			{
				Bubble bubble = new Bubble();
				// The clone shares the template's parent, so its local position is measured in the
				// same space as the template's.
				bubble.transform = GameObject.Instantiate(template, template.parent);
				bubble.transform.name = "[BUBBLE]";
				bubble.direction = direction;
				bubble.targetPosition = position;
				bubble.spriteRenderer = bubble.transform.GetComponentInChildren<SpriteRenderer>();

				bubble.transform.gameObject.SetActive(true);
				return bubble;
			}

			public void FadeOut()
			{
				// Always fades from alpha 1 to 0 over one second, whatever the current alpha is,
				// and then destroys the clone's GameObject.
				Easing.TweenValue(1f, 0f, 1f, Easing.Type.Linear, SetAlpha, Destroy);
			}

			private void SetAlpha(float alpha)
			{
				spriteRenderer.color = spriteRenderer.color.ToAlpha(alpha);
			}

			private void Destroy()
			{
				Object.Destroy(this.transform.gameObject);
			}
		}

		private enum OffsetBehaviour
		{
			Drift,
			Alternate
		}
	}
}
