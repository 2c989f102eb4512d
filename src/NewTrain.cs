/*
 * Drives a vehicle along rail splines and detaches it again. Update copies the stick axis into the
 * animator each frame. When a "Rail" trigger is entered, catchThisPath snaps the body onto that
 * Spline and makes it kinematic. FixedUpdate then advances progress, moves and rotates the body
 * along the spline, and updates speed from slope angle and stick input, clamped to ±maxSpeed. It
 * also keeps the brake sparks in step. Reaching either end of the spline calls throwPath, which
 * hands the body back to physics; throwTrain releases the player and can swap the vehicle for its
 * crash dummy.
 */
using UnityEngine;
using System.Collections;

public class NewTrain : MonoBehaviour {
	public StickControll controll;
	public Animator anim;
	public Transform lizardModel;
	public Transform dummy;
	public ParticleEmitter[] particlesFB;
	public ParticleEmitter[] particlesBB;
	public Transform playerPlacePoint;

	/// <summary>
	/// Null while moving freely under physics; non-null while riding a spline kinematically.
	/// </summary>
	Spline path;
	float speed;
	/// <summary>
	/// Seconds to cover the whole spline at the current speed (path.Length / speed); negative speed
	/// gives negative duration, so progress runs back toward 0.
	/// </summary>
	float duration;
	/// <summary>
	/// Normalised position on the spline, 0 at its start and 1 at its end.
	/// </summary>
	float progress;
	/// <summary>
	/// Signed pitch in degrees set by look(), used as slope acceleration in FixedUpdate.
	/// </summary>
	float angle;
	Vector2 axis;

	public float maxSpeed = 20.0f;
	public float explosionForce = 50.0f;

	// Update is called once per frame
	void Update () {
		axis = controll.getAxis ();
		anim.SetFloat ("HorAxis", axis.x);
	}

	public Vector2 getAxis() {
		return axis;
	}

	/// <summary>
	/// VelocityChange adds _force straight to the player's velocity, ignoring mass.
	/// </summary>
	public void throwTrain(bool isDie = false, Vector3 _force = new Vector3()) {
		Player playerScript = Player.getPlayer ();
		playerScript.gameObject.SetActive (true);
		playerScript.transform.parent = null;
		Camera2D camScript = Camera2D.obj;
		camScript.target = playerScript.transform;

		playerScript.collider.isTrigger = true;
		playerScript.rigidbody.AddForce(_force, ForceMode.VelocityChange);

		Debug.Log ("LLLL");
		lizardModel.gameObject.SetActive (false);

		if (isDie) {
			dummy.gameObject.SetActive (true);
			// Detaching the dummy before the loop keeps it out of the deactivation of every child
			// of this vehicle's parent, this vehicle included.
			dummy.parent = null;
			DynamicCrashedObj crashedObjScript = dummy.GetComponent<DynamicCrashedObj>();
			crashedObjScript.setStartVelocity(this.rigidbody.velocity);
			Transform parentTr = this.transform.parent;
			for (int i = 0; i < parentTr.childCount; i++) {
				parentTr.GetChild(i).gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Sparks for catching a rail: every emitter turns on, with energy scaled by speed for 0.2 s,
	/// then the energy drops to zero.
	/// </summary>
	IEnumerator shortSparks() {
		foreach (ParticleEmitter part in particlesBB) {
			part.emit = true;
		}
		foreach (ParticleEmitter part in particlesFB) {
			part.emit = true;
		}
		// Energy is 5% of |speed|, e.g. speed 10 gives 0.5 and speed -20 gives 1.0.
		float energy = 0.5f * Mathf.Abs(speed) * 0.1f;
		foreach (ParticleEmitter part in particlesBB) {
			part.maxEnergy = energy;
		}
		foreach (ParticleEmitter part in particlesFB) {
			part.maxEnergy = energy;
		}

		yield return new WaitForSeconds(0.2f);

		foreach (ParticleEmitter part in particlesBB) {
			part.maxEnergy = 0.0f;
		}
		foreach (ParticleEmitter part in particlesFB) {
			part.maxEnergy = 0.0f;
		}

		yield return new WaitForSeconds(0.1f);

		foreach (ParticleEmitter part in particlesBB) {
			part.emit = true;
		}
		foreach (ParticleEmitter part in particlesFB) {
			part.emit = true;
		}
	}

	/// <summary>
	/// Brake sparks show only on a path with the stick pushed left past -0.3. Positive speed lights
	/// the FB set and negative speed the BB set. At speed exactly 0 the emit flags are left as they
	/// were.
	/// </summary>
	void breakParticles() {
		if (path != null) {
			if(axis.x < -0.3f) {
				if(speed > 0.0f) {
					foreach (ParticleEmitter part in particlesBB) {
						part.emit = false;
					}
					foreach (ParticleEmitter part in particlesFB) {
						part.emit = true;
					}
				}
				else if(speed < 0.0f) {
					foreach (ParticleEmitter part in particlesBB) {
						part.emit = true;
					}
					foreach (ParticleEmitter part in particlesFB) {
						part.emit = false;
					}
				}
			}
			else {
				foreach (ParticleEmitter part in particlesBB) {
					part.emit = false;
				}
				foreach (ParticleEmitter part in particlesFB) {
					part.emit = false;
				}
			}
		}
		else {
			foreach (ParticleEmitter part in particlesBB) {
				part.emit = false;
			}
			foreach (ParticleEmitter part in particlesFB) {
				part.emit = false;
			}
		}

		float energy = 0.5f * Mathf.Abs(speed) * 0.1f;
		foreach (ParticleEmitter part in particlesBB) {
			part.maxEnergy = energy;
		}
		foreach (ParticleEmitter part in particlesFB) {
			part.maxEnergy = energy;
		}
	}

	/// <summary>
	/// affectValue = |axis.x| * fixedDeltaTime * 8, e.g. 0.5 * 0.02 * 8 = 0.08 per step.
	/// </summary>
	float affectControlBySpeed(float newSpeed) {
		bool isNewBigger = false;
		float affectValue = Mathf.Abs (axis.x) * Time.fixedDeltaTime * 8.0f;
		// A left push moves speed toward zero from either sign and can carry it past zero. A right
		// push, or none, adds affectValue whatever the sign.
		if (axis.x < 0.0f) {
			isNewBigger = true;
		}

		if (isNewBigger) {
			if (newSpeed < 0.0f) {
				newSpeed += affectValue;
			}
			else {
				newSpeed -= affectValue;
			}
		}
		else {
			if(newSpeed < 0.0f) {
				newSpeed += affectValue;
			}
			else {
				newSpeed += affectValue;
			}
		}

		return newSpeed;
	}

	/// <summary>
	/// Once path is null, setSpeed stops recomputing duration and FixedUpdate skips spline
	/// movement.
	/// </summary>
	public void throwPath() {
		this.rigidbody.isKinematic = false;

		path = null;
	}

	void FixedUpdate() {

		if (path != null) {
			// Duration is still 0 on the first step after the first catch, because catchThisPath
			// does not call setSpeed. Movement is skipped until setSpeed below fills it in.
			if(duration != 0.0f) {
				progress += Time.fixedDeltaTime / duration;
				// Ends are checked before MovePosition, so the spline is sampled only within
				// [0.01, 0.99). The early return also skips this step's speed update.
				if(progress >= 0.99f) {
					throwPath();
					return;
				}
				else if(progress < 0.01f) {
					throwPath();
					return;
				}
				this.rigidbody.MovePosition(path.GetPositionOnSpline(progress));

				look ();
			}
		}

		// Slope term: angle 30 with fixedDeltaTime 0.02 adds 0.06.
		float newSpeed = speed + 0.1f * Time.fixedDeltaTime * angle;

		newSpeed = affectControlBySpeed (newSpeed);

		if (newSpeed > maxSpeed) {
			newSpeed = maxSpeed;
		}
		else if(newSpeed < -maxSpeed) {
			newSpeed = -maxSpeed;
		}
		setSpeed (newSpeed);
		breakParticles ();
	}

	public void setSpeed(float _speed) {
		speed = _speed;
		if (path != null) {
			// Progress grows by fixedDeltaTime * speed / Length per step, so speed is in
			// spline-length units per second.
			duration = path.Length / speed;
		}
	}

	void look() {
		if (path != null) {
			this.rigidbody.MoveRotation(path.GetOrientationOnSpline(progress));
		}

		// Vector3.Angle is unsigned (0–180), so the sign comes from the rotation quaternion's x
		// component: a negative x with a positive angle flips the angle negative.
		angle = Vector3.Angle (this.transform.forward, Vector3.forward);
		if ((this.transform.rotation.x > 0 && angle < 0) || (this.transform.rotation.x < 0 && angle > 0)) {
			angle *= -1.0f;
		}
	}

	public void catchThisPath(Spline _path) {
		path = _path;
		// Finds the spline parameter closest to the current position and wraps it into 0..1 with
		// WrapMode.Once.
		progress = SplineUtilities.SplineUtils.WrapValue (path.GetClosestPointParam(this.transform.position, 5, 0, 1, 0.01f), 0.0f, 1.0f, WrapMode.Once);
		
		// The position is set directly before the body turns kinematic, so the first FixedUpdate
		// starts on the spline.
		this.transform.position = path.GetPositionOnSpline(progress);
		look ();

		StartCoroutine ("shortSparks");
		this.rigidbody.isKinematic = true;
	}

	void OnTriggerEnter(Collider other) {
		if (other.tag == "Rail") {
			Spline newPath = other.GetComponent<Spline>();
			// The Spline may sit on the rail collider itself or on its parent.
			if(newPath == null && other.transform.parent != null) {
				newPath = other.transform.parent.GetComponent<Spline>();
			}
			if(newPath != null) {
				catchThisPath(newPath);
			}
		}
	}
}
