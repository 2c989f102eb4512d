/*
 * Builds a chain of jointed links between from and to, then lets the from end slide along its
 * joint's linear limit. Start builds the chain unless created is already set. Then moveRope shifts
 * from and the links to one end of the limit and records that spot as defPos. catched stops any
 * return and can detach the to end. uncatch damps the links, marks the rope not ready for a
 * second, and, unless the position is Free, slides from back to defPos.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class ChainRope : MonoBehaviour
{
	public Transform from;
	public Transform to;
	public Transform chain1;
	public Transform chain2;
	public bool retunToStart = true;
	public bool isBroke;
	public RelativePosition relativePositionSlideRope;
	/// <summary>
	/// Serialized so that a rope already built in the editor is not rebuilt at Start.
	/// </summary>
	[SerializeField]
	public bool created;
	private bool ready = true;
	private Vector3 defPos;
	private int countOfPieces;
	private float step;
	private Vector3 newScale;
	private List<Transform> chains;
	private void Start()
	{
		if (to != null && !created)
		{
			this.createChainRope();
		}
		this.moveRope();
	}
	private void moveRope()
	{
		string relativePosition = this.relativePositionSlideRope.ToString();
		ConfigurableJoint joint = from.GetComponent<ConfigurableJoint>();
		float offset = 0f;
		if (joint != null)
		{
			// Start shifts from by minus the limit, End by plus it, and other values not at all:
			// with limit 4, from at z 10 goes to 6 for Start.
			switch (relativePosition)
			{
			case "Start":
				offset = -joint.linearLimit.limit;
				break;
			case "End":
				offset = joint.linearLimit.limit;
				break;
			}
		}
		if (offset != 0f)
		{
			Vector3 position = from.position;
			position.z += offset;
			from.position = position;
			if (this.chains != null)
			{
				foreach (Transform current in this.chains)
				{
					position = current.position;
					position.z += offset;
					current.position = position;
				}
			}
		}
		this.defPos = from.position;
	}
	public void catched()
	{
		base.StopCoroutine("returnToStartCor");
		if (this.isBroke)
		{
			ConfigurableJoint joint = to.GetComponent<ConfigurableJoint>();
			UnityEngine.Object.Destroy(joint);
		}
	}
	public bool isRopeReady()
	{
		return this.ready;
	}
	public void uncatch()
	{
		base.StartCoroutine("stopMove");
		if (this.retunToStart && this.relativePositionSlideRope.ToString() != "Free")
		{
			base.StartCoroutine("returnToStartCor");
		}
		this.ready = false;
	}
	/// <summary>
	/// The lerp factor grows from 0 to 1 while being applied to the current position, so the motion
	/// speeds up toward defPos; the loop stops after 2 s.
	/// </summary>
	private IEnumerator returnToStartCor()
	{
		float startTime = Time.time;
		float dur = 2f;
		while (Time.time < startTime + dur)
		{
			float delta = (Time.time - startTime) / dur;
			from.position = Vector3.Lerp(from.position, this.defPos, delta);
			yield return new WaitForEndOfFrame();
		}
		yield break;
	}
	/// <summary>
	/// Sets drag 1 on every active child body and 5 on the last one, marks the rope ready after 1
	/// s, and clears drag 2 s later.
	/// </summary>
	private IEnumerator stopMove()
	{
		Transform lastrigid = null;
		for (int i = 0; i < base.transform.childCount; i++)
		{
			Transform child = base.transform.GetChild(i);
			if (child.gameObject.activeSelf && child.rigidbody != null)
			{
				lastrigid = child;
				lastrigid.rigidbody.drag = 1f;
			}
		}
		lastrigid.rigidbody.drag = 5f;
		yield return new WaitForSeconds(1f);
		this.ready = true;
		yield return new WaitForSeconds(2f);
		for (int i = 0; i < base.transform.childCount; i++)
		{
			Transform child = base.transform.GetChild(i);
			if (child.gameObject.activeSelf && child.rigidbody != null)
			{
				lastrigid = child;
				lastrigid.rigidbody.drag = 0f;
			}
		}
		lastrigid.rigidbody.drag = 0f;
		yield break;
	}
	public void createChainRope()
	{
		CapsuleCollider capsule = this.chain1.GetComponent<CapsuleCollider>();
		this.chains = new List<Transform>();
		// The step is the capsule length without its end caps. For height 1 and radius 0.2 the
		// step is 0.6; a distance of 5.8 gives a span of 6.2 and 10 pieces. Scale then grows by
		// 0.02 / 0.6, about 3.3 %, so for scale z 1 the step becomes 0.62 and ten links fill 6.2.
		this.step = capsule.height - capsule.radius * 2f;
		float span = Vector3.Distance(this.from.position, this.to.position) + capsule.radius * 2f;
		this.countOfPieces = Mathf.RoundToInt(span / this.step);
		float leftoverPerPiece = (span - this.countOfPieces * this.step) / this.countOfPieces;
		float scaleGrowth = leftoverPerPiece / this.step;
		this.newScale = this.chain1.localScale + this.chain1.localScale * scaleGrowth;
		this.step *= this.newScale.z;
		this.chain1.localScale = this.newScale;
		this.chain2.localScale = this.newScale;
		this.chain1.LookAt(this.to);
		this.chain1.rotation *= Quaternion.Euler(180f, 0f, 0f);
		this.chain2.LookAt(this.to);
		this.chain2.rotation *= Quaternion.Euler(180f, 0f, 0f);
		this.chain1.position = this.from.position;
		this.chain1.position = this.from.position;
		Rigidbody prevBody = this.from.rigidbody;
		for (int i = 0; i < this.countOfPieces; i++)
		{
			GameObject template = (i % 2 != 0) ? this.chain2.gameObject : this.chain1.gameObject;
			Vector3 position = Vector3.MoveTowards(this.from.position, this.to.position, this.step * i);
			GameObject link = UnityEngine.Object.Instantiate(template, position, this.chain1.rotation) as GameObject;
			link.transform.parent = this.chain1.parent;
			this.chains.Add(link.transform);
			if (i < 2)
			{
				Rope rope = link.GetComponent<Rope>();
				if (rope != null)
				{
					UnityEngine.Object.DestroyImmediate(rope);
				}
			}
			// Each link joins the previous body; the first link joins from, and to's joint joins
			// the last link.
			ConfigurableJoint configurableJoint = link.GetComponent<ConfigurableJoint>();
			configurableJoint.connectedBody = prevBody;
			prevBody = link.rigidbody;
		}
		ConfigurableJoint toJoint = this.to.GetComponent<ConfigurableJoint>();
		if (toJoint != null)
		{
			toJoint.connectedBody = prevBody;
		}
		// The templates are hidden once they have been cloned.
		this.chain1.gameObject.SetActive(false);
		this.chain2.gameObject.SetActive(false);
		this.created = true;
	}
	private void Update()
	{
	}
}
