/*
 * Base class with an empty virtual TurnOn, taking an optional collider and checkpoint flag, for
 * subclasses to override.
 */
using UnityEngine;

public class ObjActivator : MonoBehaviour {
	public virtual void TurnOn(Collider other = null, bool fromCheckpoint = false) {}
}
