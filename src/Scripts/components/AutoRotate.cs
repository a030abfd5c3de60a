/*
 * Spins the object about axis at rotateRate degrees per second, starting from its rotation at
 * Awake. The elapsed time is rounded down to whole 1/fps steps, so with fps 60 the angle advances
 * in discrete ticks rather than smoothly.
 */
using UnityEngine;

public class AutoRotate : AbstractMonoBehaviour
{
	private Vector3 initialRotation;
	
	public float rotateRate = 1f;
	public Vector3 axis = Vector3.forward;
	public float fps = 60f;
	
	void Awake ()
	{
		initialRotation = transform.localEulerAngles;
	}

	void Update ()
	{
		float time = Mathf.Floor(Time.timeSinceLevelLoad * fps) / fps; 
		transform.localEulerAngles = initialRotation + (axis * rotateRate * time);
	}
}
