/*
 * Pops a single bubble into view when its parent frame group raises either its scroll event or its
 * puzzle-complete event, as chosen by _triggerType. It needs a BubblesLevelFrameGroup ancestor,
 * hides itself in Start unless startVisible is set, and grows from zero scale along _showCurve.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Levels.Bubbles
{
	public class BubblesLevelBubble : AbstractMonoBehaviour
	{
		[SerializeField] private TriggerType _triggerType;
		[SerializeField] private AnimationCurve _showCurve;
		[SerializeField] private bool startVisible;

		[SerializeField] private float _showDelay = 1.5f;
		[SerializeField] private float _showTime = 1f;

		private BubblesLevelFrameGroup _frameGroup;

		protected override void Awake()
		{
			base.Awake();

			_frameGroup = GetComponentInParent<BubblesLevelFrameGroup>();

			if (_triggerType == TriggerType.Scroll)
			{
				_frameGroup.OnFrameScrolled += Show;
			}
			else
			{
				_frameGroup.OnFramePuzzleComplete += Show;
			}
		}

		protected override void Start()
		{
			base.Start();

			if (!startVisible)
			{
				gameObject.SetActive(false);
			}
		}

		private void Show()
		{
			// Reactivation comes first because Unity cannot start a coroutine on an inactive
			// object.
			gameObject.SetActive(true);
			StartCoroutine(Coroutine_ShowBubble(gameObject));
		}

		private IEnumerator Coroutine_ShowBubble(GameObject bubble)
		{
			if (_triggerType == TriggerType.Complete)
			{
				bubble.transform.localScale = Vector3.zero;
				yield return new WaitForSeconds(_showDelay);
			}
			
			yield return Easing.TweenValue(0, 1, _showTime, Easing.Type.Linear, (t) =>
			{
				// An unclamped lerp lets curve values above 1 overshoot unit scale for a pop.
				bubble.transform.localScale = Vector3.LerpUnclamped(Vector3.zero, Vector3.one, _showCurve.Evaluate(t));
			});
		}
		
		public enum TriggerType
		{
			Scroll,
			Complete
		}
	}
}
