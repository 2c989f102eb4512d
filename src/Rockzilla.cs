/*
 * A chasing enemy driven by an Animator and a Rigidbody. Update measures the distance to a target
 * and raises movement speed, walk-clip speed and camera distance when the target is more than 9
 * units away. When the fight layer is idle and the target is within 5, Update starts a bite.
 * FixedUpdate pushes the body forward along z while it walks. Animation events call the jump, kill
 * and blast methods, and JumpStart or JumpUpStart must run before Jump because they set the force
 * and mode that Jump reads.
 */
using UnityEngine;
using System.Collections;

public class Rockzilla : MonoBehaviour {

	public float speed = 10f;

	private Animator anim;
	private PlayerSpring spring;

	private AnimatorStateInfo currentState, currentFightState;
	private int walkState, fightState;
	private float jumpForce;
	private Aura aura;
	private Transform player;
	private Player playerScript;
	private float ditToTarget;
	private bool playerDie, jumpUp;

	public Transform leftArm, rightArm;
	public Transform refractAir;
	public DieTrigger[] dieTrig;
	private float defSpeed;
	private Camera2D cam;

	// Use this for initialization
	void Start () {
		// Update rebuilds speed from defSpeed every frame, so the extra speed from distance never
		// builds up over frames.
		defSpeed = speed;
		anim = transform.GetComponent<Animator>();
		spring = transform.GetComponent<PlayerSpring>();
		walkState = Animator.StringToHash("Base Layer.RockzillaWalk");
		fightState = Animator.StringToHash ("Fight.FightIdle");
		aura =  transform.FindChild ("Aura").GetComponent<Aura>();
		playerScript = Player.getPlayer();
		cam = Camera2D.obj;

		player = playerScript.transform;
	}

	public void setNewTarget(Transform _player){
		Debug.Log(_player);
		player = _player;
	}

	//-------------- ANIMATION EVENTS -------------
	
	void Jump(float force) {
		rigidbody.velocity = Vector3.zero;
		Debug.Log ("dodododGOGOGOGO");
		if(jumpUp){
			Debug.Log ("gogogo");
			StartCoroutine("jumpUpScenario", jumpForce);
		}
		else {
			// Equal y and z parts send the body up and forward at 45 degrees.
			rigidbody.velocity = new Vector3(0f, jumpForce, jumpForce);
		}
		// jumpUp is set only by JumpUpStart, so clearing it here makes the next jump a plain
		// forward one.
		jumpUp = false;
	}

	//	Сценарный прыжок прыжок
	IEnumerator jumpUpScenario(float jumpForce){
		Debug.Log ("InScenario");
		Vector3 vel = rigidbody.velocity;
		vel.y = jumpForce;
		rigidbody.velocity = vel;
		
		yield return new WaitForSeconds(0.5f);
		vel = rigidbody.velocity; 
		// The body rises first and gains forward speed half a second later. For example, force 20
		// gives a z velocity of 4.
		vel.z = jumpForce / 5;
		rigidbody.velocity = vel;
		
	}
	
	void JumpUpStart(float _jumpForce)
	{
		jumpUp = true;
		Debug.Log ("JumpUp");
		JumpStart (_jumpForce);
	}
	
	void JumpStart(float _jumpForce)
	{
		jumpForce = _jumpForce;
		Debug.Log ("justJump");
		rigidbody.velocity = Vector3.zero;
		anim.SetBool("Jump", true);
	}
	
	void Kill(float killType) {

		if (rigidbody != null) {
			anim.SetInteger("FightType", (int)killType);
			rigidbody.velocity = Vector3.zero; 
			// Update treats a nonzero weight on layer 1 as an attack in progress, and FightType
			// chooses the attack.
			anim.SetLayerWeight(1, 1f);
		}
	}


	// Interpolate weight
	IEnumerator interpolateLayerWeight(float newVal, int layerIndex, float duration = 1.5f) {
		float startTime = Time.time;
		
		float defVal = anim.GetLayerWeight(layerIndex);
		
		while (Time.time < startTime + duration) {
			
			anim.SetLayerWeight(layerIndex, Mathf.Lerp(defVal, newVal, (Time.time - startTime) / duration));
			
			yield return new WaitForEndOfFrame ();
		}
	}

	void BigBoom() {
		float explosionRadius = 30f;
		
		// The blast is centred midway between the arms and has a radius of 30.
		Vector3 explosionPos =(leftArm.position + rightArm.position) / 2f;
		
		Collider[] colliders = Physics.OverlapSphere (explosionPos, explosionRadius);

		refractAir.position = explosionPos;

		foreach (Collider hit in colliders) {
						// Only non-kinematic bodies that are tagged neither Player nor Enemy are
						// pushed.
						if (hit.rigidbody != null && !hit.rigidbody.isKinematic && hit.tag != "Player" && hit.tag != "Enemy")
								hit.rigidbody.AddExplosionForce (70f, explosionPos, explosionRadius, 1f, ForceMode.Impulse); 
				}

		StartCoroutine("refractAirBoost", explosionRadius);
	}

	IEnumerator refractAirBoost(float toScale) {
		float startTime = Time.time;
		float duration =  0.2f;

		Vector3 scale = Vector3.zero;
		refractAir.localScale = scale;

		while (Time.time < startTime + duration) {
			// The effect grows from 0 to twice the radius (60 for radius 30) over 0.2 seconds,
			// then is set back to zero scale.
			float newScale = Mathf.Lerp(0f, toScale * 2f, (Time.time - startTime) / duration);
		
			scale.Set(newScale, newScale, newScale);
			refractAir.localScale = scale;
			
			yield return new WaitForEndOfFrame ();
		}

		scale.Set(0,0,0);
		refractAir.localScale = scale;
	}

	void OnCollisionEnter(Collision coll){
		if(coll.transform.tag == "Ground"){
			anim.SetBool("Jump", false);
		}
	}
	// Update is called once per frame
	void Update () {


		ditToTarget = Vector3.Distance(player.position, transform.position);
		
		currentState = anim.GetCurrentAnimatorStateInfo(0);
		currentFightState = anim.GetCurrentAnimatorStateInfo(1);
		
		anim.SetBool("OnGround", aura.isOnGround());
		
		// "Включение" рокзиллы
		if(!spring._activated && (anim.GetFloat("Velocity") > 0)){
			
			// Activation happens once, when the Animator's Velocity goes above zero. From then on
			// the die triggers kill both enemies and the player.
			spring._activated = true;
			foreach (DieTrigger trig in dieTrig){
				trig.killEnemy = true;
				trig.killPlayer = true;
			}
		}


		float extraDist = 0;

		if(ditToTarget > 9f){
			// At distance 12, extraDist is 3, so speed becomes defSpeed+3 and the camera distance
			// grows by 4. Within 9, the camera distance grows by 1.
			extraDist = ditToTarget - 9f;
			speed = defSpeed + extraDist;
			cam.setCurDistance(cam.distance + (int)extraDist + 1, -999);
		}else{
			speed = defSpeed;
			cam.setCurDistance(cam.distance + 1, -999);
		}

		if(currentState.nameHash == walkState && extraDist > 0){
			// With defSpeed 10 and extraDist 3, the walk clip plays at 1.3.
			anim.speed = 1f + extraDist/defSpeed;
		}else{
			anim.speed = 1f;
		}


		// Доп. Анимации игрока (если убит)
		if(!playerDie){
			// playerDie latches. Once it is true, it is no longer read from the player.
			playerDie = playerScript.isDie;
		}
		else {
			anim.SetBool("PlayerDie", playerDie);
			rigidbody.velocity = Vector3.zero;
			anim.SetInteger("FightType", 0);
		}
		
		// Biting animations
		if(anim.GetLayerWeight(1) != 0){
			
			// After the attack leaves FightIdle, FightType is reset so the attack does not repeat.
			// When it is back in idle with FightType 0, the weight drops to zero and chasing
			// resumes.
			if ((currentFightState.nameHash != fightState)){
				if(!anim.IsInTransition(1))
				anim.SetInteger("FightType", 0);
			}
			else if(!anim.IsInTransition(1)) { // доп. условие
				if (anim.GetInteger("FightType") == 0)
					anim.SetLayerWeight(1, 0f);
			}
		}
		
		// --------- Поведение дракона ---------- 
		else {
			// A bite of type 3 starts when the target is closer than 5 units.
			if(ditToTarget < 5 && !playerDie)
				Kill(3);
			
		}
	}
	
	void FixedUpdate(){
		if(rigidbody != null && 
		   currentState.nameHash == walkState &&
		   anim.GetLayerWeight(1) == 0 && 
		   ditToTarget > 4.9 && !anim.GetBool("Jump")){
			
			Vector3 vel = rigidbody.velocity;
			vel.z = speed;
			rigidbody.velocity = vel;
		
		}
	
	}
}
