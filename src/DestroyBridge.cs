using UnityEngine;
using System.Collections;

/// <summary>
/// A bridge that gives way under the player: delay seconds after he steps on it (its trigger)
/// every piece of it with a body falls.
/// </summary>
public class DestroyBridge : MonoBehaviour
{
	public float delay = 0.3f;
	private bool done;

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player" && !done)
		{
			done = true;
			StartCoroutine("collapse");
		}
	}

	IEnumerator collapse()
	{
		yield return new WaitForSeconds(delay);
		foreach (Rigidbody rb in GetComponentsInChildren<Rigidbody>())
		{
			rb.isKinematic = false;
			rb.useGravity = true;
		}
	}
}
