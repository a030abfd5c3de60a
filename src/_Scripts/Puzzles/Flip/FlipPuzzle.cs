/*
 * Two-flap flip puzzle. The player solves the manual flap, and a coroutine turns the automatic
 * side 180 degrees about Y. StartPuzzle can flip the automatic side first, after two seconds, and
 * in every case enables manual input two seconds after it is called. On completion input is
 * locked, and the automatic side is flipped after three seconds if no flip has been started yet.
 * The interaction event fires once, the first time the manual flap's rotation exceeds 50 in either
 * direction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Puzzles.Flip {
    public class FlipPuzzle : AbstractPuzzle {

        public enum Side { Manual , Automatic }
        private const float ROTATION_THRESHOLD = 50f;

        public Action OnPuzzleInteractedEvent;

        public Action OnManualFlipped;
        public Action OnAutomaticFlipped;

        [SerializeField] private FlipPuzzleFlap _manualSide;
        [SerializeField] private Transform _automaticSide;

        private bool _hasInteracted;
        private bool _hasFlippedAutomaticSide;
        public Side FirstSide { get; private set; }

        public override bool IsSolved {
            get {
                return _manualSide.IsSolved;
            }
        }

        protected override void Start() {
            // Input stays off until StartPuzzle's delayed callback enables it.
            _manualSide.InputEnabled = false;   
        }

        protected override void Update() {
            base.Update();
            if( !_hasInteracted ) {
                // Abs covers both directions: -60 counts, -40 does not.
                if( Mathf.Abs(_manualSide.Rotation) > ROTATION_THRESHOLD ) {
                    _hasInteracted = true;
                    if( OnPuzzleInteractedEvent != null ) {
                        OnPuzzleInteractedEvent();
                    }
                }
            }
        }

        public void StartPuzzle( Side first ) {
            if( first == Side.Automatic ) {
                StartCoroutine(coroutine_RotateSideAutomatically(_automaticSide,2f));
            }
            FirstSide = first;
            TimeDelayedCallback(2f,()=>{
                _manualSide.InputEnabled = true;
            });
        }

        protected override void OnPuzzleComplete() {
            base.OnPuzzleComplete();
            _manualSide.InputEnabled= false;
            if( !_hasFlippedAutomaticSide ) {
                StartCoroutine(coroutine_RotateSideAutomatically(_automaticSide,3f));
            }
            if( OnManualFlipped != null ) {
                OnManualFlipped();
            }
        }

        private IEnumerator coroutine_RotateSideAutomatically( Transform side , float delay ) {
            // The flag is set before the delay, so OnPuzzleComplete will not queue a second flip
            // while this one is still waiting.
            _hasFlippedAutomaticSide=true;
            yield return new WaitForSeconds(delay);
            // Tweens from identity to -180 degrees about Y over two seconds; the start rotation is
            // fixed, not read from the transform.
            yield return Easing.TweenLocalRotation( side , Quaternion.Euler(0f,0f,0f) , Quaternion.Euler(0,-180,0) , 2f , Easing.Type.QuadOut );
            if( OnAutomaticFlipped != null ) {
                OnAutomaticFlipped();
            }
        }
    }
}
