/*
 * Moves this object's local pose between two hidden marker transforms and can fade a sprite in or
 * out with the same progress. Start snaps the object to the start marker. coroutine_Show returns a
 * tween that a caller must run, as EndLevelPanelNewBoy does with StartCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using Puzzles.Photo;
using UnityEngine;

namespace Levels.End {
	public class MoveFromTo : AbstractMonoBehaviour {

		public enum FadeDirection {
			None,
			In,
			Out
		}

		[SerializeField, HideInInspector] private Transform _startTransform;
		[SerializeField, HideInInspector] private Transform _endTransform;
		[SerializeField] private FadeDirection _fade = FadeDirection.None;
		[SerializeField] private SpriteRenderer _sprite;

// -------------------------------------------------------------------------------------------------
		protected override void Start () {
			base.Start();

			if ( _fade == FadeDirection.In ) {
				// A fade-in starts at alpha 0, which matches the value LerpStartToEnd sets at t =
				// 0.
				_sprite.color = _sprite.color.ToAlpha( 0f );
			}
			
			SetPolaroidTransform( _startTransform );
		}

		public IEnumerator coroutine_Show ( float time, Easing.Type ease ) {
			return Easing.tweenValue_cr( 0f, 1f, time, ease, LerpStartToEnd );
		}

		private void LerpStartToEnd ( float t ) {
			LerpPolaroidTransform( _startTransform, _endTransform, t );
			if ( _sprite == null ) {
				return;
			}
			
			if ( _fade == FadeDirection.In ) {
				_sprite.color = _sprite.color.ToAlpha( t );
			} else if ( _fade == FadeDirection.Out ) {
				_sprite.color = _sprite.color.ToAlpha( 1 - t );
			}
		}

		private void SetPolaroidTransform ( Transform target ) {
			transform.localPosition = target.localPosition;
			transform.localRotation = target.localRotation;
			transform.localScale = target.localScale;
		}

		private void LerpPolaroidTransform ( Transform start, Transform end, float t ) {
			// Unclamped lerps let eases that overshoot 1 carry the pose past the end marker.
			transform.localPosition = Vector3.LerpUnclamped( start.localPosition, end.localPosition, t );
			transform.localRotation = Quaternion.LerpUnclamped( start.localRotation, end.localRotation, t );
			transform.localScale = Vector3.LerpUnclamped( start.localScale, end.localScale, t );
		}
	}
}
