/*
 * Pulls the rigidbody toward the nearest point of the spline on every physics step, in place of
 * Unity's own gravity, which Start switches off.
 */
using UnityEngine;
using SplineUtilities;

public class SplineGravitySimulator : MonoBehaviour
{
	public Spline						spline;							// Spline to follow around

	public float						gravityConstant = 9.81f;		// Strength of Gravity

	public int							iterations = 5;

	void Start()
	{
		rigidbody.useGravity = false;
	}

	void FixedUpdate()
	{
		if (!rigidbody || !spline)
			return;

		float newTime = spline.GetClosestPointParam(rigidbody.position, iterations, 0f, 1f, 0.01f);
		Vector3 point = spline.GetPositionOnSpline(newTime);
		Vector3 dir = point - rigidbody.position;
		// dir scaled by |dir|^-3 has length 1/|dir|^2, so the pull falls off with the square of
		// distance; at distance 2, with the default constant and mass 1, the force is about 2.45.
		Vector3 gravity = dir * Mathf.Pow(dir.magnitude, -3) * gravityConstant * rigidbody.mass;

		rigidbody.AddForce(gravity);
	}
}
