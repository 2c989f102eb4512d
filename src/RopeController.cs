/*
 * Drives the player's grappling hook. RopeHinge passes in a hinge body, and createRope starts
 * throwHook. throwHook flies the hook to the hinge, then builds a chain of capsule rigidbodies
 * joined by ConfigurableJoints from the player up to the hook, and the hook is jointed to the
 * hinge. While created is true, Update draws the LineRenderer through the pieces. uncatch reels
 * the hook back in. The flags inThrow, inTake and created keep these phases from overlapping.
 */
using UnityEngine;
using System.Collections;

public class RopeController : MonoBehaviour
{
	public		GameObject			hook;
	public		Transform			root;

	/// <summary>
	/// SetRopeHinge sets this and EraseRopeHinge clears it. No rope can be created while it is
	/// null.
	/// </summary>
	[HideInInspector]public	Rigidbody	rigidHinge;
	/// <summary>
	/// Set once throwHook has built the pieces, and cleared by the take coroutines.
	/// </summary>
	[HideInInspector]public	bool 		created	= false;
	[HideInInspector]public	bool		inTake	= false;
	[HideInInspector]public	bool 		inThrow = false;
	private			Player				player;
	private			LineRenderer		line;
	/// <summary>
	/// Holds count + 1 entries, and the last one is the hook. While it is null, uncatch takes the
	/// path for a rope that was never finished.
	/// </summary>
	private			Transform[]			pieces;

	/// <summary>
	/// These are captured in Start so that putHook can return the hook to its resting pose.
	/// </summary>
	private			Quaternion			hookRot;
	private			Vector3				hookScale;
	private			Vector3				hookPosition;

	/// <summary>
	/// speed is how long the throw takes in seconds, and takeSpeed is how long the reel-in takes.
	/// </summary>
	private float speed = 0.15f;
	private float takeSpeed = 0.1f;

	private CapsuleCollider capCol;

	private float ropePieceLenth = 0.5f;// length of capsule
	private float pieceRadius = 0.1f;// radius of capsule

	/// <summary>
	/// Each new Rope segment gets the inverse of this value as playerLimits.
	/// </summary>
	private bool isFromAss = false;
	/// <summary>
	/// When the rope is finished, each entry's newString is sent as a message to its obj.
	/// </summary>
	private ObjectWithString [] messageInfo;

	void Start()
	{
		line = transform.GetComponent<LineRenderer>();
		capCol = transform.GetComponent<CapsuleCollider>();
		player = Player.getPlayer();
		hookRot = hook.transform.rotation;
		hookScale = hook.transform.localScale;
		hookPosition = hook.transform.localPosition;
	}

	void Update()
	{
		if (created)
			setLinePosition();
	}

	public void SetRopeHinge(Rigidbody _rigidHinge, bool _isFromAss, ObjectWithString [] _messageInfo)
	{
		isFromAss = _isFromAss;
		rigidHinge = _rigidHinge;
		messageInfo = _messageInfo;
	}

	/// <summary>
	/// Reached by name through SendMessage from RopeHinge. If a throw is in progress, the coroutine
	/// is stopped by its string name and control is given back before the hook is reeled in.
	/// </summary>
	private void EraseRopeHinge()
	{
		if (inThrow)
		{
			player.enableControll();
			StopCoroutine("throwHook");
			inThrow = false;
			uncatch();
		}
		rigidHinge = null;
	}

	public void hideHook()
	{
		hook.SetActive(false);
	}

	public void showHook()
	{
		hook.SetActive(true);
	}

	private bool hasHinge()
	{
		return rigidHinge != null;
	}

	public void uncatch()
	{
		sendMess("uncatch");
		if (pieces != null)
			StartCoroutine("takeHook");
		else
			StartCoroutine("takeUncompletedHook");
	}

	/// <summary>
	/// Sends the message to the body the hook holds, or else to the hinge.
	/// </summary>
	private void sendMess(string mess)
	{
		Transform target = null;
		ConfigurableJoint hookJoint = hook.GetComponent<ConfigurableJoint>();
		if (hookJoint != null && hookJoint.connectedBody != null)
			target = hookJoint.connectedBody.transform;
		if (target == null && rigidHinge != null)
			target = rigidHinge.transform;
		if (target != null)
			target.SendMessage(mess, SendMessageOptions.DontRequireReceiver);
	}

	private IEnumerator takeUncompletedHook()
	{
		inTake = true;
		float startTime = Time.time;
		yield return new WaitForEndOfFrame();
		Vector3 startScale = hook.transform.localScale;
		while (Time.time <= startTime + takeSpeed)
		{
			if (player.isDie || rigidHinge == null || hook == null)
				yield return false;
			// delta goes from 0 to 1 over takeSpeed. For example, 0.05 s into a 0.1 s reel-in
			// gives 0.5. Each frame lerps from the hook's current position, so it closes in faster
			// as time goes on.
			float delta = (Time.time - startTime) / takeSpeed;
			hook.transform.position = Vector3.Lerp(hook.transform.position, root.position, delta);
			hook.transform.localScale = Vector3.Lerp(startScale, hookScale, delta);
			line.SetPosition(0, transform.position);
			line.SetPosition(1, hook.transform.position);
			setMaterialTile();
			yield return new WaitForEndOfFrame();
		}
		// Zero vertices hides the line.
		line.SetVertexCount(0);
		putHook();
		created = false;
		inTake = false;
	}

	/// <summary>
	/// Setting the parent keeps the world position, so localPosition is set again after reparenting
	/// to put the hook back on its anchor.
	/// </summary>
	private void putHook()
	{
		hook.transform.localPosition = hookPosition;
		hook.transform.parent = root;
		hook.transform.rotation = hookRot;
		hook.transform.localScale = hookScale;
		hook.transform.localPosition = hookPosition;
	}

	private IEnumerator takeHook()
	{
		inTake = true;
		float startTime = Time.time;
		// Rope components are removed first so the pieces stop catching the player. Joints, bodies
		// and colliders go next so the lerp can move the pieces freely.
		for (int i = 0; i < pieces.Length; i++)
			Destroy(pieces[i].GetComponent<Rope>());
		Destroy(hook.GetComponent<ConfigurableJoint>());
		for (int i = 0; i < pieces.Length; i++)
		{
			Destroy(pieces[i].GetComponent<ConfigurableJoint>());
			Destroy(pieces[i].rigidbody);
			Destroy(pieces[i].GetComponent<Rope>());
			Destroy(pieces[i].collider);
		}
		yield return new WaitForEndOfFrame();
		while (Time.time <= startTime + takeSpeed)
		{
			if (player.isDie || rigidHinge == null || hook == null || inTake)
				yield return false;
			float delta = (Time.time - startTime) / takeSpeed;
			for (int i = 0; i < pieces.Length; i++)
				pieces[i].position = Vector3.Lerp(pieces[i].position, root.position, delta);
			yield return new WaitForEndOfFrame();
		}
		if (pieces != null)
			yield return false;
		for (int i = 0; i < pieces.Length; i++)
		{
			// The last entry is the hook itself, so it is kept and restored by putHook.
			if (i < pieces.Length - 1)
				Destroy(pieces[i].gameObject);
		}
		pieces = null;
		line.SetVertexCount(0);
		created = false;
		inTake = false;
		yield return new WaitForEndOfFrame();
		putHook();
	}

	/// <summary>
	/// Uses the same guard as createRope.
	/// </summary>
	public bool canCreate()
	{
		if (!hasHinge() || created || hook == null || inTake || inThrow)
			return false;
		return true;
	}

	public void createRope()
	{
		if (!hasHinge() || created || hook == null || inTake || inThrow)
			return;
		StartCoroutine("throwHook");
	}

	private IEnumerator throwHook()
	{
		inThrow = true;
		player.disableControll();
		float startTime = Time.time;
		line.SetVertexCount(2);
		while (Time.time <= startTime + speed)
		{
			if (player.isDie || rigidHinge == null || hook == null || inTake)
			{
				inThrow = false;
				uncatch();
				yield break;
			}
			float delta = (Time.time - startTime) / speed;
			// The hook flies from this object toward the hinge and shrinks from hookScale to 0.5.
			// The line starts at the hook's anchor point on root.
			hook.transform.position = Vector3.Lerp(transform.position, rigidHinge.transform.position, delta);
			hook.transform.localScale = Vector3.Lerp(hookScale, new Vector3(0.5f, 0.5f, 0.5f), delta);
			line.SetPosition(0, root.TransformPoint(hookPosition));
			line.SetPosition(1, hook.transform.position);
			setMaterialTile();
			yield return new WaitForEndOfFrame();
		}
		// The final pose is set directly because the last frame's delta may stop short of 1.
		hook.transform.eulerAngles = new Vector3(90f, 0f, 0f);
		hook.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		hook.transform.position = rigidHinge.transform.position;
		if (player.isDie || rigidHinge == null || hook == null || inTake)
		{
			inThrow = false;
			uncatch();
			yield break;
		}

		Vector3 trPos = transform.position;
		// The rope starts half the capsule's height above this object's position.
		trPos.y += capCol.height / 2f;
		float dist = Vector3.Distance(trPos, rigidHinge.transform.position);
		// Example: distance 3.0 gives count = 3.0 / 0.6 = 5, pieceDelta = (3.0 - 2.5) / 5 = 0.1,
		// so each piece is 0.6 long. A distance under 0.6 gives one piece as long as the distance.
		int count = Mathf.Max(1, (int)(dist / (ropePieceLenth + pieceRadius)));
		float pieceDelta = (dist - count * ropePieceLenth) / count;
		float currentLenth = ropePieceLenth + pieceDelta;
		// The extra slot holds the hook.
		pieces = new Transform[count + 1];
		GameObject oldObj = null;
		for (int i = 0; i < count; i++)
		{
			GameObject obj = getRopePart(currentLenth);
			// Pieces are placed one step of (length - radius) apart, so neighbours overlap. With
			// length 0.6 and radius 0.1, piece 0 is centred 0.4 from trPos and piece 1 is centred
			// 0.9 from trPos.
			obj.transform.position = Vector3.MoveTowards(trPos, hook.transform.position, i * (currentLenth - pieceRadius) + currentLenth / 2f + pieceRadius);
			obj.transform.LookAt(rigidHinge.transform.position);
			obj.name = obj.name + "--" + i;
			if (oldObj != null)
			{
				// Each earlier piece's joint connects to the next one, so the chain runs from the
				// player side to the hinge.
				ConfigurableJoint j = oldObj.GetComponent<ConfigurableJoint>();
				j.connectedBody = obj.rigidbody;
			}
			pieces[i] = obj.transform;
			pieces[i].parent = rigidHinge.transform;
			oldObj = obj;
		}
		GameObject superHook = addComponentrsToObj(hook, 0.2f);
		pieces[pieces.Length - 1] = superHook.transform;
		superHook.transform.parent = null;
		ConfigurableJoint hJ = oldObj.GetComponent<ConfigurableJoint>();
		hJ.connectedBody = superHook.rigidbody;
		hJ = superHook.GetComponent<ConfigurableJoint>();
		// The hook's own joint to the hinge body closes the chain.
		hJ.connectedBody = rigidHinge.rigidbody;
		line.SetVertexCount(pieces.Length);
		setLinePosition();
		created = true;
		inThrow = false;
		foreach (ObjectWithString mesObj in messageInfo)
		{
			if (mesObj.obj != null)
				mesObj.obj.SendMessage(mesObj.newString);
		}
		// Player control comes back 0.2 s after the rope is built.
		yield return new WaitForSeconds(0.2f);
		player.enableControll();
	}

	private void setLinePosition()
	{
		if (pieces == null)
			return;
		for (int i = 0; i < pieces.Length; i++)
			line.SetPosition(i, pieces[i].position);
	}

	private void setMaterialTile()
	{
		Material material = line.renderer.material;
		float distance = Vector3.Distance(transform.position, hook.transform.position);
		// The texture repeats once per 0.2 units. For example, a distance of 1.0 tiles it 5 times,
		// so the texture keeps the same density as the rope stretches.
		float tile = distance / 0.2f;
		material.SetTextureScale("_MainTex", new Vector2(tile, 1f));
	}

	private GameObject getRopePart(float _pieceLength = 0.5f)
	{
		GameObject part = new GameObject();
		part = addComponentrsToObj(part, _pieceLength);
		return part;
	}

	/// <summary>
	/// Turns obj into a rope piece. The capsule lies along the local Z axis and the joint anchor
	/// sits at one end, half the length from the centre. X position is frozen. Only the angular X
	/// swing is free, limited to ±45°, or ±80° for the hook, and every other motion is locked.
	/// </summary>
	private GameObject addComponentrsToObj(GameObject obj, float _pieceLength = 0.5f)
	{
		CapsuleCollider capsule = obj.AddComponent<CapsuleCollider>();
		obj.AddComponent<Rigidbody>();
		obj.rigidbody.mass = 3f;
		obj.rigidbody.constraints = RigidbodyConstraints.FreezePositionX;
		obj.rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
		capsule.direction = 2;
		capsule.radius = pieceRadius;
		capsule.isTrigger = true;
		capsule.height = _pieceLength;
		obj.transform.parent = null;
		Rope rope = obj.AddComponent<Rope>();
		rope.playerLimits = !isFromAss;
		SoftJointLimit limit = new SoftJointLimit();
		float angle = obj == hook ? 80f : 45f;
		limit.limit = -angle;
		ConfigurableJoint joint = obj.AddComponent<ConfigurableJoint>();
		joint.angularXMotion = ConfigurableJointMotion.Limited;
		joint.lowAngularXLimit = limit;
		limit.limit = angle;
		joint.highAngularXLimit = limit;
		joint.angularYMotion = ConfigurableJointMotion.Locked;
		joint.angularZMotion = ConfigurableJointMotion.Locked;
		joint.xMotion = ConfigurableJointMotion.Locked;
		joint.yMotion = ConfigurableJointMotion.Locked;
		joint.zMotion = ConfigurableJointMotion.Locked;
		joint.axis = new Vector3(1f, 0f, 0f);
		joint.anchor = new Vector3(0f, 0f, _pieceLength / 2f);
		return obj;
	}
}
