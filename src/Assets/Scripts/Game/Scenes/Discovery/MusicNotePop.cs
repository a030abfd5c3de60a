/*
 * Plays a pop effect. The circle scales up, the mask follows after _maskDelay, and the particles
 * play after a further _particleDelay. One particle start lifetime after that, the optional
 * callback runs. Awake sets both sprites to zero scale so nothing shows before a pop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Levels.Shared.Discovery
{
	public class MusicNotePop : AbstractMonoBehaviour
	{
		[SerializeField] SpriteRenderer _circle = null;
		[SerializeField] SpriteMask _mask = null;
		[SerializeField] ParticleSystem _particle = null;

		[Header("Properties")]
		[SerializeField] float _circleTime = 0.5f;
		[SerializeField] float _maskTime = 0.5f;
		[SerializeField] float _maskDelay = 0.1f;
		[SerializeField] float _particleDelay = 0.2f;
		[SerializeField] Vector3 _size = Vector3.one;


		protected override void Awake()
		{
			base.Awake();

			_circle.transform.localScale = Vector3.zero;
			_mask.transform.localScale = Vector3.zero;
		}


		/// <summary>
		/// The parameterless overload appears as an inspector button, so the effect can be tried
		/// without a callback.
		/// </summary>
		[NaughtyAttributes.Button()]
		public void Pop()
		{
			Pop(null);
		}

		public void Pop(System.Action callback = null)
		{
			// Coroutines cannot start on an inactive object, so when inactive nothing plays and
			// the callback never runs.
			if(gameObject.activeInHierarchy)
			{
				StartCoroutine(coroutine_Pop(callback));
			}
		}

		public IEnumerator coroutine_Pop(System.Action callback = null)
		{
			Easing.TweenScale(
				_circle.transform,
				Vector3.zero,
				_size,
				_circleTime,
				Easing.Type.ExpoOut);

			yield return new WaitForSeconds(_maskDelay);


			Easing.TweenScale(
				_mask.transform,
				Vector3.zero,
				_size,
				_maskTime,
				Easing.Type.ExpoOut);


			yield return new WaitForSeconds(_particleDelay);

			_particle.Play();

			// Uses the constant start lifetime, so the callback fires once particles emitted at
			// that moment have expired.
			yield return new WaitForSeconds(_particle.main.startLifetime.constant);
			
			callback?.Invoke();
		}
	}
}
