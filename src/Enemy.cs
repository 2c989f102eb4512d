/*
 * Drives an enemy that stays idle until a trigger hands it the player through ActivateEnemy, then
 * switches to physics-driven chasing and attacking. LateUpdate runs everything else: it refreshes
 * ground contact, a line-of-sight raycast and the per-layer animator state flags. It calls
 * checkAfterActivate until brainOn is set, then calls letsThink once per debilTime and turns the
 * body to face the player. letsThink chooses the animator Speed and calls finishHim, which starts
 * an attack only while canSee is true. FixedUpdate turns the animator Velocity parameter into
 * rigidbody z speed. Each increment of Player.obj's enemy count made by Activate is matched by at
 * most one decrement, guarded by activated.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RootMotion.FinalIK;

[RequireComponent(typeof(PlayerSoundController))]
public class Enemy : MonoBehaviour {
	/// <summary>
	/// Set by ActivateEnemy; letsThink and throwFromAnim read it without a null check.
	/// </summary>
	private Player player;
	public ParticleSystem dieParticles;
	public Transform weapon;
	public SoundObject weaponSound;
	public bool onlyWatch;
	public GameObject[] activateAfterDie;
	public bool useSlowMoThrow;
	public Transform enemyBox;
	/// <summary>
	/// Seconds between letsThink calls, and also how long StopMe waits before halting the body.
	/// </summary>
	public float debilTime;
	public bool dieAfterThrow;
	public bool beautifulDie;
	public Transform model;
	public Material[] burnedSkin;
	public bool lookForward = false;
	/// <summary>
	/// When positive, the number of seconds putOnLine takes to slide the enemy onto the player's x
	/// before X is frozen. Zero or less makes checkAfterActivate freeze X at once.
	/// </summary>
	public float putOnRunLine;

	public Waypoint waypoint;
	public float jumpForce;

	public float speedMultiplier = 1f;
	public float throwMultiplier = 1f;
	public float jumpVerticalMultiplier = 1f;
	public float jumpHorisontalMultiplier = 1f;

	public bool burnDie = true;
	public bool gasDie = true;
	public bool eatersDie = true;
	public bool electricDie = true;

	public bool justAttak;

	private Vector3 vel;
	/// <summary>
	/// True while this enemy is counted in Player.obj's enemy count; only Activate sets it.
	/// </summary>
	private bool activated;
	private Animator anim;
	private Ani ani;
	/// <summary>
	/// False until checkAfterActivate succeeds, and LateUpdate retries it every frame until then.
	/// </summary>
	private bool brainOn;
	private bool run;
	private bool inTurn;
	private bool inJump;
	private bool sideTouch;
	/// <summary>
	/// Flag per listed base-layer state, rewritten every LateUpdate so that only the current state,
	/// if listed, is true.
	/// </summary>
	private Dictionary<string, bool> states;
	private List<string> statesKeys;
	private Dictionary<string, bool> upperStates;
	private List<string> upperStatesKeys;
	private LookAtIK lookAt;
	private Aura groundAura;
	private PlayerSpring spring;
	private Weapon weaponScript;
	/// <summary>
	/// Adds up frame time until it reaches debilTime, then resets when letsThink runs.
	/// </summary>
	private float curDebilTime;
	/// <summary>
	/// Optional [vertical scale, horizontal scale, push delay]; an empty array makes JumpForce use
	/// the inspector multipliers.
	/// </summary>
	private float[] jumpMultiplier;
	private RagDoll doll;
	/// <summary>
	/// Set by giveOdds; letsThink keeps the enemy idle until the player is more than 2.5 units
	/// away.
	/// </summary>
	private bool waitMode;
	/// <summary>
	/// Recomputed by raycast each LateUpdate; finishHim does nothing while it is false.
	/// </summary>
	private bool canSee;
	private bool isDead;
	private PlayerSoundController soundController;


	void Start(){
		anim = transform.GetComponent<Animator>();
		doll = transform.GetComponent<RagDoll>();
		ani = Ani.getAnimator();

		spring = transform.GetComponent<PlayerSpring>();
		// The spring stays off until checkAfterActivate turns it on.
		spring.DeactivateSpring();

		Transform tr = transform.FindChild("AuraGround");
		if(tr != null){
			groundAura = tr.GetComponent<Aura>();
		}
		if(weapon != null){
			// HasWeapon stays true until throwFromAnim clears it.
			anim.SetBool("HasWeapon", true);
			weaponScript = weapon.GetComponent<Weapon>();
			weaponScript.deactivateWeapon();
		}
		states = new Dictionary<string, bool>();
		states.Add("Base Layer.StepUpLeft", false);
		states.Add("Base Layer.StepUpRight", false);
		states.Add("Base Layer.Rotate", false);
		states.Add("Base Layer.Jump_end", false);
		states.Add("Base Layer.Run", false);
		states.Add("Base Layer.Jump_Start", false);
		// LateUpdate writes states[key] while looping, so it loops over this copied key list
		// rather than over states.Keys itself.
		statesKeys = new List<string>(states.Keys);

		upperStates = new Dictionary<string, bool>();
		upperStates.Add("UpperBody.UpperIdle", false);
		upperStates.Add("UpperBody.Attak", false);
		upperStates.Add("UpperBody.AttakUp", false);
		upperStates.Add("UpperBody.Throw", false);
		upperStatesKeys = new List<string>(upperStates.Keys);
		lookAt = gameObject.GetComponent<LookAtIK>();
		soundController = transform.GetComponent<PlayerSoundController>();
	}

	/// <summary>
	/// Acts only when a RagDoll is present: shows flame, puts burnedSkin on the model and turns on
	/// the Smoke children under the head and ribcage parts.
	/// </summary>
	public void burn(){
		RagDoll rd = transform.GetComponent<RagDoll>();
		if(rd != null){
			rd.showFlame();

			if(model != null){
				for(int a = 0; a < burnedSkin.Length; a++){
					model.renderer.materials = burnedSkin;
				}
			}

			Transform bp = rd.getPart("head");
			bp.FindChild("Smoke").gameObject.SetActive(true);
			bp = rd.getPart("ribcage");
			bp.FindChild("Smoke").gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Receives the player's collider by message from EnemyActivator and raises the look-at weight
	/// to 1 over 2 seconds. onlyWatch enemies skip the box, animator flags and counting, but they
	/// still arm the weapon and may start putOnLine.
	/// </summary>
	void ActivateEnemy(Collider _target){
		player = _target.GetComponent<Player>();
		LookAtFromTo(1, 2);
		if(!onlyWatch){
			if(enemyBox != null){
				enemyBox.gameObject.SendMessage("turnOn");
			}
			anim.SetBool("Reverce", player.reverce);
			anim.SetBool("Activated", true);
			Activate();
		}
		activateWeapon();
		if(putOnRunLine > 0){
			StartCoroutine("putOnLine");
		}
	}

	void activateWeapon(){
		if(weaponScript != null){
			weaponScript.activateWeapon();
		}
	}

	void deactivateWeapon(){
		if(weaponScript != null){
			weaponScript.deactivateWeapon();
		}
	}

	/// <summary>
	/// On each physics step this lerps x toward the player's x as sampled at the start, with t
	/// rising from 0 to 1 over putOnRunLine seconds. Each lerp starts from the current x, so the
	/// enemy closes in faster than linearly; with putOnRunLine 2, at 1 s it covers half the
	/// remaining gap. It stops early, without freezing, if the rigidbody is gone.
	/// </summary>
	IEnumerator putOnLine(){
		float startTime = Time.time;
		float endTime = Time.time + putOnRunLine;
		
		float xPos = player.transform.position.x;
		Vector3 pos = Vector3.zero;
		while (Time.time < endTime) {
			float deltaTime = Time.time - startTime;
			float delta = deltaTime/putOnRunLine;
			
			pos = transform.position;
			pos.x = Mathf.Lerp(pos.x, xPos, delta);
			
			if(rigidbody != null){
				rigidbody.MovePosition(pos);
			} else {
				yield break;
			}
			
			yield return new WaitForFixedUpdate ();
		}
		// Snaps to the target x, then freezes X position and all rotation, as checkAfterActivate
		// does when putOnRunLine is zero or less.
		pos = transform.position;
		pos.x = xPos;
		rigidbody.MovePosition(pos);
		rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
	}

	void setSpeed(float _speed){
		speedMultiplier = _speed;
	}

	/// <summary>
	/// Stops any running blend first, so only one coroutine drives the weight.
	/// </summary>
	void LookAtFromTo(float to, float duration){
		StopCoroutine("LookAtFromToCor");
		StartCoroutine("LookAtFromToCor", new object[]{to, duration});
	}

	/// <summary>
	/// Blends linearly from the current weight; from 0 to 1 over 0.5 s the weight is 0.5 at 0.25 s.
	/// It ends on the exact target, which the ==0 and ==1 checks in LateUpdate rely on.
	/// </summary>
	IEnumerator LookAtFromToCor(object[] param){
		float to = (float)param[0];
		float duration = (float)param[1];

		float startTime = Time.time;
		float endTime = Time.time + duration;

		float diff = to - lookAt.solver.IKPositionWeight;
		float defVal = lookAt.solver.IKPositionWeight;
		while (Time.time < endTime) {
			float deltaTime = Time.time - startTime;
			float delta = deltaTime/duration;
			lookAt.solver.IKPositionWeight = defVal + (diff)*deltaTime/duration;

			yield return new WaitForEndOfFrame ();
		}
		lookAt.solver.IKPositionWeight = to;
	}

	/// <summary>
	/// Requests attack index 3 through finishHim, so the attack starts only while the enemy can see
	/// the player and is counted.
	/// </summary>
	public void ThrowWeapon(){
		if(weapon != null){
			if(dieAfterThrow){
				StartCoroutine("dieSoon");
			}
			finishHim(3);
		}
	}

	IEnumerator dieSoon(){
		// Random.Range with int arguments excludes the maximum, so the wait is 1 or 2 seconds.
		yield return new WaitForSeconds(Random.Range(1, 3));
		Die(transform.position);
	}

	/// <summary>
	/// Aims at a point 1 unit above the player's position. The direction is normalized, so speed
	/// does not depend on distance: multiplier 10 with throwMultiplier 1.5 throws at 15 units/s.
	/// </summary>
	void throwFromAnim(float multiplier){
		anim.SetBool("HasWeapon", false);
		Vector3 pos = player.transform.position;
		pos.y = pos.y + 1;
		Vector3 vel = pos - weapon.transform.position;

		if(useSlowMoThrow){
			gameObject.AddComponent<SlowMoTrigg>();
			SlowMoTrigg smt = gameObject.GetComponent<SlowMoTrigg>();
			smt.runSlowMo(0.3f, 0.1f);
		}
		throwWeapon(vel.normalized * multiplier * throwMultiplier);
	}

	/// <summary>
	/// Clears jumpMultiplier so JumpForce uses the inspector multipliers. Velocity is applied here
	/// only when jumpForce is positive and groundAura reports ground; otherwise only the Jump flag
	/// is set.
	/// </summary>
	public void Jump() {
		jumpMultiplier = new float[0];
		if(jumpForce > 0 && groundAura.isOnGround()){
			JumpForce(jumpForce);
		}
		anim.SetBool("Jump", true);
		inJump = true;
	}

	/// <summary>
	/// Only stores the multipliers and sets the flag; it applies no velocity itself.
	/// </summary>
	public void Jump(float[] forceVel){
		jumpMultiplier = forceVel;
		anim.SetBool("Jump", true);
		inJump = true;
	}

	/// <summary>
	/// Element [0] scales the vertical speed. When [2] is positive, the horizontal push waits [2]
	/// seconds and is scaled by [1]; otherwise [1] scales it at once. Example: force 8 with [1.5,
	/// 0.5, 0] gives y 12 and z ±4, while [1, 0.5, 0.3] gives z 0 now and z 4 after 0.3 s.
	/// </summary>
	void JumpForce(float _jumpForce) {
		anim.SetBool("Jump", false);
		soundController.playJump();
		Vector3 vel = rigidbody.velocity;

		float vertMult = jumpVerticalMultiplier;
		float horMult = jumpHorisontalMultiplier;
		bool customPush = false;
		if(jumpMultiplier != null && jumpMultiplier.Length >= 3){
			vertMult = jumpMultiplier[0];
			if(jumpMultiplier[2] > 0){
				horMult = 0;
				customPush = true;
			} else {
				horMult = jumpMultiplier[1];
			}
		}

		vel.y = _jumpForce * vertMult;
		vel.z =  _jumpForce * (lookForward ? 1 : -1) * horMult;
		if(!rigidbody.isKinematic){
			rigidbody.velocity = vel;
		}

		if(customPush){
			// Stores the force for pushAfterJump in place of the vertical scale. The array is the
			// one passed to Jump, so this write also changes the caller's array.
			jumpMultiplier[0] = _jumpForce;
			StartCoroutine("pushAfterJump");
		}
	}

	/// <summary>
	/// Disarms, halts and uncounts the enemy, then lets letsThink re-arm it once the player moves
	/// more than 2.5 units away.
	/// </summary>
	public void giveOdds(){
		deactivateWeapon();
		StopAndDeactivate();
		waitMode = true;
	}

	IEnumerator pushAfterJump(){
		yield return new WaitForSeconds(jumpMultiplier[2]);
		Vector3 vel = rigidbody.velocity;
		vel.z =  jumpMultiplier[0] * (lookForward ? 1 : -1) * jumpMultiplier[1];
		if(!rigidbody.isKinematic){
			rigidbody.velocity = vel;
		}
	}

	/// <summary>
	/// Blends upper-body layer 1 the same way LookAtFromToCor blends the look-at weight.
	/// </summary>
	IEnumerator UpperBodyLayer(float to, float duration){
		float startTime = Time.time;
		float endTime = Time.time + duration;
		
		float diff = to - anim.GetLayerWeight(1);
		float defVal = anim.GetLayerWeight(1);
		while (Time.time < endTime) {
			float deltaTime = Time.time - startTime;
			float delta = deltaTime/duration;
			
			anim.SetLayerWeight(1, defVal + (diff)*deltaTime/duration);
			yield return new WaitForEndOfFrame ();
		}
		anim.SetLayerWeight(1, to);
	}
	
	public void pieceOffAndDisable(){
		// Counts down only an enemy that is counted, as StopAndDeactivate does.
		if(activated){
			activated = false;
			Player.obj.decrementEnemyCount();
		}
		gameObject.SetActive(false);
	}

	public void JustDie(){
		Die(transform.position);
	}
	
	/// <summary>
	/// Uncounts the enemy, throws the weapon with the body's velocity and turns off its collider
	/// and physics. It then shows the activateAfterDie objects and switches to a ragdoll or hides
	/// the model. isDead makes LateUpdate skip all further logic.
	/// </summary>
	public void Die(Vector3 epicenter, float impuls = 0){
		// Counts down only an enemy that is counted, so dying while inactive leaves the count alone.
		if(activated){
			activated = false;
			Player.obj.decrementEnemyCount();
		}
		
		throwWeapon(rigidbody.velocity);
		collider.enabled = false;
		rigidbody.isKinematic = true;

		if(activateAfterDie.Length > 0){
			for(int a = 0; a < activateAfterDie.Length; a++){
				activateAfterDie[a].SetActive(true);
			}
		}

		if(beautifulDie){
			SlowMoTrigg smt = transform.GetComponent<SlowMoTrigg>();
			if(smt != null){
				smt.runSlowMo(0.2f, 0.1f);
		 	}
		}

		deactivateWeapon();
		
		isDead = true;
		if(doll != null){
			doll.turnOn(rigidbody.velocity);
		} else if(model != null){
			model.gameObject.SetActive(false);
		}
		else{
			// With neither a ragdoll nor a model assigned, a child named Model is hidden.
			transform.FindChild("Model").gameObject.SetActive(false);
		}

		if(dieParticles != null){
			dieParticles.Play();
		}
	}
	
	void throwWeapon(Vector3 velocity){
		if(weaponScript != null){
			weaponScript.throwWeapon(velocity, Player.obj.transform);
		}
	}

	/// <summary>
	/// Starts the upward attack, index 2, unless the weapon is a shooter.
	/// </summary>
	void KillUp(Collider _target){
		if(weaponScript.flyMode != Weapon.FlyMode.Shot){
			finishHim(2);
		}
	}
	
	void KillUpFullbody(Collider _target){
		anim.SetTrigger("UpKill");
	}
	
	IEnumerator disabeKillUp(){
		yield return new WaitForSeconds(0.2F);
		anim.SetBool("UpKill", false);
	}
	
	void KillUpOff(){
	}
	
	/// <summary>
	/// While set, letsThink takes the halt-and-attack branch.
	/// </summary>
	void SideTouched(Collider _target){
		sideTouch = true;
	}
	
	void SideUnTouched(Collider _target){
		sideTouch = false;
	}
	
	/// <summary>
	/// Does nothing when the enemy is not counted, so repeated calls decrement only once.
	/// </summary>
	public void StopAndDeactivate(){
		if(!activated){
			return;
		}
		StopMe();
		activated = false;
		Player.obj.decrementEnemyCount();
	}
	
	
	public void Activate(){
		if(activated){
			return;
		}
		activated = true;
		Player.obj.incrementEnemyCount();
	}

	/// <summary>
	/// With debilTime above zero, the stop happens that many seconds later.
	/// </summary>
	void StopMe(){
		if(debilTime > 0){
			StartCoroutine("stopMeCoroutine");
		} else {
			stopMeDelegate();
		}
	}

	/// <summary>
	/// Zeroes only z, so a falling body keeps its vertical speed; it is skipped while the body is
	/// kinematic.
	/// </summary>
	void stopMeDelegate(){
		if(!rigidbody.isKinematic){
			Vector3 vel = rigidbody.velocity;
			vel.z = 0f;
			rigidbody.velocity = vel;
			anim.SetInteger("Speed", 0);
		}
	}

	IEnumerator stopMeCoroutine(){
		yield return new WaitForSeconds(debilTime);
		stopMeDelegate();
	}

	/// <summary>
	/// Rotates to the opposite facing over 0.8 s. inTurn blocks FixedUpdate's drive, the chase
	/// branch and new turns until turnCallback flips lookForward.
	/// </summary>
	void turnMe(){
		inTurn = true;
		StopMe();
		if(lookForward){
			ani.rotate(transform, new Vector3(0, 180, 0), 0.8f, Ani.Easing.QuadEaseOut, turnCallback, null); 
		} else {
			ani.rotate(transform, new Vector3(0, 0, 0), 0.8f, Ani.Easing.QuadEaseOut, turnCallback, null); 
		}
	}

	void turnCallback(Transform _obj){
		inTurn = false;
		lookForward = !lookForward;
	}

	/// <summary>
	/// Waits until the enemy is counted and the base layer is settled and not stepping up. It then
	/// snaps the rotation to the facing, turns on the brain and weapon, and hands the body to
	/// physics.
	/// </summary>
	void checkAfterActivate(){
		if(!activated || anim.IsInTransition(0) || states["Base Layer.StepUpLeft"] || states["Base Layer.StepUpRight"]){
			return;
		}
		if(lookForward){
			transform.eulerAngles = Vector3.zero;
		} else {
			transform.eulerAngles = new Vector3(0, 180, 0);
		}
		brainOn = true;
		if(weapon != null){
			if(weapon.childCount > 0){
				weapon.GetChild(0).gameObject.SetActive(true);
			}
			weapon.collider.enabled = true;
		}
		spring.ActivateSpring();
		rigidbody.useGravity = true;
		collider.isTrigger = false;
		// Root motion is switched off because FixedUpdate sets the velocity from then on.
		anim.applyRootMotion = false;
		rigidbody.isKinematic = false;

		if(putOnRunLine <= 0){
			rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
		}
	}
	
	void cinematicDone(){
	}

	void setCinematic(){
		anim.SetTrigger("Cinematic");
	}
	
	/// <summary>
	/// Runs once per debilTime tick. If the player is dead, a counted enemy triggers Cinematic
	/// after 1 s and looks away. Otherwise distance controls counting: beyond 14 units the enemy is
	/// uncounted, within it the enemy is counted again unless waitMode is set.
	/// </summary>
	void letsThink(){
		float dist = Vector3.Distance(transform.position, player.transform.position);
		if(player.isDie){
			if(activated){
				Invoke("setCinematic", 1);
				LookAtFromTo(0, 0.5f);
			}
			StopAndDeactivate();
			return;
		}
		// Beyond 14 units the enemy stops and no longer counts as active; inside it activates
		// again, unless it is waiting after giveOdds.
		if(dist > 14){
			StopAndDeactivate();
		} else if(!waitMode){
			Activate();
		}

		if(waitMode){
			if(dist > 2.5f){
				activateWeapon();
				waitMode = false;
				Activate();
			}
			return;
		}

		if(waypoint != null){
			if(!justAttak){
				anim.SetInteger("Speed", 2);
			}
			return;
		}
		
		// flatDist measures the player at the enemy's height, so a height difference is ignored.
		float zVelPlayer = Mathf.Abs(player.rigidbody.velocity.z);
		Vector3 playerPos = player.transform.position;
		playerPos.y = transform.position.y;
		float flatDist = Vector3.Distance(playerPos, transform.position);
		
		// Chases when the player moves fast or is farther than 4 units, unless turning, near a
		// rope or side-touched. The middle branch halts and attacks, and the last branch runs
		// while attacking. Example: flatDist 3, player z speed 2, no rope: the last branch runs,
		// and with dist 3 a melee enemy attacks.
		if((zVelPlayer > 7f || flatDist > 4f) &&
		   !inTurn &&
		   (!player.isOnRope() || flatDist > 7)&&
		   !sideTouch && activated){
			  	if((dist<=3 && (weaponScript == null || weaponScript.flyMode != Weapon.FlyMode.Shot)) || (weaponScript != null && weaponScript.flyMode == Weapon.FlyMode.Shot && weaponScript.canShoot())){
					finishHim(1);
				}
			if(!justAttak){
				anim.SetInteger("Speed", 2);
			}
			
		} else if ((zVelPlayer < 1f && flatDist <= 1) || inTurn || (player.isOnRope() && flatDist <= 4) || sideTouch || !activated){
			anim.SetInteger("Speed", 0);
			if(weaponScript == null || weaponScript.flyMode != Weapon.FlyMode.Shot){
				finishHim(1);
			}
		} else {
			if((dist<=3 && (weaponScript == null || weaponScript.flyMode != Weapon.FlyMode.Shot)) || (weaponScript != null && weaponScript.flyMode == Weapon.FlyMode.Shot && weaponScript.canShoot())){
				finishHim(1);
			}
			if(!justAttak){
				anim.SetInteger("Speed", 2);
			}
		}
	}

	/// <summary>
	/// Shoots only when the weapon has a Weapon component; the sound plays only for shooter
	/// weapons.
	/// </summary>
	public void Shoot(){
		if(weapon != null){
			Weapon we = weapon.GetComponent<Weapon>();
			if(we != null){
				we.shoot();
			}
		}
		if(weaponSound != null && weaponScript.flyMode == Weapon.FlyMode.Shot){
			weaponSound.SendMessage("playAudio");
		}
	}

	/// <summary>
	/// Sets AttakIndex and full upper-layer weight only when no attack is pending, and
	/// dropVariables resets both later. Melee sound plays on every call, even when an attack is
	/// already pending.
	/// </summary>
	void finishHim(int index = 0){
		if(!canSee){
			return;
		}
		if(activated && anim.GetInteger("AttakIndex") == 0){
			anim.SetInteger("AttakIndex", index);
			anim.SetLayerWeight(1, 1f);
		}

		if(weaponSound != null && weaponScript.flyMode != Weapon.FlyMode.Shot){
			weaponSound.SendMessage("playAudio");
		}
	}

	void LateUpdate(){
		// A null states means Start has not run yet.
		if(states == null || isDead){
			return;
		}
	
		if(groundAura != null){
			if(groundAura.isOnGround()){
				anim.SetBool("GroundTouch", true);
			} else {
				anim.SetBool("GroundTouch", false);
				anim.SetBool("Jump", false);
			}
		}

		if(lookAt != null && player != null){
			// Casts from the head to a point 0.75 units up the player, extended by 0.3. Any hit
			// tagged Ground blocks sight.
			Vector3 playerOffset = player.transform.up * 0.75f;
			Vector3 dir = (player.transform.position + playerOffset) - lookAt.solver.head.transform.position;
			float dist = Vector3.Distance(lookAt.solver.head.transform.position, player.transform.position + playerOffset) + 0.3f;
			RaycastHit[] hits = Physics.RaycastAll(lookAt.solver.head.transform.position, dir, dist);
			Debug.DrawRay(lookAt.solver.head.transform.position, dir*dist, Color.red);
			canSee = true;
			foreach(RaycastHit h in hits){
				if(h.collider.tag == "Ground"){
					canSee = false;
					break;
				}
			}
			if(activated){
				if(canSee){
					// A blend starts only from the exact end values, so a blend already under way
					// is not restarted every frame.
					if(lookAt.solver.IKPositionWeight == 0){
						LookAtFromTo(1, 0.5f);
					}
				} else {
					if(lookAt.solver.IKPositionWeight == 1){
						LookAtFromTo(0, 0.5f);
					}
				}
			}
		}
		if(player != null){
			lookAt.solver.IKPosition = player.transform.position;
		}

		if(anim != null)
		{
			AnimatorStateInfo stateInfo = anim.GetCurrentAnimatorStateInfo(0);
			foreach(string key in statesKeys){
				// Compares hashes of the full layer-qualified state names.
				if(stateInfo.nameHash == Animator.StringToHash(key)){
					states[key] = true;
				} else {
					states[key] = false;
				}
			}
			stateInfo = anim.GetCurrentAnimatorStateInfo(1);
			foreach(string key in upperStatesKeys){
				if(stateInfo.nameHash == Animator.StringToHash(key)){
					upperStates[key] = true;
				} else {
					upperStates[key] = false;
				}
			}
		}

		// letsThink runs on the frame after curDebilTime reaches debilTime; with debilTime 0 it
		// runs every frame.
		if(!brainOn){
			checkAfterActivate();
		} else if(curDebilTime >= debilTime){
			curDebilTime = 0;
			letsThink();
		} else {
			curDebilTime += Time.deltaTime;
		}
		dropVariables();

		if(waypoint != null){
			return;
		}
		// Turns once the player's z passes to the side behind the enemy's facing.
		if(!inTurn && brainOn && activated){
			if(lookForward && transform.position.z > player.transform.position.z){
				turnMe();
			} else if(!lookForward && transform.position.z < player.transform.position.z){
				turnMe();
			}
		}
	}

	/// <summary>
	/// Once an attack state is entered, AttakIndex is cleared so the attack is not triggered again.
	/// Back in UpperIdle with no attack pending, layer 1 drops to weight 0. Reaching Jump_end
	/// outside a transition clears inJump.
	/// </summary>
	void dropVariables(){
		if(anim != null)
		{
			if(upperStates["UpperBody.Attak"] || upperStates["UpperBody.AttakUp"] || upperStates["UpperBody.Throw"]){
				anim.SetInteger("AttakIndex", 0);
			}
			if(anim.GetLayerWeight(1) == 1 && upperStates["UpperBody.UpperIdle"] && anim.GetInteger("AttakIndex") == 0){
				anim.SetLayerWeight(1, 0);
			}
			if(!anim.IsInTransition(0) && states["Base Layer.Jump_end"]){
				inJump = false;
			}
		}
	}
	
	/// <summary>
	/// z becomes Velocity × facing sign × speedMultiplier; for example Velocity 3 facing -z with a
	/// multiplier of 1.5 gives -4.5. This is skipped mid-jump so the jump's z speed holds, and a
	/// Velocity of zero leaves z alone.
	/// </summary>
	void FixedUpdate(){
		if(anim != null && !inTurn && !rigidbody.isKinematic){
			if(anim.GetFloat("Velocity") != 0 && !inJump){
				Vector3 vel = rigidbody.velocity;
				vel.z = anim.GetFloat("Velocity") * (lookForward ? 1 : -1) * speedMultiplier;
				rigidbody.velocity = vel;
			}
		}
		if(anim != null){
			anim.SetFloat("VerticalVelocity", rigidbody.velocity.y);
		}
	}
}
