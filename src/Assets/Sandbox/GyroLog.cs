/*
 * Turns on the gyroscope at start, then each frame rewrites the attached Text with the gyro's
 * attitude angles, gravity, user acceleration and rotation rate.
 */
using UnityEngine;
using UnityEngine.UI;

public class GyroLog : AbstractMonoBehaviour {
	protected override void Start() {
		base.Start();
		Input.gyro.enabled = true;
	}

	protected override void Update() {
		base.Update();
		GetComponent<Text>().text = "Attitude " + Input.gyro.attitude.eulerAngles
			+ "\nGravity " + Input.gyro.gravity
			+ "\nUser acceleration " + Input.gyro.userAcceleration
			+ "\nRotation rate " + Input.gyro.rotationRate;
	}
}
