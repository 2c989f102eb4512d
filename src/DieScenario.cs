/*
 * Base for death effects, each given a victim, contact point and velocity.
 */
using UnityEngine;

abstract public class DieScenario : MonoBehaviour {


	abstract public void runScenario (Transform victim, Vector3 contactPos, Vector3 victimVelocity = new Vector3 ());
	


}
