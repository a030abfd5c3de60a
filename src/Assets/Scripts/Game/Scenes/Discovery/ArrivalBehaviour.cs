/*
 * Moves a single scalar toward a target using arrival steering. Each UpdatePosition call turns
 * velocity toward full speed in the target's direction, slowing inside a radius, and then
 * integrates the position with the frame time. Override lets callers jump the position or
 * velocity.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using NaughtyAttributes;

[Serializable]
public class ArrivalBehaviour
{
	float _velocity;
	float _currentPosition;

	[SerializeField] float _acceleration = 0.1f;
	[SerializeField] float _maxVelocity = 1f;
	[SerializeField] float _slowingRadius = 0.1f;

	public float SpeedParameter => _velocity / _maxVelocity;

	public float UpdatePosition(float targetPosition)
	{
		float usedAcceleration = _acceleration;

		float target = (targetPosition - _currentPosition);

		float distanceFromTarget = Mathf.Abs(target);

		if (distanceFromTarget < _slowingRadius)
		{
			// Inside the slowing radius the desired speed scales with distance; for example, max
			// 1, radius 0.1 and distance 0.05 give 0.5. Acceleration also rises to 1 so velocity
			// can follow quickly.
			target = _maxVelocity * (distanceFromTarget / _slowingRadius);
			usedAcceleration = 1f;
		}
		else
		{
			target = _maxVelocity;
		}

		if (targetPosition < _currentPosition)
		{
			target *= -1f;
		}

		//------Apply acceleration from velocity----------
		float offset = target - _velocity;
		// Velocity changes by at most the acceleration on each call, regardless of frame time;
		// only the position step uses deltaTime.
		offset = Mathf.Clamp(offset, -usedAcceleration, usedAcceleration);

		_velocity = Mathf.Clamp(_velocity + offset, -_maxVelocity, _maxVelocity);


		_currentPosition += _velocity * Time.deltaTime;

		return _currentPosition;
	}


	/// <summary>
	/// A null argument leaves the matching value unchanged, and values set here are not clamped to
	/// the maximum velocity.
	/// </summary>
	public void Override(float? position, float? velocity = null)
	{
		if(position != null)
		{
			_currentPosition = position.Value;
		}

		if(velocity != null)
		{
			_velocity = velocity.Value;
		}
	}


}
