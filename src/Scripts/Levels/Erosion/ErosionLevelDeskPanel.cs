/*
 * Turns clock input into a timeline that cross-fades a sequence of frames. Each clock change adds
 * delta times _speed to a value clamped to 0–5. Every Update maps that value to a progress of 0–1
 * and sets each frame's alpha. When progress reaches 1, the clock is locked, the fader fades in
 * and the next button appears a second later; pressing it completes the content node.
 */
using System;
using Levels.Minigames.AnalogClock;
using UnityEngine;

namespace Levels.Erosion {
	[RequireComponent( typeof( ContentNode ) )]
	public class ErosionLevelDeskPanel : AbstractMonoBehaviour {
		
		private const float TOTAL_TIMELINE_VALUE = 5f;
		
		[Space(10f)]
		[SerializeField] private float _speed = 0.5f;
		
		[Space(10f)]
		[SerializeField] private AnalogClockMinigame _clock;
		[SerializeField] private SpriteRenderer _fader;
		[SerializeField] private SpriteRenderer[] _frames;
		[SerializeField] private NavButton _nextButton;
		
		private bool _isComplete;
		private float _timelineValue;

		private ContentNode _contentNode;
		
// -------------------------------------------------------------------------------------------------
		protected override void Start () {
			base.Start();
			
			_contentNode = GetComponent<ContentNode>();
			
			_clock.OnChangedEvent += OnClockChange;
			
			_nextButton.OnClickEvent += OnNextButtonPressed;
			_nextButton.SetStateImmediate( NavButtonState.Hidden );
			
			SetFaderAlpha( 0f );
		}

		protected override void Update () {
			base.Update();
			
			HandleClockInput();
		}

		private void HandleClockInput () {
			// Each frame's fade windows span 60% of one frame's slice of progress and are centred
			// on the slice's edges.
			float wobbleRatio = 0.6f;
			if ( _isComplete ) return;
			
			float progress = Mathf.Clamp01( _timelineValue / TOTAL_TIMELINE_VALUE );
			if ( progress >= 1f ) {
				_isComplete = true;
				_clock.SetInteractable( false );
				TweenValue( 1f, t => {
					SetFaderAlpha( t );
				});
				TimeDelayedCallback( 1f, () => {
					_nextButton.SetState( NavButtonState.Visible );
				});
				return;
			}
			
			// Scene transition is 0-1
			// With 3 frames, for example, each frame is a third of that range,
			// So 0.3-0.6 for the middle frame
			float animSceneWidth = 1f / _frames.Length;
			float wobbleRange = animSceneWidth * wobbleRatio;
			float wobbleHalfRange = wobbleRange * 0.5f;
			
			// Only frames within one index of this are faded. With three frames, progress 0.4
			// gives index 0, so frame 2 keeps the zero alpha set just below.
			int currentFrameIndex = (int)Mathf.Lerp( 0f, _frames.Length - 1, progress );
			// Reset all sprites
			for ( int i = 0; i < _frames.Length; i++ ) {
				SetSpriteAlpha( _frames[i], 0f );
			}
			// Show any on screen
			for ( int i = 0; i < _frames.Length; i++ ) {
				if ( i < currentFrameIndex - 1 || i > currentFrameIndex + 1 ) continue;
				
				float targetAlpha = 0f;
				// With three frames at progress 0.5, frame 1 spans 0.333–0.667 and its windows are
				// 0.233–0.433 and 0.567–0.767, so it is fully shown. Frame 0 is past its end
				// window and frame 2 is before its start window, so both sit at alpha 0.
				MinMax frameMinMax = new MinMax( animSceneWidth * i, animSceneWidth * (i + 1) );
				MinMax startWobble = new MinMax( frameMinMax.min - wobbleHalfRange, frameMinMax.min + wobbleHalfRange ); 
				// A frame's end window is the same range as the next frame's start window, so one
				// frame fades out while the next fades in.
				MinMax endWobble = new MinMax( frameMinMax.max - wobbleHalfRange, frameMinMax.max + wobbleHalfRange ); 
				MinMax wobbleMinMax = new MinMax( startWobble.min, endWobble.max );
				
				// Alphas for first and last frames
				float firstFrameAlpha = 0f;
				float lastFrameAlpha = 0f;
				// The first frame stays fully shown before its fade-out, and the last frame stays
				// shown after its final window.
				if ( i == 0 ) {
					firstFrameAlpha = 1f;
				}
				if ( i == _frames.Length - 1 ) {
					lastFrameAlpha = 1f;
				}
				
				// Fade sprite
				if ( progress < startWobble.min ) {
					// Before in range, keep initial value
					targetAlpha = firstFrameAlpha;
				} else if ( progress > endWobble.max ) {
					// After out of range, target last value
					targetAlpha = lastFrameAlpha;
				} else if ( startWobble.Contains( progress ) ) {
					// In start wobble range, lerp alpha
					targetAlpha = Mathf.Lerp( firstFrameAlpha, 1f, startWobble.GetPercentage( progress ) );
				} else if ( endWobble.Contains( progress ) ) {
					// In end wobble, lerp alpha
					targetAlpha = Mathf.Lerp( 1f, lastFrameAlpha, endWobble.GetPercentage( progress ) );
				} else {
					// Between start and end
					targetAlpha = 1f;
				}
				// Set alpha
				SetSpriteAlpha( _frames[i], targetAlpha );
			}
		}

		private void SetFaderAlpha ( float alpha ) {
			// This writes a white tint, so any colour set on the renderer in the scene is
			// replaced.
			_fader.color = new Color( 1f, 1f, 1f, alpha );
		}

		private void SetSpriteAlpha ( SpriteRenderer spriteRenderer, float alpha ) {
			spriteRenderer.color = new Color( 1f, 1f, 1f, alpha );
		}
		
		private void OnClockChange ( float delta ) {
			if ( _isComplete ) return;
			
			_timelineValue += delta * _speed;
			// Clamping at 0 stops the timeline going below the first frame when the clock is
			// turned back.
			_timelineValue = Mathf.Clamp( _timelineValue, 0, TOTAL_TIMELINE_VALUE );
		}
		
		private void OnNextButtonPressed () {
			_contentNode.CompleteNode();
		}
	}
}
