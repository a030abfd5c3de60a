/*
 * Plays the new-boy panel's two sequences. When its content node starts, the camera eases to a
 * slide region while _florence moves into place. The jigsaw and its outline then rise into view as
 * the camera eases to a puzzle region, the puzzle starts and a small bubble pops in. When the
 * jigsaw completes, its pieces flash, the jigsaw, outline and small bubble shrink away, her bubble
 * pops in and OnPanelComplete is raised.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Levels.End {
	public class EndLevelPanelNewBoy : AbstractMonoBehaviour {
		
		[SerializeField] private CameraRegionComponent _cameraRegionSlide;
		[SerializeField] private CameraRegionComponent _cameraRegionPuzzle;

		[Space( 10f )]
		[SerializeField] private Transform _smallBubble;
		[SerializeField] private Transform _herBubble;
		[SerializeField] private Transform _outline;

		[Space( 10f )]
		[SerializeField] private Puzzles.Jigsaw.JigsawPuzzle _jigsaw;
		
		[SerializeField] private MoveFromTo _florence;
		
		[SerializeField] private AnimationCurve _bubbleCurve;

		public Action OnPanelComplete;
		
		private ContentNode _contentNode;

// -------------------------------------------------------------------------------------------------
		protected override void Start () {
			base.Start();
			
			_contentNode = GetComponent<ContentNode>();
			_contentNode.OnStartEvent += OnContentNodeStart;
			
			// Register for events
			_jigsaw.OnPuzzleCompleteEvent += OnPuzzleComplete;
			
			_smallBubble.gameObject.SetActive( false );
			_jigsaw.gameObject.SetActive( false );
			_outline.gameObject.SetActive( false );
			
			_herBubble.gameObject.SetActive( false );
		}
		
		private void OnContentNodeStart () {
			StartCoroutine( coroutine_IntroAnimation() );
		}

		private void OnPuzzleComplete ( AbstractPuzzle puzzle ) {
			StartCoroutine( coroutine_PuzzleComplete() );
		}
		
		private IEnumerator coroutine_IntroAnimation () {
			// Set up cameras
			CameraRegion start = LevelCamera.Instance.CurrentRegion;
			CameraRegion end = _cameraRegionSlide.region;

			yield return new WaitForSeconds( 1f );

			// This is not awaited and uses the same 2.3 s and ease as the camera tween below, so
			// the character and the camera move together.
			StartCoroutine( _florence.coroutine_Show( 2.3f, Easing.Type.ExpoInOut ) );
			// Zoom to new region
			yield return Easing.TweenValue( 0f, 1f, 2.3f, Easing.Type.ExpoInOut, t => {
				LevelCamera.Instance.Lerp( start, end, t );
			});

			yield return new WaitForSeconds( 0.5f );

			// Set up cameras
			start = LevelCamera.Instance.CurrentRegion;
			end = _cameraRegionPuzzle.region;
			
			// Animate puzzle in
			_outline.gameObject.SetActive( true );
			_jigsaw.gameObject.SetActive( true );

			// Bounds limiting stays off while the jigsaw slides in, and it is turned back on only
			// after StartPuzzle.
			_jigsaw.limitPiecesToBounds = false;

			// Animate location down
			Easing.TweenLocalPosition( _jigsaw.transform, _jigsaw.transform.localPosition + Vector3.down * 0.5f,
				_jigsaw.transform.localPosition, 1f, Easing.Type.QuadOut
			);
			Easing.TweenLocalPosition( _outline.transform, _outline.transform.localPosition + Vector3.down * 0.5f,
				_outline.transform.localPosition, 1f, Easing.Type.QuadOut
			);
			
			yield return new WaitForSeconds( 0.2f );
			
			// Zoom to new location
			yield return Easing.TweenValue( 0f, 1f, 1f, Easing.Type.QuadInOut, t => {
				LevelCamera.Instance.Lerp( start, end, t );
			});
			
			_jigsaw.StartPuzzle();
			_jigsaw.limitPiecesToBounds = true;

			_smallBubble.gameObject.SetActive( true );
			// The authored scale is read before the tween so that the bubble grows from zero to
			// its scene size.
			Vector3 initialSize = _smallBubble.localScale;
			yield return Easing.TweenScale( _smallBubble, Vector3.zero, initialSize, 1f, Easing.Type.QuadOut );
		}

		private IEnumerator coroutine_PuzzleComplete () {
			StartCoroutine( coroutine_FlashPieces( _jigsaw.transform ) );
			
			// Slam the bubbles down
			StartCoroutine( coroutine_HideBubble( _jigsaw.transform, 0.6f ) );
			StartCoroutine( coroutine_HideBubble( _outline, 0.6f ) );
			// Only the 0.3 s small-bubble hide is awaited, so her bubble starts popping in while
			// the jigsaw and outline are still inside their 0.6 s shrink.
			yield return StartCoroutine( coroutine_HideBubble( _smallBubble, 0.3f ) );
			
			// Pop in her bubble
			Vector3 initialSize = _herBubble.localScale;
			_herBubble.gameObject.SetActive( true );
			yield return Easing.TweenScale( _herBubble, Vector3.zero, initialSize, 0.6f, Easing.Type.QuadOut );
			
			if ( OnPanelComplete != null ) {
				OnPanelComplete();
			}
		}

		private IEnumerator coroutine_Flash ( Renderer renderer, float fadeInTime, float fadeOutTIme ) {
			yield return Easing.TweenValue( 0f, 1f, fadeInTime, Easing.Type.Linear, ( t ) => {
				renderer.material.SetFloat( "_FlashValue", t );
			});
	
			renderer.material.color = new Color( renderer.material.color.r, renderer.material.color.g,
				renderer.material.color.b, 1f
			);
	
			yield return Easing.TweenValue( 1f, 0f, fadeOutTIme, Easing.Type.Linear, ( t ) => {
				renderer.material.SetFloat( "_FlashValue", t );
			});
		}
	
		private IEnumerator coroutine_FlashPieces ( Transform transform ) {
			Renderer[] renderers = transform.GetComponentsInChildren<Renderer>();
			foreach ( Renderer renderer in renderers ) {
				// Each renderer flashes in its own coroutine so all pieces flash together, and the
				// 0.7 s wait below matches their fade-out.
				StartCoroutine( coroutine_Flash( renderer, 0f, 0.7f ) );
			}
			
			yield return new WaitForSeconds( 0.7f );
		}
	
		private IEnumerator coroutine_ShowBubble ( Transform bubble, float time ) {
			Vector3 initialSize = bubble.localScale;
			yield return Easing.TweenValue( 0f, 1f, time, Easing.Type.Linear, ( t ) => {
				// LerpUnclamped lets _bubbleCurve values above 1 overshoot the authored scale.
				bubble.localScale = Vector3.LerpUnclamped( Vector3.zero, initialSize, _bubbleCurve.Evaluate( t ) );
			});
		}
	
		private IEnumerator coroutine_HideBubble ( Transform bubble, float time ) {
			Vector3 initialSize = bubble.localScale;
			yield return Easing.TweenValue( 1f, 0f, time, Easing.Type.Linear, ( t ) => {
				bubble.localScale = Vector3.LerpUnclamped( Vector3.zero, initialSize, _bubbleCurve.Evaluate( t ) );
			});
	
			bubble.gameObject.SetActive( false );
			// Scale is restored after deactivation, so the bubble reappears at full size if it is
			// shown again.
			bubble.transform.localScale = initialSize;
		}
	}
}
