using UnityEngine;

/// <summary>
/// A rope made of Rope segments, its children in order from the anchor, each jointed to the one
/// before. The player swings on it, or with isSlide slides down along it to its lower end. It can
/// break off its anchor at the first catch (breakInStart) or at any segment (breakByIndex); the
/// player keeps his grip and falls with it, and once he lets go the fallen part is no rope any
/// more. After a release it is not ready again for a second; with canCatch false it can't be caught.
/// </summary>
public class RopeLine : MonoBehaviour
{
	public bool canCatch = true;
	public bool breakInStart;
	public bool isSlide;
	public float slideSpeed = 10f;

	private Rope[] segments;
	private bool ready = true;
	private int brokenAt = -1; // the first fallen segment
	private Player slider;
	private Vector3 top, bottom; // the slide's ends
	private Vector3 slideOffset; // from the rope line to the player, kept while sliding

	void Awake()
	{
		segments = GetComponentsInChildren<Rope>();
		foreach (Rope r in segments)
			r.setSlide(isSlide);
	}

	public bool isRopeReady()
	{
		return canCatch && ready;
	}

	public void uncatch()
	{
		if (brokenAt >= 0)
		{
			for (int i = brokenAt; i < segments.Length; i++)
				segments[i].makeMeNotRope();
			return;
		}
		ready = false;
		Invoke("setReady", 1f);
	}

	void setReady()
	{
		ready = true;
	}

	public void breakInTarget()
	{
		breakInStart = false;
		breakByIndex(0);
	}

	// The segment loses its joints, so it falls with every segment after it.
	public void breakByIndex(int segment)
	{
		foreach (Joint j in segments[segment].GetComponents<Joint>())
			Destroy(j);
		if (brokenAt < 0 || segment < brokenAt) brokenAt = segment;
	}

	public void startPlayerSlide(Player p)
	{
		if (slider != null) return;
		Vector3 a = segments[0].transform.position, b = segments[segments.Length - 1].transform.position;
		top = a.y >= b.y ? a : b;
		bottom = a.y >= b.y ? b : a;
		slider = p;
		slideOffset = p.transform.position - Vector3.Lerp(top, bottom, lineParam(p.transform.position));
		p.reverce = bottom.z < top.z;
		p.rigidbody.useGravity = false;
		p.setRopeSlideOn();
	}

	// Called whenever the player leaves a segment: the slide ends only off the rope's ends.
	public void stopPlayerSlide()
	{
		if (slider == null) return;
		float t = lineParam(slider.transform.position - slideOffset);
		if (t < 0f || t >= 1f) endSlide();
	}

	void endSlide()
	{
		slider.rigidbody.useGravity = true;
		slider.setRopeSlideOff();
		slider = null;
	}

	// Carries the player down the line at slideSpeed; he leaves its lower end with that speed.
	void FixedUpdate()
	{
		if (slider == null) return;
		float t = lineParam(slider.transform.position - slideOffset);
		if (t < 0f || t >= 1f || slider.isDie)
		{
			endSlide();
			return;
		}
		slider.transform.position = Vector3.Lerp(top, bottom, t) + slideOffset;
		slider.rigidbody.velocity = (bottom - top).normalized * slideSpeed;
	}

	// Where pos lies along the slide, from 0 at the top to 1 at the bottom.
	float lineParam(Vector3 pos)
	{
		return Vector3.Dot(pos - top, bottom - top) / (bottom - top).sqrMagnitude;
	}
}
