/*
 * Runs a level built from an ordered chain of content nodes spread over three frame groups, ending
 * in a final jigsaw. Awake wires up node completion, the final puzzle, the next-level button and
 * the content scroller. Each completed node advances _currentNodeIndex and starts the next node;
 * once any year card is done, it also gives the scroller that node's camera region as its end and
 * unlocks scrolling after TRANSITION_TIME. Reaching a scroll end notifies the current frame group
 * and locks input again. Every frame, camera height drives a tweened music progress parameter, and
 * completing the final puzzle plays a fade, camera and music outro before the next-level button is
 * shown.
 */
using Puzzles.Jigsaw;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Levels.Bubbles
{
	public class BubblesLevel : AbstractLevel
	{
		//----------------------------------------------------------------------
		// Constants
		//----------------------------------------------------------------------

		private const float TOUCH_GRACE_PERIOD = 1f;
		private const float FADE_TIME = 1f;
		/// <summary>
		/// Delay between a node completing and scroll input being re-enabled for the move to the
		/// next frame.
		/// </summary>
		private const float TRANSITION_TIME = 2f;

		//----------------------------------------------------------------------
		// Fields
		//----------------------------------------------------------------------
		
		[SerializeField] private ContentNode[] _nodes;
		[SerializeField] private BubblesLevelFrameGroup _firstFrame;
		[SerializeField] private BubblesLevelFrameGroup _secondFrame;
		[SerializeField] private BubblesLevelFrameGroup _thirdFrame;
		[SerializeField] private ContentScroller _contentScroller;

		[Header("Years intro")]
		[SerializeField] private ContentSequence _contentSequence;
		[SerializeField] private ContentNode _yearCard;

		[Header("Kiss outro")]
		[SerializeField] private JigsawPuzzle _finalPuzzle;
		[SerializeField] private ContentNode _outroNode;
		[SerializeField] private NavButton _nextLevelButton;
		[SerializeField] private CameraRegionComponent _endCameraZoom;

		[Header("Audio")]
		[SerializeField] private FMODUnity.StudioEventEmitter _musicEmitter;
		[SerializeField] private FMODUnity.StudioEventEmitter _kissStingEmitter;

		/// <summary>
		/// Index into _nodes of the node in play; OnNodeComplete advances it, and it can run one
		/// past the last node.
		/// </summary>
		private int _currentNodeIndex;
		
		/// <summary>
		/// Yields null once every node is done, so the frame-node comparisons in OnFrameScrolled
		/// all fail and OnNodeComplete stops starting nodes.
		/// </summary>
		private ContentNode _currentNode 
		{ 
			get 
			{ 
				if (_currentNodeIndex >= _nodes.Length)
				{
					return null;
				}
				else
				{
					return _nodes[_currentNodeIndex];
				}
			}
		}

		/// <summary>
		/// Music section (0, 1 or 2) that UpdateMusicProgressTime last chose; it moves one step at
		/// a time as the camera passes the second and third frames.
		/// </summary>
		private int _currentScrollIndex = 0;

		private JigsawPuzzle[] _puzzles;
		/// <summary>
		/// Built in Start from each frame's node camera region and indexed by node index when the
		/// scroller's end region is set.
		/// </summary>
		private CameraRegion[] _regions;

		/// <summary>
		/// Handle of the running music tween, kept so LerpMusicProgress can stop it before starting
		/// another and two tweens do not write the parameter at once.
		/// </summary>
		private IEnumerator _musicCoroutine;

		protected override void Awake()
		{
			base.Awake();
			
			_puzzles = GetComponentsInChildren<JigsawPuzzle>();

			foreach (JigsawPuzzle puzzle in _puzzles)
			{
				foreach (JigsawPuzzlePiece piece in puzzle.Pieces)
				{
					piece.OnPieceMerge += OnPieceMerge;
				}

				puzzle.requireRotation = true;
			}

			foreach (ContentNode node in _nodes)
			{
				node.OnCompleteEvent += OnNodeComplete;
			}

			_finalPuzzle.OnPuzzleCompleteEvent += OnFinalPuzzleComplete;

			_nextLevelButton.OnClickEvent += CompleteLevel;

			_contentScroller.OnScrolledToEnd += OnFrameScrolled;
			// The scroller is stopped as soon as it comes to rest on its end.
			_contentScroller.OnRestedOnEnd += _contentScroller.StopImmediate;

			_nextLevelButton.SetStateImmediate(NavButtonState.Hidden);

			// With the year card shown, the intro waits for a tap: scrolling is locked until
			// OnTouchEnd completes the card.
			if (_yearCard.isActiveAndEnabled)
			{
				TouchInputManager.Instance.OnTouchEndEvent += OnTouchEnd;

				_contentScroller.SetInput(false);
			}
		}

		protected override void Start()
		{
			base.Start();
			_regions = new CameraRegion[3] { new CameraRegion(_firstFrame.ContentNode.CameraRegion), new CameraRegion(_secondFrame.ContentNode.CameraRegion), new CameraRegion(_thirdFrame.ContentNode.CameraRegion) };
		}

		protected override void Update()
		{
			base.Update();

			UpdateMusicProgressTime();
		}

		private void UpdateMusicProgressTime()
		{
			// Heights are negated so the value grows as the camera moves down. Example: a second
			// frame at y = -5 gives 5; from section 0 the camera must pass below y = -5.3 to
			// switch to section 1, and must come back above y = -4.7 to return. This 0.3 band on
			// each side stops flicker at the boundary.
			float currentCameraPos = -LevelCamera.Instance.transform.position.y;
			float frame2CameraPos = -_secondFrame.transform.position.y;
			float frame3CameraPos = -_thirdFrame.transform.position.y;

			if (_currentScrollIndex == 0)
			{
				if (currentCameraPos > frame2CameraPos + 0.3f)
				{
					LerpMusicProgress(1);
					_currentScrollIndex = 1;
				}
			}
			else if (_currentScrollIndex == 1)
			{
				if (currentCameraPos < frame2CameraPos - 0.3f)
				{
					LerpMusicProgress(0);
					_currentScrollIndex = 0;
				}
				else if (currentCameraPos > frame3CameraPos + 0.3f)
				{
					LerpMusicProgress(2);
					_currentScrollIndex = 2;
				}
			}
			else if (_currentScrollIndex == 2)
			{
				if (currentCameraPos < frame3CameraPos - 0.3f)
				{
					LerpMusicProgress(1);
					_currentScrollIndex = 1;
				}
			}
		}

		private void UpdateMusicProgressDistance()
		{
			float progressToFrame2 = 0;
			float progressToFrame3 = 0;

			if (_secondFrame.HasStarted)
			{
				float rangeMax = _secondFrame.transform.position.y + 0.3f;
				float rangeMin = _secondFrame.transform.position.y - 0.3f;

				progressToFrame2 = Mathf.InverseLerp(rangeMax, rangeMin, -LevelCamera.Instance.transform.position.y);
			}

			if (_thirdFrame.HasStarted)
			{
				float rangeMax = _thirdFrame.transform.position.y + 0.3f;
				float rangeMin = _thirdFrame.transform.position.y - 0.3f;

				progressToFrame3 = Mathf.InverseLerp(rangeMax, rangeMin, -LevelCamera.Instance.transform.position.y);
			}

			float progress = progressToFrame2 + progressToFrame3;

			_musicEmitter.SetParameter("progress", progress);
		}

		private void OnFrameScrolled()
		{
			if (_currentNode == _firstFrame.ContentNode)
			{
				_firstFrame.FrameScrolled();
			}

			if (_currentNode == _secondFrame.ContentNode)
			{
				_secondFrame.FrameScrolled();
			}
			else if (_currentNode == _thirdFrame.ContentNode)
			{
				_thirdFrame.FrameScrolled();
			}
			
			_contentScroller.SetInput(false);
		}

		private void OnTouchEnd(TouchInfo touch)
		{
			if (!_yearCard.isActiveAndEnabled)
			{
				return;
			}
			
			// Time.time is measured from the start of play, so this drops taps during the first
			// second after launch.
			if (Time.time < TOUCH_GRACE_PERIOD)
			{
				return;
			}

			// Unsubscribing first means the card is completed once; scroll input returns one
			// second later.
			TouchInputManager.Instance.OnTouchEndEvent -= OnTouchEnd;
			_yearCard.CompleteNode();

			TimeDelayedCallback(1f, () =>
			{
				_contentScroller.SetInput(true);
			});
		}
		
		private void OnFinalPuzzleComplete(AbstractPuzzle puzzle)
		{
			StartCoroutine(Coroutine_EndLevelAnimation());
		}

		private void OnPieceMerge(JigsawPuzzlePiece parent, JigsawPuzzlePiece child)
		{
			if (parent.Parent != null)
			{
				return;
			}

			JigsawPuzzle puzzle = parent.GetComponentInParent<JigsawPuzzle>();
			
			if (puzzle.transform.Cast<Transform>().Select(p => p.GetComponent<JigsawPuzzlePiece>()).Any(p => p != parent))
			{
				return;
			}
		}
		
		private void OnNodeComplete()
		{
			// Each completed node, year card included, moves play on to the next node in _nodes
			// order.
			_currentNodeIndex++;

			if (_currentNode != null)
			{
				_currentNode.StartNode();
				
				// While the year card is still pending, the next node starts but scrolling stays
				// locked; OnTouchEnd unlocks it instead.
				if (_yearCard.isActiveAndEnabled && _yearCard.CurrentState != ContentNode.State.Complete)
				{
					return;
				}
			
				// The last node gets no end region and no scroll unlock.
				if (_currentNodeIndex >= _nodes.Length - 1)
				{
					return;
				}
				
				// Node index and region index line up: completing node 0 makes the index 1, so the
				// scroller's end becomes _regions[1], built from the second frame.
				_contentScroller.EndRegion = _regions[_currentNodeIndex];

				TimeDelayedCallback(TRANSITION_TIME, () =>
				{
					_contentScroller.SetInput(true);
				});
			}
		}
		
		private void LerpMusicProgress(int to)
		{
			if (_musicCoroutine != null)
			{
				StopCoroutine(_musicCoroutine);
			}

			// Starting from the parameter's current value lets an interrupted tween carry on
			// smoothly toward the new target.
			float from = _musicEmitter.GetParameter("progress");

			_musicCoroutine = coroutine_LerpMusicProgress(from, to);
			StartCoroutine(_musicCoroutine);
		}
		
		private IEnumerator coroutine_LerpMusicProgress(float from, float to)
		{
			Debug.Log("Lerp music: from " + from + ", to " + to);
			float t = 0;
			
			// Lerps over 1.5 s of LocalDeltaTime, then writes the exact target, because the last
			// step stops short of t = 1.5.
			while (t < 1.5f)
			{
				_musicEmitter.SetParameter("progress", Mathf.Lerp(from, to, t / 1.5f));
				t += LocalDeltaTime;
				yield return null;
			}
			
			_musicEmitter.SetParameter("progress", to);
			yield return null;
		}
		
		private IEnumerator Coroutine_EndLevelAnimation()
		{
			// The white fader fades in over 2 s while input is locked and the music outro runs
			// alongside.
			LevelUI.Instance.SetFaderColor(Color.white);
			_contentScroller.SetInput(false);

			StartCoroutine(coroutine_MusicOutro());

			float time = 0;
			
			while (time < 2f)
			{
				float value = time / 2f;
				LevelUI.Instance.SetFaderAlpha(Easing.Ease(Easing.Type.Linear, 0f, 1f, value));
				time += Time.deltaTime;
				yield return null;
			}
			
			LevelUI.Instance.SetFaderAlpha(1f);

			// After a 0.6 s hold, the camera tween from the outro node's region to the end zoom is
			// given 6 s, the same span as the fader fade-out below.
			yield return new WaitForSeconds(0.6f);
			
			Easing.TweenValue(0, 1, 6f, Easing.Type.SineOut, (t) => 
			{
				LevelCamera.Instance.Lerp(_outroNode.CameraRegion, _endCameraZoom.region, t);
			});

			time = 0;

			while (time < 6f)
			{
				float value = time / 6f;
				LevelUI.Instance.SetFaderAlpha(Easing.Ease(Easing.Type.Linear, 1f, 0f, value));
				time += Time.deltaTime;
				yield return null;
			}
			
			LevelUI.Instance.SetFaderAlpha(0f);

			// The next-level button, hidden since Awake, appears when the fade-out ends; clicking
			// it calls CompleteLevel.
			_nextLevelButton.SetState(NavButtonState.Visible);
		}

		private IEnumerator coroutine_MusicOutro()
		{
			// The music volume parameter fades from 1 to 0 over one second while the kiss sting
			// plays.
			TweenValue(1f, 0f, 1f, Easing.Type.Linear, SetMusicVolume, null);
			_kissStingEmitter.Play();
			yield return null;
		}

		private void SetMusicVolume(float value)
		{
			_musicEmitter.SetParameter("volume", value);
		}
	}
}
