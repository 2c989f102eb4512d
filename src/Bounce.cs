using UnityEngine;
using System.Collections;

/// <summary>
/// Bounce pad that launches the player once its animation finishes.
/// </summary>
public class Bounce : MonoBehaviour {
	
	public float horPower = 4;			//length to horizontal direction
	public float vertPower = 8;			//length to vertical direction
	public int allowMaxSpeed = 10;		//max speed
	public float maxSpeedTimeDelay = 1;	//how much sleep after jump with max speed
	public float speedReturnTime = 1;//seconds time for returning to the normal state
	GameObject player;
	Vector3 collisionVelocity;
	bool inBounce;
	private Animator anim;
	private Player playerScr;
	private int normalSpeed;

	void OnCollisionEnter(Collision coll){
		// inBounce blocks re-triggering until bounceEnd clears it.
		if(coll.gameObject.tag == "Player" && !inBounce){
			player = coll.gameObject;
			playerScr = player.GetComponent<Player>();
			collisionVelocity = coll.relativeVelocity;
			inBounce = true;
			anim = transform.GetComponent<Animator>();
			anim.SetBool("Start",true);
		}
	}
	
	private void disableBounce(){
		anim.SetBool("Start",false);
	}
	
	private void bounceEnd(){
		inBounce = false;
		// Powers are scaled by 10000 into force units; the z axis carries horizontal motion.
		player.rigidbody.AddForce(new Vector3(0,vertPower*10000,horPower*10000));
		StartCoroutine("returnSpeedToNormal");
	}

	private IEnumerator returnSpeedToNormal(){
		int speed = allowMaxSpeed;
		// With the defaults 10 and 0 this gives 0.1 s per step; equal speeds would divide by zero.
		float timeDelta = speedReturnTime/(speed-normalSpeed);
		Debug.Log(timeDelta);
		
		yield return new WaitForSeconds(maxSpeedTimeDelay);
		while(speed > normalSpeed){
			speed--;
			yield return new WaitForSeconds(timeDelta);
		}

	}
}
