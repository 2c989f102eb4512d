using UnityEngine;

/// <summary>
/// The crash dummy left when a mine cart crashes: every body in it is let go with the cart's
/// velocity.
/// </summary>
public class DynamicCrashedObj : MonoBehaviour
{
	public void setStartVelocity(Vector3 v)
	{
		foreach (Rigidbody rb in GetComponentsInChildren<Rigidbody>())
		{
			rb.isKinematic = false;
			rb.velocity = v;
		}
	}
}
