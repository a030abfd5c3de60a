/*
 * Image layer of a dots puzzle, drawn by a SpriteRenderer whose material exposes opacity floats
 * for colour, dots and numbers. On puzzle completion it tweens the numbers opacity first and the
 * colour opacity second, and the second tween starts only after the first ends. OnValidate writes
 * the dots sprite's texture into the shared material, which affects every renderer using that
 * material.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Puzzles.Dots {
    [RequireComponent(typeof(SpriteRenderer))]
	public class DotsPuzzleImageLayer : AbstractDotsPuzzleLayer {

        private const string COLOR_OPACITY_PROPERTY_NAME = "_ColorOpacity";
        private const string DOTS_OPACITY_PROPERTY_NAME = "_DotsOpacity";
        private const string NUMBERS_OPACITY_PROPERTY_NAME = "_NumbersOpacity";
        private const string DOTS_TEXTURE_PROPERTY_NAME = "_Dots";

        public Sprite dotsSprite;
        private SpriteRenderer _renderer;

        protected override void Awake() {
            base.Awake();
            _renderer = GetComponent<SpriteRenderer>();
        }

        protected override void OnPuzzleComplete( AbstractPuzzle puzzle ) {
            base.OnPuzzleComplete( puzzle );
            StartCoroutine( Coroutine_Transition() );
        }

        private IEnumerator Coroutine_Transition() {
            // The numbers fade away before the colour fades in; each yield waits for its tween to
            // finish.
            yield return Easing.tweenValue_cr( 1 , 0f , 1 , Easing.Type.Linear , SetNumbersOpacity );
            yield return Easing.tweenValue_cr( 0 , 1f , 1 , Easing.Type.Linear , SetColorOpacity );
        }

        private void SetColorOpacity( float t ) {
            // Accessing .material gives this renderer its own material instance, so the runtime
            // fades do not alter the shared material that OnValidate edits.
            _renderer.material.SetFloat(COLOR_OPACITY_PROPERTY_NAME,t);
        }

        private void SetDotsOpacity( float t ) {
            _renderer.material.SetFloat(DOTS_OPACITY_PROPERTY_NAME,t);
        }

        private void SetNumbersOpacity( float t ) {
            _renderer.material.SetFloat(NUMBERS_OPACITY_PROPERTY_NAME,t);
        }

        protected virtual void OnValidate() {
            _renderer = GetComponent<SpriteRenderer>();
            if( dotsSprite != null ) {
                _renderer.sharedMaterial.SetTexture(DOTS_TEXTURE_PROPERTY_NAME,dotsSprite.texture);
            }
        }

    }// End Script
}// End Namespace
