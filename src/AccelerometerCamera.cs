using UnityEngine;

public class AccelerometerCamera : MonoBehaviour {
	
	private float maxHAngle = 10f;
	private float maxVAngle = 2f;
	
	void Update () {
		float xr = Input.acceleration.x * maxHAngle;
		// Tilt is mapped to at most 10° yaw and 2° pitch, with pitch shifted by −1°, and the
		// camera eases toward it at a rate of 2 per second.
		float yr = Input.acceleration.y * maxVAngle - 1f;
		
		transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.Euler(yr, xr, 0), Time.deltaTime * 2f);
	}
}
