/*
 * Eases the camera's local rotation toward the device tilt each frame. Full x tilt gives 10
 * degrees of yaw; y tilt gives ±2 degrees of pitch, minus 1.
 */
using UnityEngine;

public class AccelerometerCamera : MonoBehaviour {
	
	private float maxHAngle = 10f;
	private float maxVAngle = 2f;
	
	void Update () {
		float yaw = Input.acceleration.x * maxHAngle;
		float pitch = Input.acceleration.y * maxVAngle - 1f;
		
		transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.Euler(pitch, yaw, 0), Time.deltaTime * 2f);
	}
}
