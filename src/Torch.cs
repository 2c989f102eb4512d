/*
 * Flickers the light on the child named "Point light", giving it a random intensity between from
 * and to every 0.1 seconds.
 */
using UnityEngine;
using System.Collections;

public class Torch : MonoBehaviour {
	public float		from = 1f;
	public float		to = 1.2f;
	private Light		light;

	// Use this for initialization
	void Start () {
		light = transform.FindChild("Point light").GetComponent<Light>();
		StartCoroutine("lightBlink");
	}

	IEnumerator lightBlink()
	{
		while(true)
		{
			var newInt = Random.Range(from, to);
			Debug.Log(newInt);
			light.intensity = newInt;
			yield return new WaitForSeconds(0.1f);
		}
	}
}
