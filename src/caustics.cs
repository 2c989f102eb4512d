using UnityEngine;

/// <summary>
/// This script creates a caustics effect in Unity, through animating the projector texture using
/// the texture frames attached to the gameObject it is placed upon.
/// </summary>

public class Caustics : MonoBehaviour {
	
	public Texture2D[] frames;
	private int frameIndex;
	private Projector projector;
	public float fps = 30f;
	
	// Use this for initialization
	void Start () {
		projector = GetComponent<Projector>();	
		// Called once directly so the first texture shows now, not after 1/fps.
		NextFrame();
		// At fps 30, each frame lasts about 0.033 s.
		InvokeRepeating("NextFrame", 1/fps, 1/fps);
}
	
	void NextFrame() {
		projector.material.SetTexture("_ShadowTex", frames[frameIndex]);
		// Wraps to 0 after the last frame; frames must not be empty.
		frameIndex = (frameIndex + 1) % frames.Length;
	}

}
