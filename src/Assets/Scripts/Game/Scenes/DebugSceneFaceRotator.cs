/*
 * Makes an object wobble around its starting local pose. Each frame, Perlin noise sampled at a
 * random per-axis seed plus the current time offsets its position by up to 0.2 units and its
 * rotation by up to 10 degrees per axis. A click sets a click influence to 1, and Update then
 * moves it with FrameLerp.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DebugSceneFaceRotator : AbstractMonoBehaviour, IPointerClickHandler
{


	Vector3 _position;
	Quaternion _rotation;

	Vector3 _positionSeeds;
	Vector3 _rotationSeeds;

	float _clickInfluence = 0f;

	float ModifiedClickInfluence => Easing.Ease(Easing.Type.SineIn, 0f, 1f, _clickInfluence);

	protected override void Start()
	{
		base.Start();

		_position = transform.localPosition;
		_rotation = transform.localRotation;

		// Seeds are spread over ±1000 so that each axis, and each instance, reads a different part
		// of the noise field.
		_positionSeeds = new Vector3(UnityEngine.Random.Range(-1000.0f, 1000.0f), UnityEngine.Random.Range(-1000.0f, 1000.0f), UnityEngine.Random.Range(-1000.0f, 1000.0f));
		_rotationSeeds = new Vector3(UnityEngine.Random.Range(-1000.0f, 1000.0f), UnityEngine.Random.Range(-1000.0f, 1000.0f), UnityEngine.Random.Range(-1000.0f, 1000.0f));
	}




	protected override void Update()
	{
		base.Update();

		transform.localPosition = _position + GetRandom(_positionSeeds, 0.2f);
		transform.localRotation = _rotation * Quaternion.Euler(GetRandom(_rotationSeeds, 10f));

		_clickInfluence = MathUtils.FrameLerp(_clickInfluence, 0.5f, false);
	}




	Vector3 GetRandom(Vector3 seeds, float range)
	{
		float t = Time.time;
		// Noise of roughly 0..1 is mapped to -range..range; for example, noise 0.75 with range 10
		// gives 5 degrees.
		return new Vector3
		{
			x = Mathf.Lerp(-range, range, Mathf.PerlinNoise(seeds.x + t, seeds.x + t)),
			y = Mathf.Lerp(-range, range, Mathf.PerlinNoise(seeds.y + t, seeds.y + t)),
			z = Mathf.Lerp(-range, range, Mathf.PerlinNoise(seeds.z + t, seeds.z + t)),
		};
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		_clickInfluence = 1f;
	}
}
