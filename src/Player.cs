/*
 * Runs a side-scrolling character body in the Y–Z plane. Update feeds the animator-backed state
 * machine from the aura's ground, wall and catch queries, then chooses between jump, hook throw,
 * wall smack and ledge catch. FixedUpdate applies run speed, turning and velocity caps, or swim
 * steering while in water. Movement is tracked by flags (inJump, inCatch, onWall, onRope,
 * isInWater) that resetStates and short timed coroutines clear. Coroutines are started by name so
 * StopCoroutine can cancel them. Each rigidbody constraint set here keeps X position frozen.
 */
using UnityEngine;
using System.Collections;

public class Player : MonoBehaviour {	
	public AuraManager aura;
	public Transform catchPoint;
	/// <summary>
	/// setRope reads entries 0 and 1, one per hand, so this needs at least two points.
	/// </summary>
	public Transform[] ropePoint;
	public Transform weapon;
	public SoundPlayer emotions;
	/// <summary>
	/// True means facing and moving toward negative Z: rotateManager yaws to 180° and JumpLeft
	/// pushes along -Z.
	/// </summary>
	public bool reverce = false;
	public ParticleSystem sandDust;
	public PlayerShield shield;
	public PlayerEffects effects;
	
	private StateMachine sm;
	/// <summary>
	/// Hip-holster pose captured in Awake so putWeapon can restore it after takeWeapon reparents
	/// the weapon to the hand.
	/// </summary>
	private Vector3 weaponPlace;
	private Quaternion weaponRot;
	private PlayerSpring spring;
	
	private Vector3 reverceDirection;
	private float jumpStartTime;
	private Transform rope;
	private RopeController ropeHook;
	private float lastFootstepTime;
	/// <summary>
	/// Time of the last dive; jumpFromWater gives an exit leap only if at least 0.8 s have passed
	/// since then.
	/// </summary>
	private float lastDive;
	private bool inCatch = false;
	private bool inJump = false;
	private bool onWall = false;
	private bool withWeapon = false;
	private bool onRope = false;
	private bool needToDie = false;
	/// <summary>
	/// Set by throwRope for 0.1 s so that setRope ignores a rope touched right after letting go.
	/// </summary>
	private bool onRopeStopper = false;
	private CapsuleCollider capCol;
	private PlayerAction action;
	private GameObject messageObject;
	private PlayerSoundController soundController;
	/// <summary>
	/// Count of nearby enemies, kept at zero or above; any positive value blocks checkpoints in
	/// isCanPutCheckpoint.
	/// </summary>
	private int enemyCount;
	private PlayerClothController clothController;
	
	private bool cornerCatched = false;
	private float vertDist;
	
	[HideInInspector]
	public bool canCatch = true;
	
	/// <summary>
	/// Cached instance shared by obj and getPlayer, filled on first lookup by the "Player" tag.
	/// </summary>
	public static Player iAm;
	[HideInInspector]
	public Controll control;
	[HideInInspector]
	public Train train;
	NewTrain newTrain;
	[HideInInspector]
	public bool isDie = false;
	[HideInInspector]
	public bool isInWater = false;
	[HideInInspector]
	public bool active = false;
	[HideInInspector]
	public bool underwaterStopper;
	[HideInInspector]
	public bool immortal = false;
	[HideInInspector]
	public bool disableCheckpoint = false;
	[HideInInspector]
	public float speedMultiplier = 1;
	[HideInInspector]
	public float jumpHMultiplier = 1;
	[HideInInspector]
	public float jumpVMultiplier = 1;
	
	/// <summary>
	/// Base jump speeds. With every multiplier at 1 and facing +Z, JumpForward sets velocity (0,
	/// 14, 7.5).
	/// </summary>
	private float vJump = 14f;
	private float hJump = 7.5f;
	private bool run = true;
	private float footstepDelay = 0.165f;
	private bool canJump = true;
	private bool canWallSmack = true;
	/// <summary>
	/// Reference count for setFun: each true adds one, each false removes one, floored at zero;
	/// "Fun" stays on while it is above zero.
	/// </summary>
	private int funCount;
	
	void Awake () {
		control = transform.GetComponent<Controll>();
		spring = transform.GetComponent<PlayerSpring>();
		ropeHook = transform.GetComponent<RopeController>();
		soundController = transform.GetComponent<PlayerSoundController>();
		capCol = transform.GetComponent<CapsuleCollider>();
		clothController = transform.GetComponent<PlayerClothController>();

		// Every other method reads and writes animator parameters through sm, so sm.anim must be
		// assigned here before the first Update.
		sm = new StateMachine();	
		sm.anim = transform.GetComponent<Animator>();
		
		weaponPlace = weapon.localPosition;
		weaponRot = weapon.localRotation;
		jumpStartTime = Time.time;
		
		// A 180° yaw, used as the facing when reverce is set.
		reverceDirection = new Vector3(0, 180, 0);
	}
	
	public Quaternion getRootBone() {
		return sm.anim.rootRotation;
	}
	
	public PlayerSpring getSpring() {
		return spring;
	}
	
	void Jump () {		
		if (canJump == false) {
			return;
		}
		// A jump needs something to push off: ground (type not 0), a wall smack, water, a ledge
		// catch or a rope.
		if (inJump == false && (aura.getGroundType() != 0 || sm.getBool("WallSmack") == true || isInWater == true || sm.getBool("Catch") == true || onRope == true)) {
			
			control.onControllEnd();
			
			inJump = true;
			DB.obj.getPlayerInfo().jumpCount ++;
			
			sm.setVar("Jump", true);
			
			soundController.playJump();
			playEmotion(PlayerEmotions.Jump, 50);			
			
			// Order matters: rope first, then ledge, then ground, then wall. A rope jump also
			// catches the ledge and wall cases.
			if (onRope == true) {
				ropeJump();
			}
			else if (inCatch == true) {
				catchJump();
			}
			else if (onWall == false) {
				stopRun();
				JumpForward();
				// Off a wall with no ground under it, the forward velocity is overwritten at once
				// by the reversed wall jump.
				if (sm.getBool("WallSmack") == true && aura.getGroundType() == 0) {
					JumpReverce();
				}
			}
			else {
				JumpReverce();
			}
			// jumpStartTime stamps the jump start; Update waits 0.05 s and resetStates waits 0.15 s
			// after it before accepting another jump or clearing inJump.
			jumpStartTime = Time.time;
		}
	}
	
	/// <summary>
	/// canJump stays false until the coroutine ends. Overlapping calls start several coroutines,
	/// and the first to finish re-enables jumping.
	/// </summary>
	public void disableJump(float dur = 0.15f) {
		canJump = false;
		StartCoroutine("enableJump", dur);
	}
	
	private IEnumerator enableJump(float dur) {
		yield return new WaitForSeconds(dur);
		canJump = true;
	}
	
	/// <summary>
	/// percent is handed on as the chance to play. Nothing plays once dead or with no SoundPlayer
	/// set.
	/// </summary>
	public void playEmotion(PlayerEmotions emoName, int percent) {
		if (emotions != null && !isDie) {
			emotions.chancePlayAudio(percent, emoName.ToString());
		}
	}
	
	void startRun () {
		run = true;
	}
	
	void stopRun () {
		run = false;
	}
	
	void JumpForward () {
		// Z follows transform.forward.z, so the same jump goes to -7.5 when the body faces back.
		Vector3 vel = new Vector3(0f, vJump * jumpVMultiplier, hJump * jumpHMultiplier * transform.forward.z * speedMultiplier);
		setVelocity(vel);
	}
	
	void JumpLeft (float forceH = 1f, float forceV = 1f) {
		// Always pushes toward -Z, whatever the facing, scaled by forceH and forceV.
		Vector3 vel = new Vector3(0f, vJump * jumpVMultiplier * forceV, hJump * jumpHMultiplier * -1 * forceH * speedMultiplier);
		setVelocity(vel);
	}
	
	void JumpRight (float forceH = 1f, float forceV = 1f) {
		Vector3 vel = new Vector3(0f, vJump * jumpVMultiplier * forceV, hJump * jumpHMultiplier * forceH * speedMultiplier);
		setVelocity(vel);
	}
	
	/// <summary>
	/// Flips facing and leaves the wall, then jumps the new way with 0.9 horizontal and 1.1
	/// vertical force. With multipliers at 1, a jump to -Z is (0, 15.4, -6.75).
	/// </summary>
	void JumpReverce () {
		reverce = !reverce;
	
		unSmackOnWall();

		float forceH = 0.9f;
		float forceV = 1.1f;
		
		if (reverce) {
			JumpLeft(forceH, forceV);
		}
		else {
			JumpRight(forceH, forceV);
		}
	}
	
	void ropeUncatch () {
		
	}
	
	void ropeJump () {
		// Called only from Jump, after inJump is set there, so the rope is released before the
		// delayed leap.
		if (inJump == true) {
			throwRope();
		}
		StartCoroutine("jumpFromRope");
	}
	
	public void dive () {
		soundController.playFallingInWater();
	
		sm.setVar("inWater", true);
		isInWater = true;
		// The swim tooltip shows only in level 28 until the Swim tutorial is marked done.
		if (!DB.getTutorDoneByType(TutorialType.Swim) && Application.loadedLevel == 28) {
			Tutorial.inSwimTutor = true;
			Interface.obj.setTooltip("swimTutorial");
		}
		lastDive = Time.time;
		spring.DeactivateSpring();		
		control.continiusControllEnable();
		// Y and Z rotation stay locked but X rotation is freed, so checkSwimControl can pitch the
		// body toward its swim target.
		rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
	}
	
	public void jumpFromWater () {
		// While underwaterStopper is set, the body cannot leave the water.
		if (underwaterStopper == false) {
			soundController.playJumpFromWater();

			sm.setVar("inWater", false);
			isInWater = false;
			rigidbody.useGravity = true;
			spring.ActivateSpring();
			control.onControllEnd();
		
			// Example: a dive at t = 10 followed by an exit at t = 10.5 gives no leap. An exit at
			// t = 11 leaps toward the control point at 1.2× force, which is (0, 16.8, ±9).
			if (Time.time >= lastDive + 0.8f) {
				if (Bonus.inLifeProcess == false) {
					Vector3 axis = control.getCurPosWorldSpace();
					Vector3 dist = axis - transform.position;
					rigidbody.drag = 0;
					if (dist.z < 0) {
						reverce = true;
						JumpLeft(1.2f, 1.2f);
					}
					else {
						reverce = false;
						JumpRight(1.2f, 1.2f);
					}
				}
			}
			else {
				control.onControllEnd();
			}
			control.continiusControllDisable();
			// After 0.05 s, retConst stands the capsule upright (direction 1, Y axis) and locks
			// all rotation again.
			StartCoroutine("retConst");
		}
	}
	
	private IEnumerator retConst () {
		yield return new WaitForSeconds(0.05f);
		capCol.direction = 1;
		rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotation;
	}
	
	void checkSwimControl () {
		// UpDown on the control means a swim target is held. Otherwise the body rights itself and
		// gravity returns.
		if (control.getAxis() == AxisKey.UpDown) {
			if (rigidbody.isKinematic) {
				return;
			}
			// Gravity still on means the first swim step: the velocity is zeroed once, then
			// gravity is turned off below.
			if (rigidbody.useGravity) {
				rigidbody.velocity = Vector3.zero;
			}
			rigidbody.angularVelocity = Vector3.zero;
			Vector3 axis = control.getCurPosWorldSpace();
			// A zero vector means no target point, so no force or turn is applied this step.
			if (axis.magnitude == 0) {
				return;
			}
			Vector3 dist = axis - transform.position;
			reverce = dist.z < 0;
			
			// Lays the capsule along its Z axis so the collider matches the horizontal swim pose.
			capCol.direction = 2;
			
			rigidbody.useGravity = false;
			
			sm.setVar("Swim", true);
			
			if (Tutorial.inSwimTutor) {
				DB.setTutorDoneByType(TutorialType.Swim);
				Tutorial.inSwimTutor = false;
				StartCoroutine("disableSwimTutor");
			}
			
			Quaternion look = Quaternion.LookRotation(dist);
			transform.rotation = Quaternion.Slerp(transform.rotation, look, Time.deltaTime * 3f);
			// A constant 1800 force toward the target, whatever its distance. Only the direction
			// of dist is used.
			rigidbody.AddForce(dist.normalized * 1800);
		}
		else {
			capCol.direction = 1;
			Vector3 uprightEuler = transform.eulerAngles;
			uprightEuler.x = 0;
			uprightEuler.z = 0;
			Quaternion look = Quaternion.Euler(uprightEuler);
			transform.rotation = Quaternion.Slerp(transform.rotation, look, Time.deltaTime * 3f);
		
			rigidbody.useGravity = true;
			
			sm.setVar("Swim", false);
		}
	}
	
	private IEnumerator disableSwimTutor() {
		yield return new WaitForSeconds(5f);
		Interface.obj.disableTooltip();
	}
	
	void destroyJoints () {
		// Removes every HingeJoint on the body, including both joints that setRope may have added.
		HingeJoint[] joints = gameObject.GetComponents<HingeJoint>();
		
		foreach (HingeJoint joint in joints) {
			Destroy(joint);
		}
	}
	
	public void throwRope () {
		// Joints and constraints are reset before the null check, so the body is freed even when
		// no rope is stored.
		destroyJoints();
		rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotation;
		spring.ActivateSpring();
	
		if (rope == null) {
			return;
		}
		ChainRope ch = rope.GetComponent<ChainRope>();
		// "Def" is the sound key used when the chain has no physic material.
		string matName = "Def";
		if (ch != null) {
			ch.uncatch();
			if (ch.chain1.collider.sharedMaterial != null) {
				matName = ch.chain1.collider.sharedMaterial.name;
			}
		}
		RopeLine rl = rope.GetComponent<RopeLine>();
		if (rl != null) {
			rl.uncatch();
			
		}
		
		soundController.playRopeCatch(matName);
		
		rope = null;
		onRope = false;
		onRopeStopper = true;
		StartCoroutine("disableRopeStopper");
		// Also retracts a hook that exists and is not being reeled in.
		if (ropeHook.created && ropeHook.inTake == false) {
			ropeHook.uncatch();
		}
	}
	
	public RopeController getRopeHook() {
		return ropeHook;
	}
	
	private IEnumerator disableRopeStopper() {
		yield return new WaitForSeconds(0.1f);
		onRopeStopper = false;
	}
	
	private IEnumerator jumpFromRope () {
		// Four end-of-frame waits. By then the joints removed in throwRope, whose Destroy Unity
		// defers to the end of the frame, no longer hold the body when the leap velocity is set.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		float jumpMh = 1.1f;
		float jumpMv = 1.1f;
		if (reverce) {
			JumpLeft(jumpMh, jumpMv);
		}
		else {
			JumpRight(jumpMh, jumpMv);
		}
	}
	
	/// <summary>
	/// Freezes the body as a corpse: kinematic, no collisions, no animation. resetPlayerBuffs
	/// re-enables the collider and clears isDie.
	/// </summary>
	public void prepareToDie () {
		destroyJoints();
		rigidbody.isKinematic = true;
		isDie = true;
		
		collider.enabled = false;
		
		sm.anim.enabled = false;
	}
	
	void catchJump () {
		// Only a finished catchCorner sets cornerCatched, so a jump during the 0.1 s pull does
		// nothing here.
		if (cornerCatched == false) {
			return;
		}
		
		StartCoroutine("catchJumpCor");
	}
	
	private IEnumerator catchJumpCor () {
		
		sm.setVar("Catch", false);
		
		float startTime = Time.time;
		float duration = 0.2f;
		Vector3 startPos = transform.position;
		// Climbs onto the ledge: 1.8 up and 0.3 forward over 0.2 s with ease-out.
		Vector3 endPos = transform.position + Vector3.up * 1.8f + transform.forward * 0.3f;
		playEmotion(PlayerEmotions.Landing, 50);
		while (Time.time < startTime + duration) {
			// If the player is stopped mid-climb, the coroutine quits and leaves the body part-way
			// up.
			if (! active) {
				yield break;
			}
			float delta = Ani.QuadEaseOut(Time.time - startTime, 0, 1, duration);
			transform.position = Vector3.Lerp(startPos, endPos, delta);
			yield return new WaitForEndOfFrame();
		}
				
		transform.position = endPos;
		thorCatchCorner();
	}
	
	/// <summary>
	/// Ends any catch: stops the pull coroutine by name, makes the body dynamic again, restores the
	/// spring and running, and refreshes the landing data.
	/// </summary>
	public void thorCatchCorner () {
		StopCoroutine("catchCorner");
		sm.setVar("Catch", false);
		if (transform.rigidbody != null) {
			transform.rigidbody.isKinematic = false;	
		}
		spring.ActivateSpring();
		startRun();
		groundChecker(true);
		
		cornerCatched = false;
	}
	
	void findCornerToCatch () {
		// The probe point sits 10 up and some distance along Z; it is projected onto the wall's
		// bounds and pinned to the player's X.
		Vector3 beforePoint = Vector3.forward * -10f;
		if (reverce) {
			beforePoint *= -10f;
		}
		Vector3 beforePointWorld = transform.position + (beforePoint + transform.up * 10);
		Transform wall = aura.getWall();
		if (wall.collider == null) {
			return;
		}
		
		beforePointWorld = wall.collider.ClosestPointOnBounds(beforePointWorld);
		beforePointWorld.x = transform.position.x;
		float d = Vector3.Distance(beforePointWorld, catchPoint.position);
		
		groundChecker(true);
		
		// Height of the ledge top above the feet, plus the distanceToLand just refreshed by
		// groundChecker(true).
		vertDist = beforePointWorld.y - transform.position.y + sm.getFloat("distanceToLand");
		// A ledge 0.2 to 1.2 above while not rising faster than 2 is stepped over with a jump
		// rather than hung from. Example: a ledge top 0.8 up and 0 to land gives 0.8, so it jumps.
		if (vertDist < 1.2f && vertDist > 0.2f && rigidbody.velocity.y < 2) {
			sm.setVar("Jump", true);
			inJump = true;
		}
		else if (d < 1.1f) {
			StartCoroutine("catchCorner", beforePointWorld);
		}
		else {
			sm.setVar("Catch", false);
		}
	}
	
	void lowerJump () {
		StartCoroutine("lowerJumpCor");
	}
	
	private IEnumerator lowerJumpCor () {
		// A short hop at 0.7 of full height (9.8 with multipliers at 1). After 0.3 s comes a 3.75
		// push in the facing direction.
		setVerticalVelocity(vJump * jumpVMultiplier * 0.7f);
		yield return new WaitForSeconds(0.3f);
		
		setHorisontalVelocity((hJump * jumpHMultiplier * 0.5f) * (reverce == true ? -1f : 1f));
		sm.setVar("upperActivity", 0);
	}
	
	/// <summary>
	/// Pulls the body kinematically over 0.1 s, one FixedUpdate at a time, until catchPoint sits on
	/// pos.
	/// </summary>
	private IEnumerator catchCorner (Vector3 pos) {
		stopRun();
		spring.DeactivateSpring();
		setVelocity(Vector3.zero);
		if (transform.rigidbody != null) {
			transform.rigidbody.isKinematic = true;	
		}
		
		float startTime = Time.time;
		float duration = 0.1f;
		// Body position is the corner minus the hand offset. The offset's Z is mirrored when the
		// body is turned 180°.
		Vector3 deltaPos = catchPoint.localPosition;
		if (reverce) {
			deltaPos.z *= -1f;
		}
		while (Time.time < startTime + duration) {
			Debug.DrawRay(pos, Vector3.up, Color.red);
			float dist = Vector3.Distance(pos, catchPoint.position);
			if (dist > 1.1f) {
				sm.setVar("Catch", false);
				// The catch is let go: the body falls free again and the pull ends.
				thorCatchCorner();
				yield break;
			}
			float delta = (Time.time - startTime) / duration;
			Vector3 catchPos = Vector3.Lerp(catchPoint.position, pos, delta);
			if (transform.rigidbody != null) {
				transform.rigidbody.MovePosition(catchPos - deltaPos);
			}
			yield return new WaitForFixedUpdate();
		}
		
		if (transform.rigidbody != null) {
			transform.rigidbody.MovePosition(pos - deltaPos);
		}
		
		// Allows catchJump to climb from here on.
		cornerCatched = true;

	}
	
	public void disableGround () {
		sm.setVar("GroundType", 0);
	}
	
	public void setAction (PlayerAction _action) {
		action = _action;
	}
	
	public void removeAction (PlayerAction _action) {
		if (action == _action) {
			action = null;
		}
	}
	
	public void playEquilibrium () {
		setCinematic(10);
	}
	
	public void stopCinematic () {
		setCinematic(0);
	}
	
	public void setCinematic (int _cin) {
		// Values used here: 0 is none, 2 to 9 are victory cinematics, 10 is balancing. resetStates
		// returns any other non-None state to 0.
		sm.setVar("Cinematic", _cin);
	}
	
	public void setVictoryCinematic (GameObject _messageObject) {
		messageObject = _messageObject;
		sm.anim.applyRootMotion = true;
		// Random.Range with ints excludes the top, so this gives 2 to 9.
		int cin = Random.Range(2,10);
		sm.setVar("Cinematic", cin);
	}
	
	private void cinematicDone () {
		// Forwards the finish to whoever requested the victory cinematic, if anyone did.
		if (messageObject != null) {
			messageObject.SendMessage("cinematicDone");
		}
	}
	
	void smackOnWall () {
		if (aura.canI(PlayerActivity.WallSmack)) {
			
			sm.setVar("Jump", false);
		
			playEmotion(PlayerEmotions.Landing, 30);
			setVelocity(Vector3.zero);
			spring.DeactivateSpring();
			// Drag 2.5 slows the slide down the wall. FixedUpdate also pushes the body into the
			// wall while onWall is set.
			rigidbody.drag = 2.5f;
			
			soundController.playLanding(aura.getWallMatName());
			
			onWall = true;
		}
	}
	
	void unSmackOnWall () {
		spring.ActivateSpring();
		rigidbody.drag = 0;
		
		startRun();
		
		onWall = false;
	}
	
	void takeWeapon () {
		Transform bone = sm.anim.GetBoneTransform(HumanBodyBones.LeftHand);
		
		weapon.parent = bone;
		weapon.localPosition = new Vector3(-0.1f, -0.02f, 0);
		weapon.localRotation = new Quaternion();
		weapon.localScale = new Vector3(1.3f, 1.3f, 1.3f);
		
		withWeapon = true;
	}
	
	void putWeapon () {
		Transform bone = sm.anim.GetBoneTransform(HumanBodyBones.Hips);
		
		weapon.parent = bone;
		weapon.localPosition = weaponPlace;
		weapon.localRotation = weaponRot;
		weapon.localScale = Vector3.one;
		
		withWeapon = false;
	}
	
	// Update is called once per frame
	void Update () {
		// The state machine updates first so every query below sees this frame's animator state.
		sm.update();
		
		// In water, all control is left to checkSwimControl in FixedUpdate.
		if (sm.getBool("inWater") == true) {
			return;
		}
		
		sm.setVar("GroundType", aura.getGroundType());
		sm.setVar("Reverce", reverce);
		if (sm.getBool("Start")) {
			sm.setVar("Run", aura.canI(PlayerActivity.Run));
		}
		else {
			sm.setVar("Run", false);
		}
		// Jump is a one-frame pulse: a value set by Jump is cleared on the next Update.
		if (sm.getBool("Jump")) {
			sm.setVar("Jump", false);
		}
		sm.setVar("onRope", onRope);
		sm.setVar("modelRotation", Vector3.Angle(transform.forward, Vector3.forward));
		
		groundChecker();
		
		if (control.action() && active) {
			// A ground jump waits 0.05 s after the last one. A ledge hang or rope hold can always
			// jump while not already jumping.
			if ((aura.canI(PlayerActivity.Jump) && 
				inJump == false &&
				inCatch == false && 
				(Time.time - jumpStartTime) > 0.05f) || (inCatch == true && inJump == false) || (onRope == true && inJump == false)) {
				Jump();
			}
			else if (ropeHook.canCreate() && !sm.inSecTrans && !sm.isInSec("ThrowHook")) {
				throwHook();
			}
		}
		else if(control.action() && action != null) {
			setCinematic(action.getCinematicIndex());
			action.action();
		}
		
		// Ground detection is turned off only while the body is tilted on a slide.
		if (!inVerticalState() && (sm.isInLocomotion("Slide") || sm.isInLocomotion("LegSlide"))) {
			aura.disableGround();
		}
		else {
			aura.enableGround();
		}

		if (aura.canI(PlayerActivity.WallSmack) && canWallSmack) {
			if (onWall == false && inVerticalState()) {
				sm.setVar("WallSmack", true);
				if (rigidbody != null) {
					// The smack happens only once upward speed has dropped below 0.1, so a rising
					// body slides up past the wall first.
					if (rigidbody.velocity.y < 0.1f) {
						takeWeapon();
						smackOnWall();
					}
				}
			}
		}
		else {
			sm.setVar("WallSmack", false);
			if (onWall) {
				unSmackOnWall();
			}
		}
		
		if (aura.canI(PlayerActivity.Catch) && inCatch == false && canCatch && inVerticalState()) {
			startCatchCroner();	
		}
		
		setSound();
		
		resetStates();
	}
	
	void OnTriggerEnter (Collider _other) {
		if ((_other.transform.parent != null) && (_other.transform.parent.tag == "ActivatorsHolder")) {
			CheckpointInstantController.obj.addObjToActivate(_other.transform.GetSiblingIndex());
		}
	}
	
	void setSound () {
		if (sm.isInLocomotion("Run") && isDie == false) {
			soundController.playFootstep(aura.getGroundMatName());
			if (aura.getGroundMatName() == "Sand") {
				if (sandDust != null) {
					// Sand dust is limited to one burst per 0.165 s, about six per second.
					if (Time.time >= lastFootstepTime + footstepDelay) {
						sandDust.Play();
						lastFootstepTime = Time.time;
					}
				}
			}
		}
		if (sm.isInJump("End")) {
			soundController.playLanding(aura.getGroundMatName());
		}
		
		if ((sm.isInLocomotion("Slide") && isDie == false) || (sm.isInLocomotion("LegSlide") && isDie == false)) {
			soundController.playSlide();
		}
		else {
			soundController.resetSlide();
		}
		
		if (sm.isInRope("Slide") && isDie == false) {
			soundController.playRopeSlide();
		}
		else {
			soundController.resetRopeSlide();
		}
		
		if (sm.isInJump("Fly") || sm.isInJump("Fall")) {
			soundController.resetLanding();
		}
	}
	
	bool inVerticalState () {
		// Upright means pitch within 5° of level: Euler X in (355, 360) or [0, 5).
		if (transform.eulerAngles.x > 355 || transform.eulerAngles.x < 5) {
			return true;
		}
		return false;
	}
	
	void throwHook () {
		if (isDie) {
			return;
		}
		DB.obj.getPlayerInfo().ropeThrowCount ++;

		soundController.playRopeThrow();
	
		ropeHook.createRope();
	}
	
	/// <summary>
	/// Clamps each axis to its limit with its sign, e.g. velocity (0, 30, 30) becomes y = 20 and
	/// z = 15.
	/// </summary>
	void limitVelocity () {
		Vector3 curVel = rigidbody.velocity;
		Vector3 normVel = curVel.normalized;
		float maxZ = 15f;
		float maxY = 20f;
		if (Mathf.Abs(curVel.z) > maxZ) {
			curVel.z = maxZ * Mathf.Sign(normVel.z);
		}
		if (Mathf.Abs(curVel.y) > maxY) {
			curVel.y = maxY * Mathf.Sign(normVel.y);
		}
		setVelocity(curVel);
	}
	
	float legSlideProcess () {
		// A 1-unit ray cast down from 0.1 above the feet.
		Ray ray = new Ray(transform.position + (Vector3.up / 10f), Vector3.up * -1f);
		RaycastHit hit;
		
		if (Physics.Raycast(ray.origin, ray.direction, out hit, 1f)) {
			if (hit.collider.tag == "LegSlide" || hit.collider.tag == "Slide") {
				Vector3 reflect = Vector3.Reflect(ray.direction, hit.normal);
				float maxAngle = 30;
				if (sm.isInLocomotion("Slide")) {
					maxAngle = 45;
				}
				// Reflecting "down" off a slope tilted θ gives a ray 2θ from up, so half of that
				// is θ. Example: a 20° LegSlide slope gives 30 − 20 = 10, negated when facing +Z.
				float angle = maxAngle - Vector3.Angle(Vector3.up, reflect.normalized) / 2;
				if (reverce) {
					return angle;	
				}
				else {
					return -angle;
				}
			}
		}
		
		return 0;
	}
	
	void groundChecker (bool ignoreVelocity = false) {
		if (rigidbody != null) {
			float min = 10;
			Vector3 point = Vector3.zero;
			// Ground is cast for only while falling faster than 1, or when forced. Otherwise
			// distanceToLand reports the starting 10.
			if (rigidbody.velocity.y < -1 || ignoreVelocity) {
				RaycastHit[] hits = Physics.RaycastAll(transform.position, transform.up * -1, 5f);
			
				foreach (RaycastHit hit in hits) {
					if (hit.collider.tag == "Ground") {	
						// The nearest "Ground" hit within 5 units below wins.
						float curDist = Mathf.Abs((transform.position - hit.point).y);
						if (curDist < min) {
							point = hit.point;
							min = curDist;
						}
					}
				}
			}
			
			if (min > 10) {
				min = 100f;
			}

			float vertVel = Mathf.Abs(rigidbody.velocity.y);
			
			float t = 0f;
			
			if (min > 0 && vertVel > 0) {
				// Time to land is the distance over vertical speed. Example: 3 units while falling
				// at 6 gives 0.5 s.
				t = min / vertVel;
			}
			
			sm.setVar("distanceToLand", min);
			sm.setVar("timeToLand", t);
		}
	}
	
	void startCatchCroner () {
		// inCatch is set before the search, so Update will not start another catch while this one
		// resolves.
		inCatch = true;
		findCornerToCatch();
		sm.setVar("Catch", true);
	}
	
	void FixedUpdate () {
		if (sm.getBool("inWater") == false) {
			float velocity = sm.getFloat("Velocity");
			
			// Run speed comes from the animator's Velocity parameter. It is also applied during
			// the climb and low-ledge states, so those keep moving forward.
			if ( (aura.canI(PlayerActivity.Run) && run == true && inJump == false && aura.getGroundType() <= 1) || sm.isInCatch("Catch_Jimp") || sm.isInCatch("Lower_Jump") ) {
				setHorisontalVelocity(velocity * transform.forward.z * speedMultiplier);
				// Animation speed follows speedMultiplier only while run speed is being applied.
				sm.anim.speed = speedMultiplier;			
			}
			else {
				sm.anim.speed = 1;
			}
			
			if (rigidbody == null) {
				return;
			}
			
			sm.setVar("VerticalVelocity", rigidbody.velocity.y);
			
			if (onWall) {
				// Holds the body against the wall during a smack.
				rigidbody.AddForce(transform.forward * 100f);
			}
		}
		
		if (sm.getBool("inWater")) {
			checkSwimControl();
		}
		else {
			rotateManager();
			limitVelocity();
		}	
	}
	
	public void setRope (Rope _rope, bool useLimits = true) {
		// Touches in the 0.1 s after throwRope are ignored.
		if (onRopeStopper) {
			return;
		}
		// The rope is the parent of the touched segment. Its children are the links searched by
		// getClosestChain.
		rope = _rope.transform.parent;
		
		string type = "Def";
		if (_rope.collider.sharedMaterial != null) {
			type = _rope.collider.sharedMaterial.name;
		}
		soundController.playRopeCatch(type);
		
		onRope = true;
		spring.DeactivateSpring();
		setVerticalVelocity(0);
		// Each hand point joins to its nearest link, and that link is moved onto the hand before
		// the joint is made.
		Transform holdOn = getClosestChain(ropePoint[0]);
		Transform holdOn1 = getClosestChain(ropePoint[1]);

		HingeJoint joint = gameObject.AddComponent<HingeJoint>();
		joint.connectedBody = holdOn.rigidbody;
		holdOn.position = ropePoint[0].position;
		joint.anchor = ropePoint[0].localPosition;
		
		// Only the first joint has a swing limit, capped at 30°.
		if (useLimits) {
			JointLimits limits = joint.limits;
			limits.max = 30;
			joint.limits = limits;
			joint.useLimits = true;
		}
		
		// Both hands nearest the same link means a single joint.
		if (holdOn != holdOn1) {
			HingeJoint joint1 = gameObject.AddComponent<HingeJoint>();
			holdOn1.position = ropePoint[1].position;
			joint1.connectedBody = holdOn1.rigidbody;
			joint1.anchor = ropePoint[1].localPosition;
		}
		
		playEmotion(PlayerEmotions.Fall, 50);
		rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
	}
	
	Transform getClosestChain (Transform toPoint) {
		Transform ch = null;
		float dist = 999;
		// Only children with a rigidbody count. A link 999 or more away is never chosen.
		for (int i = 0; i < rope.childCount; i ++) {
			Transform link = rope.GetChild(i);
			if (link.rigidbody == null) {
				continue;
			}
			float linkDist = Vector3.Distance(link.position, toPoint.position);
			if (linkDist < dist) {
				dist = linkDist;
				ch = link;
			}
		}
		return ch;
	}
	
	void rotateManager () {
		// On the rope, the joints decide rotation.
		if (onRope) {
			return;
		}
		Vector3 eulerAngle = Vector3.zero;
		float speed = 15f;
		
		if (sm.isInWallJump("End")) {
			// At the end of a wall jump, the yaw comes from the animator's Rotation parameter.
			eulerAngle = new Vector3(0, sm.getFloat("Rotation"), 0);
		}
		else {
			if (sm.isInLocomotion("LegSlide") || sm.isInLocomotion("Slide")) {
				eulerAngle.x = legSlideProcess();
			}
			if (reverce) {
				eulerAngle.y = reverceDirection.y;
			}
		}
		
		// Eases toward the target at 15× deltaTime. Any pitch is reset unless a slide sets it.
		rigidbody.rotation = Quaternion.Slerp(rigidbody.rotation, Quaternion.Euler(eulerAngle), Time.deltaTime * speed);
	}
	
	void instantRotate () {
		Vector3 eulerAngle = Vector3.zero;
		if (reverce) {
			eulerAngle = reverceDirection;
		}
		transform.rotation = Quaternion.Euler(eulerAngle);
	}
	
	public bool isCanPutCheckpoint () {
		// No checkpoint while hanging, swimming, in a catch, near an enemy, or while checkpoints
		// are disabled.
		if (onRope || inCatch || enemyCount > 0 || disableCheckpoint || isInWater) {
			return false;
		}
		return true;
	}
	
	public void deactivateAnimator () {
		sm.anim.enabled = false;
	}
	
	public void go () {
		if (rigidbody != null) {
			rigidbody.isKinematic = false;
		}
		control.activate();
		active = true;
		sm.anim.enabled = true;
		sm.setVar("Start", true);
	}
	
	public void stop () {
		// Releases rope, hook and catch before going inactive, so nothing keeps holding the body.
		if (onRope) {
			throwRope();
		}
		if (ropeHook.created && ropeHook.inTake == false) {
			ropeHook.uncatch();
		}
		if (inCatch) {
			thorCatchCorner();
		}
		active = false;
		sm.setVar("Start", false);
	}
	
	public void hide () {
		ropeHook.hideHook();
		clothController.hideSkin();
		weapon.gameObject.SetActive(false);
	}
	
	public void show () {
		ropeHook.showHook();
		clothController.showSkin();
		weapon.gameObject.SetActive(true);
	}
	
	public void incrementEnemyCount () {
		enemyCount ++;
	}
	
	public void decrementEnemyCount () {
		enemyCount --;
		if (enemyCount < 0) {
			enemyCount = 0;
		}
	}
	
	public void setCanWallSmack (bool newWallSmack) {
		canWallSmack = newWallSmack;
	}
	
	public void enableControll () {
		control.activate();
	}
	
	public void activateSpring () {
		spring.ActivateSpring();
	}
	
	public void deactivateSpring () {
		spring.DeactivateSpring();
	}
	
	public void disableControll () {
		control.deActivate();
	}
	
	public void setRopeSlideOn () {
		sm.setVar("RopeSlide", true);
	}
	
	public void setRopeSlideOff () {
		sm.setVar("RopeSlide", false);
	}
	
	public void setFun (bool _flag) {
		if (_flag) {
			funCount ++;
		}
		else {
			funCount --;
		}
		if (funCount < 0) {
			funCount = 0;
		}
		sm.setVar("Fun", funCount > 0 ? true : false);
	}
	
	public void turnBack () {
		turnBack(false);
	}
	
	public void turnForward () {
		turnForward(false);
	}
	
	public void turnToggle () {
		turnToggle(false);
	}
	
	public void turnBack (bool instant) {
		reverce = true;
		if (instant) {
			instantRotate();
		}
	}
	
	public void turnForward (bool instant) {
		reverce = false;
		if (instant) {
			instantRotate();
		}
	}
	
	public void turnToggle (bool instant) {
		reverce = !reverce;
		if (instant) {
			instantRotate();
		}
	}
	
	public void fallDie () {
		needToDie = true;
	}
	
	void OnCollisionEnter (Collision coll) {
		// After fallDie, the first impact faster than 22 respawns the player.
		if (needToDie && coll.relativeVelocity.magnitude > 22) {
			Die.respawnPlayer();
		}
	}
	
	public bool isInJump () {
		return inJump;
	}
	
	public bool isOnRope () {
		return onRope;
	}
	
	public void resetAuras () {
		aura.resetAuras();
	}
	
	public void resetGroundAura () {
		aura.resetGroundAura();
	}
	
	public void resetSideAura () {
		aura.resetSideAura();
	}
	
	public void resetPlayerBuffs () {
		reverce = false;
		needToDie = false;
		collider.enabled = true;
		isDie = false;
		control.onControllEnd();
		// A kinematic body keeps its velocity untouched.
		if (!rigidbody.isKinematic) {
			rigidbody.velocity = Vector3.zero;
		}
	}
	
	void resetStates () {
		// Falling ends any catch.
		if (sm.isInJump("Fall") && inCatch) {
			inCatch = false;
		}
		
		// inJump is cleared only once the animator has left every jump start state, is not in a
		// base-layer transition, and 0.15 s have passed.
		if (!sm.isInJump("Start") && !sm.isInJump("StartNoMove") && !sm.isInWallJump("Start") && !sm.isInWallJump("Start_r") && !sm.inBaseTrans && inJump == true && (Time.time - jumpStartTime) > 0.15f) {
			inJump = false;
			sm.setVar("Jump", false);
		}
		// Running clears catch and starts holstering the weapon.
		if (sm.isInLocomotion("Run")) {
			run = true;
			if (inCatch) {
				inCatch = false;
			}
			if(withWeapon && !sm.inSecTrans && !sm.isInSec("HideWeapon")) {
				sm.setVar("putWeapon");
			}
		}
		
		if(withWeapon && !sm.inSecTrans && !sm.isInSec("JumpLowLedge")) {
			sm.setVar("upperActivity", 0);
		}
	
		if(!sm.isInCinematic("None") && sm.getInt("Cinematic") != 10) {
			sm.setVar("Cinematic", 0);
		}
		
		// A catch with the spring active again is cut off.
		if (sm.getBool("Catch") && spring._activated) {
			thorCatchCorner();
		}
		
	    if (!aura.canI(PlayerActivity.Catch) && inCatch && inVerticalState()) {
			thorCatchCorner();
		}
	}
	
	void setHorisontalVelocity (float _horVelocity) {
		if (rigidbody != null) {
			Vector3 rVelocity = rigidbody.velocity;
			rVelocity.z = _horVelocity;
			setVelocity(rVelocity);
		}
	}
	
	void setVerticalVelocity (float _vertVelocity) {
		if (rigidbody != null) {
			Vector3 rVelocity = rigidbody.velocity;
			rVelocity.y = _vertVelocity;
			setVelocity(rVelocity);
		}
	}
	
	/// <summary>
	/// Used by most writes here; on a kinematic body the change is ignored.
	/// </summary>
	void setVelocity (Vector3 _velocity) {
		if (rigidbody != null) {
			if (!rigidbody.isKinematic) {
				rigidbody.velocity = _velocity;
			}
		}
	}
	
	
	/// <summary>
	/// Looks the player up once by tag. Returns null while there is no such object.
	/// </summary>
	public static Player obj {
		get {
			if (iAm == null) {
				GameObject player = GameObject.FindGameObjectWithTag("Player");
				
				if (player != null) {
					iAm = player.GetComponent<Player>();
				}
			}
			
			return iAm;
		}
	}
	
	/// <summary>
	/// Shares the iAm cache with obj.
	/// </summary>
	public static Player getPlayer() {
		if (iAm == null) {
			GameObject gameObj = GameObject.FindWithTag("Player");
			
			iAm = gameObj.GetComponent<Player>();
		}
		
		return iAm;
	}

	public void setTrain(NewTrain _train) {
		newTrain = _train;
	}

	/// <summary>
	/// Hands the throw to the mine cart the hero rides, then forgets the cart; the collider the
	/// cart left as a trigger turns solid again 0.3 s later.
	/// </summary>
	public void throwTrain(bool isTrainDestroy = false, Vector3 _force = new Vector3()) {
		if (newTrain != null) {
			newTrain.throwTrain(isTrainDestroy, _force);
			newTrain = null;
			StartCoroutine("returnPlayerCollider");
		}
	}

	private IEnumerator returnPlayerCollider() {
		yield return new WaitForSeconds(0.3f);
		collider.isTrigger = false;
	}
}
