/*
 * Plays a two-sided message exchange inside a frame group, with one his bubble and one her bubble
 * per puzzle. Setup links the group's scroll event to FirstBubble and its puzzle-complete event to
 * NextBubble. A response shows his bubble for the current index, then the small bubble and outline
 * that frame the puzzle. Completing that puzzle hides them, shows her bubble, advances
 * _currentPuzzleIndex and plays the next response. Earlier bubbles are pushed up at each step, the
 * oldest are deactivated once the index passes VISIBLE_BUBBLE_COUNT, and _isAnimating blocks
 * overlapping NextBubble calls.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Levels.Bubbles
{
	public class BubblesLevelBubbleGroup : AbstractMonoBehaviour
	{
		//----------------------------------------------------------------------
		// Constants
		//----------------------------------------------------------------------

		private const float SMALL_BUBBLE_SIZE = 0.05f;
		private const int VISIBLE_BUBBLE_COUNT = 3;
		/// <summary>
		/// Raised at the end of each response, as the outline for the next puzzle appears.
		/// </summary>
		public System.Action OnNextPuzzleShow;

		//----------------------------------------------------------------------
		// Fields
		//----------------------------------------------------------------------

		[Header("Bubble references")]
		[SerializeField] private Puzzles.Jigsaw.JigsawPuzzle[] _puzzles;

		/// <summary>
		/// His and her bubbles are indexed by puzzle, so each array needs an entry for every puzzle
		/// index reached.
		/// </summary>
		[SerializeField] private Transform[] _hisBubbles;
		[SerializeField] private Transform[] _herBubbles;
		[SerializeField] private Transform _smallBubble;
		[SerializeField] private Transform _bubbleOutline;
		[SerializeField] private AnimationCurve _showCurve;
		[SerializeField] private bool startVisible;
		
		[Header("Other properties")]
		[SerializeField] private bool dontRespondWithFinalBubble;

		[Header("Animation properties")]
		[SerializeField] private float _showDelay = 1.5f;
		[SerializeField] private float _showTime = 1f;
		[SerializeField] private float _responseDelay = 1f;
		/// <summary>
		/// Successive values for _responseDelay; entry 0 is skipped because _responseIndex is
		/// incremented before the first lookup. Example: with {a, b, c}, the first her bubble waits
		/// _responseDelay, the second waits b, and the third and later wait c.
		/// </summary>
		[SerializeField] private float[] _responseDelays = new float[0];
		[SerializeField] private float _moveDistance = 0.2f;

		[Header("Sound effects")]
		[SerializeField] private FMODUnity.StudioEventEmitter _hisSound;
		[SerializeField] private FMODUnity.StudioEventEmitter _herSound;

		private int _currentPuzzleIndex;
		private BubblesLevelFrameGroup _frameGroup;
		/// <summary>
		/// Guards Start so the children are hidden once, whether Start is reached through Unity or
		/// through FirstBubble.
		/// </summary>
		private bool _hasInit = false;
		/// <summary>
		/// Set while a puzzle-complete sequence runs and cleared at its end, after the response and
		/// hiding.
		/// </summary>
		private bool _isAnimating = false;
		private int _responseIndex;

		protected override void Start()
		{
			base.Start();
			
			if (!_hasInit)
			{
				foreach (Transform bubble in transform)
				{
					bubble.gameObject.SetActive(false);
				}

				_hasInit = true;
			}
		}

		public void Setup(BubblesLevelFrameGroup frameGroup)
		{
			_frameGroup = frameGroup;

			_frameGroup.OnFrameScrolled += FirstBubble;
			_frameGroup.OnFramePuzzleComplete += NextBubble;
		}

		public void NextBubble()
		{
			if (_isAnimating)
			{
				return;
			}

			StartCoroutine(coroutine_NextBubble());
		}

		public void FirstBubble()
		{
			Debug.Log("First bubble showing - " + gameObject.name, this);
			// Start is called by hand so the children are hidden before the first response even if
			// Unity has not yet run Start; _hasInit keeps Unity's own call from hiding them again.
			Start();
			StartCoroutine(coroutine_FirstBubble());
		}

		private void HideUnseenBubbles()
		{
			// Take with a count of zero or less yields nothing, so nothing hides until
			// _currentPuzzleIndex exceeds VISIBLE_BUBBLE_COUNT; at index 5 the first two bubbles
			// of each side are deactivated.
			foreach (Transform bubble in _hisBubbles.Take(_currentPuzzleIndex - VISIBLE_BUBBLE_COUNT).Concat(_herBubbles.Take(_currentPuzzleIndex - VISIBLE_BUBBLE_COUNT)))
			{
				bubble.gameObject.SetActive(false);
			}
		}

		private IEnumerator coroutine_FirstBubble()
		{
			// There is no opening response when the current puzzle is the last one.
			if (_currentPuzzleIndex + 1 >= _puzzles.Length)
			{
				yield break;
			}

			yield return StartCoroutine(coroutine_Response(_currentPuzzleIndex));
		}

		private IEnumerator coroutine_NextBubble()
		{
			_isAnimating = true;
			// The flash and the hiding of the small bubble, puzzle and outline start together and
			// run alongside the rest of this coroutine.
			StartCoroutine(coroutine_FlashPieces(_puzzles[_currentPuzzleIndex].transform));

			StartCoroutine(coroutine_HideBubbleWithoutAnticipation(_smallBubble.gameObject, _showTime));
			StartCoroutine(coroutine_HideBubble(_puzzles[_currentPuzzleIndex].gameObject, _showTime));
			StartCoroutine(coroutine_HideBubble(_bubbleOutline.gameObject, _showTime));

			// With dontRespondWithFinalBubble set, the final puzzle just disappears and no her
			// bubble follows.
			if (dontRespondWithFinalBubble && _currentPuzzleIndex + 1 >= _puzzles.Length)
			{
				yield break;
			}
			
			yield return new WaitForSeconds(0.6f);

			// The response already raised these bubbles by SMALL_BUBBLE_SIZE, so this move of
			// _moveDistance minus that brings their total to _moveDistance; with 0.2 and 0.05,
			// that is 0.05 and then 0.15.
			foreach (Transform bubble in _hisBubbles.Take(_currentPuzzleIndex + 1).Concat(_herBubbles.Take(_currentPuzzleIndex)))
			{
				StartCoroutine(coroutine_MoveBubble(bubble, _moveDistance - SMALL_BUBBLE_SIZE));
			}

			GameObject herBubble = _herBubbles[_currentPuzzleIndex].gameObject;
			herBubble.SetActive(true);
			StartCoroutine(coroutine_ShowBubble(herBubble));
			_herSound.Play();

			// The next response starts only after this wait; the delay then advances through
			// _responseDelays.
			yield return new WaitForSeconds(_responseDelay);
			_responseIndex++;

			if (_responseIndex < _responseDelays.Length)
			{
				_responseDelay = _responseDelays[_responseIndex];
			}
			
			_currentPuzzleIndex++;

			// After the last puzzle the exchange stops with her bubble shown.
			if (_currentPuzzleIndex >= _puzzles.Length)
			{
				yield break;
			}

			yield return StartCoroutine(coroutine_Response(_currentPuzzleIndex));

			HideUnseenBubbles();

			_isAnimating = false;
		}

		private IEnumerator coroutine_Response(int index)
		{	
			Debug.Log("Responding " + index);

			// Every earlier bubble on both sides moves up by _moveDistance to make room for his
			// new bubble.
			foreach (Transform bubble in _hisBubbles.Take(index).Concat(_herBubbles.Take(index)))
			{
				StartCoroutine(coroutine_MoveBubble(bubble, _moveDistance));
			}

			GameObject firstBubble = _hisBubbles[index].gameObject;
			firstBubble.SetActive(true);
			_hisSound.Play();

			yield return StartCoroutine(coroutine_ShowBubble(firstBubble));
			// The small bubble and outline appear _showDelay after his bubble finishes growing.
			yield return new WaitForSeconds(_showDelay);

			_smallBubble.gameObject.SetActive(true);
			StartCoroutine(coroutine_ShowBubble(_smallBubble.gameObject));
			
			// Both callers pass _currentPuzzleIndex as index, so this set includes his bubble just
			// shown but not the next her bubble.
			foreach (Transform bubble in _hisBubbles.Take(_currentPuzzleIndex + 1).Concat(_herBubbles.Take(_currentPuzzleIndex)))
			{
				StartCoroutine(coroutine_MoveBubble(bubble, SMALL_BUBBLE_SIZE));
			}

			_bubbleOutline.gameObject.SetActive(true);
			StartCoroutine(coroutine_ShowBubble(_bubbleOutline.gameObject));

			if (OnNextPuzzleShow != null)
			{
				OnNextPuzzleShow();
			}
		}

		private IEnumerator coroutine_ShowBubble(GameObject bubble)
		{
			// The current scale is taken as full size, so a bubble must be at its rest scale when
			// shown; the hide coroutines restore that scale for this reason.
			Vector3 initialSize = bubble.transform.localScale;
			
			yield return Easing.TweenValue(0, 1, _showTime, Easing.Type.Linear, (t) =>
			{
				bubble.transform.localScale = Vector3.LerpUnclamped(Vector3.zero, initialSize, _showCurve.Evaluate(t));
			});
		}

		private IEnumerator coroutine_HideBubble(GameObject bubble, float time)
		{
			Vector3 initialSize = bubble.transform.localScale;

			// Tweening t from 1 to 0 plays _showCurve backwards, so the hide mirrors the show's
			// overshoot.
			yield return Easing.TweenValue(1, 0, time, Easing.Type.Linear, (t) =>
			{
				bubble.transform.localScale = Vector3.LerpUnclamped(Vector3.zero, initialSize, _showCurve.Evaluate(t));
			});

			bubble.SetActive(false);
			bubble.transform.localScale = initialSize;
		}

		private IEnumerator coroutine_HideBubbleWithoutAnticipation(GameObject bubble, float time)
		{
			Vector3 initialSize = bubble.transform.localScale;

			// The shrink uses QuadOut on the raw t, skipping the curve's anticipation; the scale
			// is restored after deactivation.
			yield return Easing.TweenValue(1, 0, time, Easing.Type.QuadOut, (t) =>
			{
				bubble.transform.localScale = Vector3.LerpUnclamped(Vector3.zero, initialSize, t);
			});

			bubble.SetActive(false);
			bubble.transform.localScale = initialSize;
		}

		private IEnumerator coroutine_MoveBubble(Transform bubble, float distance)
		{
			Vector3 position = bubble.localPosition;

			yield return Easing.TweenValue(0, 1, _showTime, Easing.Type.Linear, (t) =>
			{
				bubble.transform.localPosition = Vector3.LerpUnclamped(position, position + Vector3.up * distance, _showCurve.Evaluate(t));
			});
		}

		private IEnumerator coroutine_Shake(Transform transform)
		{
			float t = 0;
			Vector3 start = transform.localPosition + new Vector3(Random.Range(0.01f, 0.02f), Random.Range(0.01f, 0.02f), 0);
			Vector3 end = transform.localPosition;

			while (t < 0.3f)
			{
				float value = t / 0.3f;
				Vector3 ease = Easing.Vector3Ease(Easing.Type.ElasticOut, start, end, value);
				transform.SetLocalPosition(x: ease.x, y: ease.y);
				t += LocalDeltaTime;
				yield return null;
			}

			transform.SetLocalPosition(x: end.x, y: end.y);
		}

		private IEnumerator coroutine_Flash(Renderer renderer, float fadeInTime, float fadeOutTIme)
		{
			yield return Easing.TweenValue(0, 1, fadeInTime, Easing.Type.Linear, (t) =>
			{
				// renderer.material gives each renderer its own material instance, so the
				// _FlashValue change affects only that renderer.
				renderer.material.SetFloat("_FlashValue", t);
			});

			renderer.material.color = new Color(renderer.material.color.r, renderer.material.color.g, renderer.material.color.b, 1);

			yield return Easing.TweenValue(1, 0, fadeOutTIme, Easing.Type.Linear, (t) =>
			{
				renderer.material.SetFloat("_FlashValue", t);
			});
		}

		private IEnumerator coroutine_FlashPieces(Transform transform)
		{
			Renderer[] renderers = transform.GetComponentsInChildren<Renderer>();

			foreach (Renderer rend in renderers)
			{
				// Every renderer under the puzzle flashes at once, and the 0.7 s wait matches the
				// fade-out time.
				StartCoroutine(coroutine_Flash(rend, 0, 0.7f));
			}

			yield return new WaitForSeconds(0.7f);
		}
	}
}
