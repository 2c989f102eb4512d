/*
 * Drives a side-scrolling runner character through its Rigidbody. FixedUpdate reads an integer
 * axis, set through setAxis, to start jumps, slides, rope drops and swimming. It then clamps
 * velocity so the body keeps moving at maxRunSpeed toward its facing side. Update decides between
 * running and airborne from the Aura sensors, turns the child model to 0 or 180 degrees, and
 * copies sensor state into Animator parameters each frame. Flags such as jumpState, catchState,
 * onRope, inRotate and underwater gate one another across methods and coroutines. Start must run
 * first because it resolves the children, Animator, Aura sensors and PlayerSpring that most
 * methods use.
 */
using UnityEngine;
using System.Collections;

public class PlayerOld : MonoBehaviour {

	/// <summary>
	/// Copy of maxSpeed taken in Start; resetPlayerBuffs restores it after setMaxSpeed or
	/// changeMaxSpeed changed maxSpeed.
	/// </summary>
	int normalMaxSpeed;
	public float jumpForce = 20f;
	int maxSpeed = 3;
	/// <summary>
	/// Run speed that limitVelosity enforces along z; underwater each axis is capped at maxRunSpeed
	/// / 1.5, e.g. 10 / 1.5 ≈ 6.67.
	/// </summary>
	int maxRunSpeed = 10;
	/// <summary>
	/// reverce true means the player runs toward negative z: it flips the sign of run and jump
	/// speed and selects a model yaw of 180.
	/// </summary>
	bool reverce = false,
		 onRope = false;

	float maxForce = 30000;
	Vector3 force = Vector3.zero,
			velocity = Vector3.zero;

	int score = 0;

	[HideInInspector]
	public bool isDie;
	public bool underwater;
	[HideInInspector]
	public bool underwaterStopper;
	public ParticleSystem waterBubbles;

	bool canSwim = true;
	ContactPoint[] contacts;

	Animator anim;
	float lastJump = 0f;
	PlayerSpring spring;

	Aura aura;
	Aura auraSide;
	Aura auraCap;
	Controll control;

	Transform model;
	Vector3 modelRotate;

	ParticleSystem playerPlume;
	ParticleSystem playerBlood;
	ParticleSystem playerRing;

	Transform oldRope;
	NewTrain train;
	CapsuleCollider capCol;
	/// <summary>
	/// jumpState is set by Jump and Swim and blocks another jump until a tagged collision, wall
	/// contact or idle input underwater clears it; catchState stays set while catchJump runs.
	/// </summary>
	bool controllDisabled,
	jumpState,
	slideState,
	canJump,
	run,
	swimState,
	needJump,
	catchState,
	stopMe,
	inRotate,
	canCatch = true,
	needRing,
	needToDie;

	Train currentTrain;

	[HideInInspector]
	public bool
		started,
		forceTurn;

	/// <summary>
	/// Input direction: 1 jumps (or swims toward the touch point underwater), -1 slides or drops
	/// from a rope, and 0 is idle.
	/// </summary>
	int axis;

	static public Player iAm = null;

	Transform tempAnim;

	/// <summary>
	/// Searches for the object tagged "Player" only on the first call, then returns the cached
	/// component.
	/// </summary>
	static public Player getPlayer() {
		if (iAm == null)
		{
			GameObject player = GameObject.FindWithTag("Player");
			iAm = player.GetComponent<Player>();
		}
		return iAm;
	}

	public void setTrain(NewTrain _train) {
		train = _train;
	}

	public bool isInTrain() {
		if (train == null) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Hands the flag and force to the train and then drops the reference, so isInTrain turns
	/// false; with no train it does nothing.
	/// </summary>
	public void throwTrain(bool isTrainDestroy = false, Vector3 _force = new Vector3()) {
		if (train != null) {
			train.throwTrain(isTrainDestroy, _force);
			train = null;
		}
	}

	// Use this for initialization
	void Start () {
		control 		= GetComponent<Controll>();
		capCol 			= GetComponent<CapsuleCollider>();

		// Taken before any setter can change maxSpeed, so it keeps the inspector value.
		normalMaxSpeed = maxSpeed;

		model 			= transform.FindChild("Model");
		playerPlume 	= model.FindChild("PlayerPlume").GetComponent<ParticleSystem>();
		playerBlood = transform.FindChild("Blood").GetComponent<ParticleSystem>();
		playerRing = model.FindChild("PlayerRing").GetComponent<ParticleSystem>();
		modelRotate 	= Vector3.zero;

		anim 			= model.GetComponent<Animator>();
		aura 			= transform.FindChild("Aura").GetComponent<Aura>();
		auraSide 		= transform.FindChild("AuraSide").GetComponent<Aura>();
		auraCap 		= transform.FindChild("AuraCap").GetComponent<Aura>();
		tempAnim 		= transform.GetChild(0);
		spring 			= GetComponent<PlayerSpring>();

		// An underwater flag set in the inspector applies the water physics at spawn; this comes
		// after the spring lookup because diveIntoWater uses spring.
		if (underwater) {
			diveIntoWater();
		}
	}

	public Transform getOldRope() {
		return oldRope;
	}

	public void setTrain(Train _train) {
		currentTrain = _train;
	}

	public Train getTrain() {
		return currentTrain;
	}

	public void disableControll() {
		controllDisabled = true;
	}

	public void enableControll() {
		controllDisabled = false;
	}

	public void activateSpring() {
		spring.ActivateSpring();
	}

	public void deactivateSpring() {
		spring.DeactivateSpring();
	}

	public bool isReverce() {
		return reverce;
	}

	public ParticleSystem getDieParticle() {
		return playerBlood;
	}

	/// <summary>
	/// swimState guards against reapplying; direction 2 lays the capsule along z for a horizontal
	/// body, and endSwim returns it to y (1).
	/// </summary>
	public void startSwim() {
		if (!swimState) {
			swimState = true;
			spring.DeactivateSpring();
			rigidbody.drag = 5;
			rigidbody.angularDrag = 5;

			var col = collider as CapsuleCollider;
			col.direction = 2;
			anim.SetBool("Swim", true);
		}
	}

	public void endSwim() {
		if (swimState) {
			swimState = false;
			spring.ActivateSpring();
			rigidbody.drag = 0;
			rigidbody.angularDrag = 0;

			var col = collider as CapsuleCollider;
			col.direction = 1;
			anim.SetBool("Swim", false);
		}
	}

	/// <summary>
	/// While started is false limitVelosity stops writing velocity, so drag 2 lets the remaining
	/// motion die out.
	/// </summary>
	public void pause() {
		started = false;
		anim.SetBool("Start", false);
		anim.SetBool("Run", false);
		rigidbody.drag = 2;
		var cam = Camera2D.iAm;
		cam.setToForward(0);
	}

	public void unPause() {
		started = true;
		anim.SetBool("Start", true);
		anim.SetBool("Run", true);
		rigidbody.drag = 0;
		var cam = Camera2D.iAm;
		cam.resetToForward();
	}

	public void setMaxSpeed(int _maxSpeed) {
		maxSpeed = _maxSpeed;
	}

	public int getNormalSpeed() {
		return normalMaxSpeed;
	}

	public int getScore() {
		return score;
	}

	public Transform getModel() {
		return model;
	}

	public void incrementScore() {
		score++;
	}

	public void setJumpState(bool _jumpState) {
		jumpState = _jumpState;
	}

	public bool getJumpState() {
		return jumpState;
	}

	/// <summary>
	/// Only true updates the animator and turns the spring off; throwRope and enableRope undo both
	/// when the player leaves the rope.
	/// </summary>
	public void setOnRope(bool _onRope) {
		onRope = _onRope;
		if (onRope) {
			anim.SetBool("OnRope", onRope);
			spring.DeactivateSpring();
		}
	}

	public bool getOnRope() {
		return onRope;
	}

	public void setCanCatch(bool _cahCatch) {
		canCatch = _cahCatch;
	}

	public void changeMaxSpeed(int newSpeed) {
		maxSpeed = newSpeed;
	}

	public int getMaxSpeed() {
		return maxSpeed;
	}

	public void resetAuras() {
		aura.resetGround();
		aura.resetSlide();
	}

	public void fallFromPoint(Transform point, Vector3 _force = new Vector3()) {
		transform.position = point.position;
		resetAuras();
		anim.SetBool("Jump", true);
		rigidbody.AddForce(_force, ForceMode.VelocityChange);
	}

	public void runColliderAfterDelay() {
		StartCoroutine("returnPlayerCollider");
	}

	/// <summary>
	/// After 0.3 s the player's collider turns solid again and the Start animation resumes.
	/// </summary>
	IEnumerator returnPlayerCollider() {
		yield return new WaitForSeconds(0.3f);
		anim.SetBool("Start", true);
		var pl = Player.getPlayer();
		pl.collider.isTrigger = false;
	}

	public void setAxis(int _axis) {
		if (controllDisabled) {
			axis = 0;
		} else {
			axis = _axis;
		}
	}

	public int getAxis() {
		return axis;
	}

	/// <summary>
	/// Ignored while underwaterStopper is set; the spring is off and rotation is frozen for
	/// physics, so checkSwimControl turns the transform itself.
	/// </summary>
	public void diveIntoWater() {
		if (!underwaterStopper) {
			underwater = true;
			spring.DeactivateSpring();
			rigidbody.drag = 3;
			rigidbody.angularDrag = 1;
			rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotation;
		}
	}

	/// <summary>
	/// underwater is cleared before Jump because Jump refuses to act underwater; the constraints
	/// end up as the same set that enableRope applies.
	/// </summary>
	public void jumpFromWater() {
		if (!underwaterStopper) {
			underwater = false;
			spring.ActivateSpring();
			rigidbody.drag = 0;
			rigidbody.angularDrag = 0;
			Jump();
			StartCoroutine("afterWaterJump");
			transform.eulerAngles = Vector3.zero;
			rigidbody.constraints = RigidbodyConstraints.FreezePositionX | 
				RigidbodyConstraints.FreezeRotation |
				RigidbodyConstraints.FreezePositionZ;
		 }
	}

	/// <summary>
	/// After 0.2 s, if forward speed is still under 5, adds an instant z velocity change of 500 in
	/// the facing direction.
	/// </summary>
	IEnumerator afterWaterJump() {
		yield return new WaitForSeconds(0.2f);
		float force = 500f;
		if (Mathf.Abs(rigidbody.velocity.z) < 5) {
			print("xxxx");
			if (reverce) {
				rigidbody.AddForce(new Vector3(0, 0, -force), ForceMode.VelocityChange);
			} else {
				rigidbody.AddForce(new Vector3(0, 0, force), ForceMode.VelocityChange);
			}
		}
	}

	// Update is called once per frame
	void Update () {
		// Running needs feet on the ground, no stopMove and dry land; anything else, including
		// mid-air, stops the run.
		if (aura.isOnGround()  && !stopMe && !underwater) {
			startRun();
			rotateModelForward();
		} else {
			stopRun();
		}

		if (!inRotate && !underwater) {
			if (forceTurn) {
				if (reverce) {
					modelRotate = new Vector3(0, 180, 0);
				} else {
					modelRotate = new Vector3(0, 0, 0);
				}
			}
			if (!underwater || axis != 1) {
				model.localEulerAngles = modelRotate;
			}
		}

		// The plume points opposite the velocity and the blood along it, each aimed at a point
		// half the velocity away from the body.
		playerPlume.transform.LookAt(transform.position + rigidbody.velocity * -0.5f);
		playerBlood.transform.LookAt(transform.position + rigidbody.velocity * 0.5f);
		pulmeControl();

		setContiniousAnimationValues();
	}

	/// <summary>
	/// Sand materials emit plume particles in proportion to forward speed, e.g. z = 8 gives a rate
	/// of 80. The ring is armed once the player is airborne with vertical speed below 2, and it
	/// fires once on the next ground contact.
	/// </summary>
	void pulmeControl() {
		if (aura.getMaterialName() == "Sand (Instance)" || aura.getMaterialName() == "SandNoFriction (Instance)") {
			playerPlume.emissionRate = rigidbody.velocity.z * 10;
		} else {
			playerPlume.emissionRate = 0;
		}

		if (rigidbody.velocity.y < 2 && !aura.isOnGround()) {
			needRing = true;
		}

		if (aura.isOnGround() && needRing) {
			needRing = false;
			playerRing.Stop();
			playerRing.Play();
		}
	}

	/// <summary>
	/// A kinematic body ignores forces; unstopMove will not release it while isDie is set.
	/// </summary>
	public void stopMove() {
		stopMe = true;
		rigidbody.isKinematic = true;
	}

	public void unstopMove() {
		if (!isDie) {
			stopMe = false;
			rigidbody.isKinematic = false;
		}
	}

	/// <summary>
	/// Skipped while kinematic, so the animator keeps the last values during stopMove.
	/// </summary>
	void setContiniousAnimationValues() {
		if (anim != null && !rigidbody.isKinematic) {
			anim.SetFloat("VerticalVelocity", rigidbody.velocity.y);
			// While catching is allowed the cap sensor drives CapTouch, otherwise the side sensor
			// does.
			anim.SetBool("CapTouch", canCatch ? auraCap.isOnGround() : auraSide.isOnGround());
			anim.SetBool("LegTouch", aura.isOnGround() || aura.isOnIdlePanel());
			anim.SetBool("Reverce", reverce);
			if (underwater) {
				anim.SetBool("SideForwardTouch", false);
			} else {
				anim.SetBool("SideForwardTouch", auraSide.isOnGround());
			}
			if (aura.isOnSlide() || auraSide.isOnSlide()) {
				anim.SetBool("Slide", true);
			} else {
				anim.SetBool("Slide", false);
			}

			if (aura.isOnLegSlide()) {
				anim.SetBool("LegSlide", true);
			} else {
				anim.SetBool("LegSlide", false);
			}

			// Feet on the ground, or on an idle panel with no jump pending, end flight; otherwise
			// the model turns during flight.
			if (aura.isOnGround() || (aura.isOnIdlePanel() && !jumpState) ) {
				anim.SetBool("Fly", false);
				anim.SetBool("Jump", false);
			} else if (!auraSide.isOnGround() || !aura.isOnIdlePanel()) {
				rotateInFly();
				anim.SetBool("Fly", true);
			}
		}
	}

	/// <summary>
	/// forceTurn faces the reverce side. Otherwise the model turns toward the travel direction only
	/// when |z| exceeds 2, so mostly vertical motion keeps the current yaw.
	/// </summary>
	void rotateInFly() {
		if (!inRotate && !underwater) {
			if (forceTurn) {
				if (reverce) {
					StartCoroutine(rotateModelFprwardCoroutine(0.2f, 180f));
				} else {
					StartCoroutine(rotateModelFprwardCoroutine(0.2f, 0f));
				}
			} else if (Mathf.Abs(rigidbody.velocity.z) > 2f) {
				if (rigidbody.velocity.z < 0) {
					StartCoroutine(rotateModelFprwardCoroutine(0.2f, 180f));
				} else {
					StartCoroutine(rotateModelFprwardCoroutine(0.2f, 0f));
				}
			}
		}
	}

	/// <summary>
	/// Starts a turn only when the model yaw disagrees with reverce, e.g. yaw 0 with reverce true.
	/// </summary>
	public void rotateModelForward() {
		if (!inRotate) {
			if ( (anim.transform.eulerAngles.y == 0 && reverce) || (anim.transform.eulerAngles.y != 0 && !reverce) ) {
				if (!underwater) {
					StartCoroutine(rotateModelFprwardCoroutine());
				}
			}
		}
	}

	/// <summary>
	/// angle -1 means "use reverce" (0 or 180), and any angle of 0 or more overrides it. Euler
	/// angles are blended over _time seconds, then snapped and stored in modelRotate for Update. On
	/// a rope nothing happens and inRotate stays false.
	/// </summary>
	IEnumerator rotateModelFprwardCoroutine(float _time = 0.1f, float angle = -1f) {
		if (!onRope) {
			inRotate = true;
			Vector3 newAngle = Vector3.zero;
			if (reverce) {
				newAngle.y = 180;
			}
			if (angle >= 0) {
				newAngle.y = angle;
			}
			float startTime = Time.time;
			float endTime 	= startTime + _time;
			Vector3 rotStart = anim.transform.eulerAngles;
			while (Time.time <= endTime) {
				anim.transform.eulerAngles = Vector3.Lerp(rotStart, newAngle, (Time.time - startTime) / (endTime - startTime));
				yield return new WaitForEndOfFrame();
			}
			anim.transform.eulerAngles = newAngle;
			modelRotate = newAngle;
			inRotate = false;
		}
	}

	/// <summary>
	/// Pushes along z by the side sensor's wall-touch value times 300, so the sign of that value
	/// picks the direction; x and y of force are never written and stay zero.
	/// </summary>
	void stuckToTheWall() {
		force.z = auraSide.getWallTouch() * 300;
		rigidbody.AddForce(force);
	}

	/// <summary>
	/// Input is handled first and limitVelosity runs last, so the clamps see what jumps and swim
	/// forces set this step.
	/// </summary>
	void FixedUpdate () {
		if (started) {
			checkJump();
			checkSlide();
		}
		// Touching a wall with no input: press into it, allow a new jump and try a ledge catch.
		if (auraSide.isOnGround() && axis == 0 && !underwater) {
			stuckToTheWall();
			jumpState = false;
			checkCatch();
		}
		if (underwater) {
			checkSwimControl();
		} else {
			anim.SetBool("Swim", false);
			if (waterBubbles != null && waterBubbles.isPlaying) {
				waterBubbles.Stop();
			}
		}
		limitVelosity();
	}

	/// <summary>
	/// Velocity is zeroed only on the first swim step, while gravity is still on. A zero-length
	/// control point counts as no touch, and nothing happens that step.
	/// </summary>
	void checkSwimControl() {
		if (axis == 1) {
			if (rigidbody.useGravity) {
				rigidbody.velocity = Vector3.zero;
			}
			rigidbody.angularVelocity = Vector3.zero;
			Vector3 handlerPoint = control.getCurPosWorldSpace();
			if (handlerPoint.magnitude == 0) {
				return;
			}
			Vector3 way = handlerPoint - transform.position;
			if (waterBubbles != null && !waterBubbles.isPlaying) {
				waterBubbles.Play();
			}
			capCol.direction = 2;
			rigidbody.useGravity = false;
			anim.SetBool("Swim", true);
			Quaternion rotateTo = Quaternion.LookRotation(way);
			transform.rotation = Quaternion.Slerp(transform.rotation, rotateTo, Time.deltaTime * 3);
			// The force grows with distance: a point 2 units away gives 2 × 250 = 500.
			rigidbody.AddForce(way * 250, ForceMode.Force);
		} else {
			if (waterBubbles != null && waterBubbles.isPlaying) {
				waterBubbles.Stop();
			}
			capCol.direction = 1;
			rigidbody.useGravity = true;
			anim.SetBool("Swim", false);
		}
	}

	public void setAnimation(string _name, bool _val) {
		anim.SetBool(_name, _val);
	}

	/// <summary>
	/// A catch starts only when falling beside a wall with the cap sensor clear and catching
	/// allowed.
	/// </summary>
	void checkCatch() {
		if (!auraCap.isOnGround() && !catchState && canCatch) {
			if (rigidbody.velocity.y < 0 && !underwater) {
				catchState = true;
				StartCoroutine("catchJump");
			}
		}
	}

	/// <summary>
	/// The wall side is read before any waiting. Vertical speed is held at 10 while the side sensor
	/// touches, so the body climbs. After a further 0.1 s it is pushed 8 along z with the same sign
	/// as the wall push in stuckToTheWall, carrying it over the top.
	/// </summary>
	IEnumerator catchJump() {
		Vector3 vel = Vector3.zero;
		var isReverceVelocity = auraSide.getWallTouch() < 0 ? true : false;
		yield return new WaitForSeconds(0.1f);
		while (auraSide.isOnGround()) {
			vel = rigidbody.velocity;
			vel.y = 10;
			if (!rigidbody.isKinematic) {
				rigidbody.velocity = vel;
			}
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.1f);
		vel = rigidbody.velocity;
		vel.z = isReverceVelocity ? -8f : 8f;
		if (!rigidbody.isKinematic) {
			rigidbody.velocity = vel;
		}
		catchState = false;
	}

	/// <summary>
	/// Brings the player back to normal speed, forward direction, alive and not bleeding.
	/// </summary>
	public void resetPlayerBuffs() {
		maxSpeed 				= normalMaxSpeed;
		reverce 				= false;
		needToDie 				= false;
		collider.enabled 		= true;
		isDie = false;
		playerBlood.Stop();
		control.onControllEnd();
		if (!rigidbody.isKinematic) {
			rigidbody.velocity = Vector3.zero;
		}
	}

	public void reverceRun() {
		reverce = !reverce;
	}

	public void setReverce(bool _reverce) {
		reverce = _reverce;
	}

	public bool isCanSwim() {
		return canSwim;
	}

	/// <summary>
	/// Jumps need input 1 on dry land plus some support: wall, ground, water, rope, leg slide or
	/// idle panel.
	/// </summary>
	void checkJump() {
		if (axis == 1 && !underwater && (auraSide.isOnGround() || aura.isOnGround() || aura.isInWater() || onRope || aura.isOnLegSlide() || aura.isOnIdlePanel())) {
				Jump();
		} else if (axis == 0 && underwater) {
			jumpState = false;
		}
	}

	public void fallDie() {
		needToDie = true;
	}

	/// <summary>
	/// Adds 0.4 × 500 = 200 upward as a velocity change and shares jumpState with Jump.
	/// </summary>
	public void Swim(){
		if (!jumpState) {
			jumpState = true;
			rigidbody.AddForce(new Vector3(0, 0.4f, 0) * 500, ForceMode.VelocityChange);
		}
	}

	/// <summary>
	/// unstopMove comes first so a stopped body is released. With jumpForce 20: y = 20 and z =
	/// ±6.67 toward the facing side. From a wall with no ground y becomes 30, and in water it grows
	/// by another 1.5. z flips away from a wall ahead. On a rope z doubles and y grows by 1.1. On
	/// an idle panel z is 0. On a leg slide the current z is kept.
	/// </summary>
	public void Jump() {
		unstopMove();

		if (!jumpState && !catchState && !isDie && !underwater) {
			control.onControllEnd();
			velocity = rigidbody.velocity;
			velocity.y = 0;
			float jumpHeight = jumpForce;
			velocity.y = jumpHeight;
			spring.ActivateSpring();
			if (auraSide.isOnGround() && !aura.isOnGround()) {
				velocity.y *= 1.5f;
			}
			if (aura.isInWater()) {
				velocity.y *= 1.5f;
			}
			if (!aura.isOnLegSlide()) {
				if (reverce) {
					velocity.z = -jumpHeight/3;
				} else {
					velocity.z = jumpHeight/3;
				}
				if (auraSide.isOnGround()) {
					// The wall lies on the running side, so the jump goes backwards, away from it.
					if ( (auraSide.getWallTouch() > 0 && !reverce) || (auraSide.getWallTouch() < 0 && reverce) ) {
						velocity.z *= -1;
					}
				}
			}
			if (onRope) {
				throwRope();
				velocity.z *= 2f;
				velocity.y *= 1.1f;
			}
			if (aura.isOnIdlePanel()) {
				velocity.z = 0;
			}
			if (!rigidbody.isKinematic) {
				rigidbody.velocity = velocity;
			}
			anim.SetBool("Jump", true);
			jumpState = true;
		}
	}

	/// <summary>
	/// The rope is the FixedJoint; its connected body's parent gets an "uncatch" message, and if
	/// there is no parent the player's RopeController is told instead.
	/// </summary>
	public void throwRope(bool fast = false) {
		FixedJoint rope = transform.GetComponent<FixedJoint>();
		if (rope != null) {
			oldRope = (rope.connectedBody).transform.parent;
			if (oldRope != null) {
				oldRope.gameObject.SendMessage("uncatch");
			} else {
				RopeController rp = transform.GetComponent<RopeController>();
				if (rp != null) {
					rp.uncatch();
				}
			}
			Destroy(rope);
			spring.ActivateSpring();
			anim.SetBool("OnRope", false);
			Destroy(transform.GetComponent<FixedJoint>());
			startRun();
			StartCoroutine("enableRope", fast);
		}
	}

	/// <summary>
	/// The body is squared to forward, and onRope stays true for 0.2 s unless fast, so
	/// limitVelosity does not overwrite the jump velocity right away.
	/// </summary>
	IEnumerator enableRope(bool fast = false) {
		transform.eulerAngles = Vector3.zero;
		if (reverce) {
			anim.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
			modelRotate = new Vector3(0f, 180f, 0f);
		} else {
			anim.transform.localEulerAngles = Vector3.zero;
			modelRotate = Vector3.zero;
		}
		rigidbody.constraints = RigidbodyConstraints.FreezePositionX | 
            RigidbodyConstraints.FreezeRotation |
            RigidbodyConstraints.FreezePositionZ;
		if (!fast) {
			yield return new WaitForSeconds(0.2f);
		}
		onRope = false;
	}

	public Animator getAnimator() {
		return anim; 
	}

	/// <summary>
	/// Sliding needs input -1 on the ground without a pending jump; on a rope the same input drops
	/// the player.
	/// </summary>
	void checkSlide() {
		if (axis == -1 && !slideState && !jumpState && !onRope) {
			startSlide();
		} else if (axis == -1 && onRope) {
			ropeDown();
		}
	}

	public void startSlide() {
		slideState = true;
		StartCoroutine("slide");
	}

	void ropeDown() {
		throwRope(true);
	}

	/// <summary>
	/// Each frame the capsule shrinks by 0.2 and its centre drops by 0.1, which keeps its bottom in
	/// place; from height 2 it takes 5 frames. It then waits until an upward ray finds at least 1
	/// unit of room, or nothing above, before growing back.
	/// </summary>
	IEnumerator slide() {
		CapsuleCollider col = collider as CapsuleCollider;
		control.onControllEnd();
		while (col.height > 1) {
			col.height -= 0.2f;
			Vector3 center = col.center;
    		center.y -= 0.1f;
    		col.center = center;
			anim.SetBool("Sit", true);
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.3f);
		float distance = 0;
		while (distance < 1) {
			RaycastHit hit;
			if (Physics.Raycast(transform.position, transform.up, out hit)) {
				distance = hit.distance;
			} else {
				distance = 2;
			}
			yield return new WaitForEndOfFrame();
		}

		while (col.height < 2) {
			col.height += 0.2f;
			Vector3 center = col.center;
    		center.y += 0.1f;
    		col.center = center;
			anim.SetBool("Sit", false);
			yield return new WaitForEndOfFrame();
		}
		slideState = false;
	}

	/// <summary>
	/// Moves and scales the first child by 0.1 on y, up or down.
	/// </summary>
	void tempAnimFunc(bool up = false) {
		Vector3 scl = tempAnim.localScale;
		Vector3 pos = tempAnim.localPosition;
		if (up) {
			scl.y += 0.1f;
			pos.y += 0.1f;
		} else {
			scl.y -= 0.1f;
			pos.y -= 0.1f;
		}
		tempAnim.localScale = scl;
		tempAnim.localPosition = pos;
	}

	/// <summary>
	/// Clamps a value to ±maxRunSpeed / 1.5 while keeping its sign; 0 passes through unchanged.
	/// </summary>
	float moduleMax(float value) {
		float max = maxRunSpeed / 1.5f;
		if (value > 0) {
			if (value > max) {
				value = max;
			}
		} else if (value < 0) {
			if (value < -max) {
				value = -max;
			}
		}
		return value;
	}

	/// <summary>
	/// While running, z speed is raised to at least maxRunSpeed toward the facing side; faster
	/// motion is left as it is. Touching ground and wall together stops forward motion.
	/// </summary>
	void limitVelosity() {
		velocity = rigidbody.velocity;
		if (run && started && !underwater) {
    		if (auraSide.isOnGround() && aura.isOnGround()) {
    			velocity.z = 0;
    		} else if (reverce && velocity.z > -maxRunSpeed) {
				velocity.z = - maxRunSpeed;
			} else if (!reverce && velocity.z < maxRunSpeed) {
				velocity.z = maxRunSpeed;
			}
		}
		if (underwater) {
			velocity = new Vector3(moduleMax(velocity.x), moduleMax(velocity.y), moduleMax(velocity.z));
		}
		// On a wall, falling is capped at 3 so the player slides down slowly.
		if (auraSide.isOnGround() && !underwater && velocity.y < -3f) {
			velocity.y = -3f;
		}
		// Rope, idle panel, kinematic or unstarted states keep their own velocity untouched.
		if (!rigidbody.isKinematic && !onRope && !aura.isOnIdlePanel() && started) {
			rigidbody.velocity = velocity;
		}
	}

	/// <summary>
	/// Running takes the player off any idle panel.
	/// </summary>
	public void startRun() {
		if (started && !underwater) {
			run = true;
			aura.setOnIdlePanel(false);
			anim.SetBool("Run", true);
		}
	}

	public void stopRun() {
		run = false;
		if (!rigidbody.isKinematic) {
			anim.SetBool("Run", false);
		}
	}

	/// <summary>
	/// A relative impact speed above 22 counts as a big fall, and it respawns the player when
	/// fallDie has armed needToDie.
	/// </summary>
	void OnCollisionEnter(Collision coll) {
		if (coll.relativeVelocity.magnitude > 22) {
			if (needToDie) {
				Die.respawnPlayer();
			}
			anim.SetBool("bigFall", true);
		} else {
			anim.SetBool("bigFall", false);
		}

		if (coll.transform.tag == "Ground" || coll.transform.tag == "Wall" || coll.transform.tag == "LegSlide" || coll.transform.tag == "IdlePlatform") {
			jumpState = false;
		}
	}

}
