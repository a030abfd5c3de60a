/*
 * Pooled floating note that hovers around a target transform plus an offset. Setup must run before
 * Update uses the target and the shared note list, and it also resets a reused instance. Each
 * frame the child bobs, boid rules nudge the offset away from nearby notes and back inside a box
 * around the target, and the note eases toward that point. On touch it hides, plays a pop, and
 * recycles itself to the object pool once the pop finishes.
 */
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;
using System;

namespace Levels.Shared.Discovery
{
	public class MusicNote : AbstractMonoBehaviour
	{
		const float HIDE_TIME = 0.2f;
		const float POSITION_SMOOTHING = 2.5f;

		[SerializeField] Touchable _touchable = null;
		[SerializeField] Transform _floatingChild = null;
		[SerializeField] MusicNotePop _pop = null;

		Vector3 _floatingChildPosition;

		Easing.Type HIDE_EASE = Easing.Type.ExpoOut;

		bool _hidden = false;


		public NoteAction OnTap;

		Transform _targetTransform = null;
		Vector3 _offset;

		/// <summary>
		/// Point the note steers toward; _offset is what the boid step changes, not the target
		/// itself.
		/// </summary>
		Vector3 TargetPosition => _targetTransform.position + _offset;


		float _startTime;
		float _randomFloatOffset;

		Vector3 _initialSize;
        Vector2 _velocity = Vector2.zero;
        float _smoothing;

		List<MusicNote> _notes;
		Vector3 _boundsSize;
		float _distance;


		protected override void Awake()
		{
			base.Awake();

			_touchable.OnTouchBeginEvent += OnTouchBegin;
			_floatingChildPosition = _floatingChild.localPosition;
			_initialSize = _floatingChild.localScale;

			_spriteRenderers = GetComponentsInChildren<SpriteRenderer>(true);

		}


		protected override void Update()
		{
			base.Update();

			if(_hidden)
			{
				return;
			}

			// Order matters: the offset is adjusted first, so the position lerp follows this
			// frame's target.
			UpdateFloatingChild();
            UpdateBoidPosition();
			UpdatePosition();
		}



		internal void Setup(Transform targetTransform, Vector3 offset, List<MusicNote> notes, Vector3 boundsSize, float distance)
		{
			_targetTransform = targetTransform;
			_offset = offset;

			_notes = notes;
			_boundsSize = boundsSize;

			_startTime = Time.time;
			_randomFloatOffset = UnityEngine.Random.value;

			_distance = distance;

			// Restores the scale and the hidden flag, because Hide shrank the child to zero and
			// pooled instances are reused.
			_floatingChild.localScale = _initialSize;
			_hidden = false;

			AnimateIn();
			FadeIn();
		}

        void UpdateBoidPosition()
        {
        	// Damps the previous velocity by about 5 × frame time each frame, so pushes fade once
        	// their cause is gone.
        	_velocity -= _velocity * Time.deltaTime * 5f;

			//------seperate----------------------------------------------------
            Vector2 seperate = Vector2.zero;
			int seperationCount = 0;

            foreach(MusicNote n in _notes)
            {
				// Entries may be destroyed or null, so they are skipped rather than read.
				if(n == null)
				{
					continue;
				}

				if(n.gameObject == null)
				{
					continue;
				}

                if (n.gameObject.activeSelf)
                {
                    float distanceBetween = Vector2.Distance(TargetPosition, n.TargetPosition);

                    // The zero-distance case excludes this note itself, and only neighbours closer
                    // than 0.3 push back.
                    if (distanceBetween > 0 && distanceBetween < 0.3f) 
                    {

						Vector2 avoid = TargetPosition - n.TargetPosition;

						avoid = avoid.normalized;
						// Dividing the unit vector by the distance makes closer notes push harder;
						// for example, 0.1 apart gives a push of 10, which is then averaged and
						// doubled.
						avoid /= distanceBetween;
						seperate += avoid;
						seperationCount++;
					}
				}
            }


			if (seperationCount > 0)
			{
				seperate /= seperationCount;
				_velocity += seperate * 2f;
			}

			//------clamp in bounds---------------------------------------------
			Vector2 clamp = Vector2.zero;

			float maxY = _targetTransform.position.x + _boundsSize.x * 0.5f;
			float minY = _targetTransform.position.x - _boundsSize.x * 0.5f;
			
			float maxX = _targetTransform.position.y + _boundsSize.y * 0.5f;
			float minX = _targetTransform.position.y - _boundsSize.y * 0.5f;
			
			// The box is centred on the target transform and sized by _boundsSize; the push grows
			// with the overshoot and is scaled by 1.5.
			if(TargetPosition.x > maxY)
			{
				clamp += Vector2.left * (TargetPosition.x - maxY);
			}

			if(TargetPosition.x < minY)
			{
				clamp += Vector2.right * (minY - TargetPosition.x);
			}

			if(TargetPosition.y > maxX)
			{
				clamp += Vector2.down * (TargetPosition.y - maxX);
			}

			if(TargetPosition.y < minX)
			{
				clamp += Vector2.up * (minX - TargetPosition.y);
			}
			
            _velocity += clamp * 1.5f;

			//------clamp velocity----------------
			if(_velocity.magnitude > 0.05f)
			{
				// Speed is capped at 0.05 units per second before being added to the offset.
				_velocity = _velocity.normalized * 0.05f;
			}

			//------draw boid viz----------------
			Debug.DrawLine(transform.position, transform.position + (Vector3)seperate + (Vector3)clamp, Color.cyan);


			//------apply boid position-----------
            _offset += (Vector3)_velocity * Time.deltaTime;
        }


		void UpdateFloatingChild()
		{
			_floatingChild.SetLocalPosition(
				_floatingChildPosition.x + Mathf.Sin(_startTime + _randomFloatOffset + Time.time * 1f) * 0.03f,
				_floatingChildPosition.y + Mathf.Sin(_startTime + Time.time * 1f) * 0.03f);
		}



		void AnimateIn()
		{
			// Starts the note _distance to the right of its target, and _smoothing ramps from 0 to
			// 2.5 over 2 s, so the glide in begins slowly.
			transform.position = TargetPosition + (Vector3.right * _distance);


			Easing.TweenValue(
				0f,
				POSITION_SMOOTHING,
				2f,
				Easing.Type.Linear,
				(t) => 
				{
					_smoothing = t;
				});
		}


		SpriteRenderer[] _spriteRenderers;

		void FadeIn()
		{
			if(_spriteRenderers == null)
			{
				// The renderers are fetched here only if Awake has not already cached them.
				_spriteRenderers = GetComponentsInChildren<SpriteRenderer>(true);
			}

			foreach(SpriteRenderer rend in _spriteRenderers)
			{
				Easing.TweenValue(
					0f,
					1f,
					1f,
					Easing.Type.Linear,
					(t) => 
					{
						rend.color = rend.color.ToAlpha(t);
					});
			}
		}


		void UpdatePosition()
		{
			transform.position = Vector3.Lerp(transform.position, TargetPosition, Time.deltaTime * _smoothing);
		}

		void OnTouchBegin(TouchInfo touch)
		{
			// Touches on a note that is already hiding are ignored, so OnTap fires at most once
			// per Setup.
			if(_hidden)
			{
				return;
			}

			Hide();

			if(OnTap != null)
			{
				OnTap(this);
			}
		}

		internal void Hide()
		{
			// Set first so Update stops moving the note and further touches are ignored while it
			// pops.
			_hidden = true;

			_pop.Pop(() =>
			{
				// Recycling waits for the pop's callback, which only runs if the pop object is
				// active when Pop is called.
				ObjectPool.Recycle(this);
			});


			Easing.TweenScale(
				_floatingChild,
				_initialSize,
				Vector3.zero,
				HIDE_TIME,
				HIDE_EASE);
		}

		public delegate void NoteAction(MusicNote note);
	}
}
