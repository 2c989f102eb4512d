using UnityEngine;
using SplineUtilities;

public class SplineAnimatorClosestPoint : MonoBehaviour
{
	public Spline						spline;							// Spline to follow around

	public Transform					target;							// Target we will look to follow along the spline

	public float						offset = 0.0f;

	public WrapMode						wMode = WrapMode.Once;			// How should this object animate down the track
	public int							iterations = 5;
	public float						diff = 0.5f;

	void Update()
	{
		// Does nothing until both a target and a spline are assigned.
		if (!target || !spline)
			return;

		// Finds the spline parameter nearest the target within 0..1, refined over the given
		// iterations. offset then moves the object ahead, so 0.1 places it a tenth of the range
		// beyond that point.
		float newTime = spline.GetClosestPointParam(target.position, iterations, 0f, 1f, 0.01f);

		newTime = SplineUtils.WrapValue(newTime + offset, 0, 1f, wMode);

		transform.position = spline.GetPositionOnSpline(newTime);
		transform.rotation = spline.GetOrientationOnSpline(newTime);
	}
}
