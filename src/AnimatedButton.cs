/*
 * Base for UI buttons that animate in and out through show and hide.
 */
using UnityEngine;

public abstract class AnimatedButton : MonoBehaviour {
	public abstract void show();
	public abstract void hide();
}
