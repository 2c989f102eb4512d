/*
 * Sets the animator's "Start" bool, either in Start when playOnStart is set or whenever startAnim
 * is called.
 */
using UnityEngine;

public class SceneAnimObj : MonoBehaviour {
	public Animator anim;
	public bool playOnStart = false;

	void Start()
	{
		if (playOnStart)
			startAnim();
	}

	public void startAnim()
	{
		anim.SetBool ("Start", true);
	}
}
