using UnityEngine;

/// <summary>
/// The bubbles made where the player dives: they follow him for lifeTime seconds and go.
/// </summary>
public class Bubbles : MonoBehaviour
{
	public float lifeTime = 3f;
	private Rigidbody target;

	public void setTarget(Rigidbody rb)
	{
		target = rb;
		Destroy(gameObject, lifeTime);
	}

	void LateUpdate()
	{
		if (target != null) transform.position = target.position;
	}
}
