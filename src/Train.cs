/*
 * Drives a physics train on wheel colliders that starts once the player touches it and then
 * carries the player along. FixedUpdate applies motor or brake torque and moves and spins each
 * wheel mesh to match its collider. It also caps speed along z and, while a passenger is held,
 * pins the player to the train's z position and speed. throwPassenger launches the player with a
 * given velocity and disables any further boarding.
 */
using UnityEngine;

public class Train : MonoBehaviour {

	public bool							go;
	public float						speed = 10f;
	public float						maxSpeed = 20f;

	public Animator						anim;
	public Transform					centerOfMass;
	public WheelCollider[]				wheels;
	public Transform[]					wheelObjs;

	private bool						passengereCatched = false;
	private bool						inCollision = false;
	private Player						player;
	private Transform					passenger;
	private float						startPos;
	private bool						disabled;

	void Start () {
		rigidbody.centerOfMass = centerOfMass.localPosition;
		// Every wheel mesh returns to the first wheel's resting height when its collider is off
		// the ground.
		startPos = wheelObjs[0].localPosition.y;
	}
	
	void OnCollisionEnter(Collision collis)
	{
		if(collis.transform.tag == "Player" && !disabled)
		{
			passenger = collis.transform;
			passengereCatched = true;
			// The player is stopped only when boarding a train that is standing still.
			if(!go)
				passenger.rigidbody.velocity = Vector3.zero;
			go = true;
			player = passenger.GetComponent<Player>();
			inCollision = true;
		}
	}
	
	public void throwPassenger(Vector3 passengerVelocity)
	{
		var v = passenger.rigidbody.velocity;
		v = passengerVelocity;
		player.activateSpring();
		passenger.rigidbody.isKinematic = false;
		passenger.rigidbody.velocity = v;
		passengereCatched = false;
		disabled = true;
	}

	void OnCollisionExit(Collision collis)
	{
		if(collis.transform.tag == "Player")
		{
			inCollision = false;
		}
	}
	
	void FixedUpdate () 
	{
		float absSpeed = Mathf.Abs(rigidbody.velocity.z);
		for(var i = 0; i < wheels.Length; i++)
		{
			if(go)
			{
				wheels[i].motorTorque = speed;
				wheels[i].brakeTorque = 0;
			}
			else
			{
				wheels[i].brakeTorque = 5000;
				wheels[i].motorTorque = 0;
			}

			if(absSpeed > 0)
			{
				WheelHit hit;

				var curPos = wheelObjs[i].localPosition;

				if(wheels[i].GetGroundHit(out hit))
				{
					// Lowers the mesh by its height above the contact point, minus half the
					// radius. For example, 1 above the contact point with radius 0.8 lowers it by
					// 0.6.
					curPos.y -= Vector3.Dot(wheelObjs[i].position - hit.point, transform.up) - wheels[i].radius/2f;
				}
				else
					curPos.y = startPos;
				wheelObjs[i].localPosition = curPos;
						
				// rpm*360/60 gives degrees per second. At 60 rpm and a 0.02 s fixed step, the
				// wheel turns 7.2 degrees per step, and Repeat keeps the angle within [0, 360).
				wheelObjs[i].localRotation = Quaternion.Euler(0f, 180f, Mathf.Repeat(wheelObjs[i].localEulerAngles.z - Time.fixedDeltaTime * wheels[i].rpm * 360 / 60, 360f));
			}
		}

		var v = rigidbody.velocity;
		if(Mathf.Abs(v.z) > maxSpeed)
		{
			// The sign is kept: a v.z of -25 with maxSpeed 20 becomes -20.
			v.z = Mathf.Sign(v.z) * maxSpeed;
			rigidbody.velocity = v;
		}
		
		if(passengereCatched && !passenger.rigidbody.isKinematic)
		{
			// The passenger is let go once the train's negative right axis is more than 40 degrees
			// away from world forward.
			if(Vector3.Angle(transform.right * -1, Vector3.forward) > 40)
				passengereCatched = false;

			var pv = passenger.rigidbody.velocity;
			pv.z = rigidbody.velocity.z;
			if(Mathf.Abs(rigidbody.velocity.z) > 0.5f)
				anim.SetBool("Start", true);
			else anim.SetBool("Start", false);

			if(!passenger.rigidbody.isKinematic)
				passenger.rigidbody.velocity = pv;

			// The player's spring is off while the player touches the train and on otherwise.
			if(inCollision)
				player.deactivateSpring();
			else player.activateSpring();

			var pos = passenger.position;
			pos.z = transform.position.z;
			passenger.position = pos;
		}
	}
}
