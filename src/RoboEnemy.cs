/*
 * Drives a ground robot that stays dormant until turnOn, which frees its rigidbody, starts its
 * animator and fades its look-at IK in. Once active, FixedUpdate faces it toward the player along
 * z, lets letsThink set the Run flag and start attacks, hovers it over the ground with an upward
 * force and sets its z speed from the animator. Update copies the upper-body layer's current state
 * into upperStates, and dropVariables uses that to clear an attack index that has already played
 * and to drop the layer weight back to 0. LateUpdate aims the head at the player and fades the IK
 * out while terrain tagged "Ground" blocks the view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RootMotion.FinalIK;

public class RoboEnemy : MonoBehaviour {

    public float speedMultiplier = 1f;
    public bool isFly = false;

    public ParticleSystem moveParticles;
    public Aura auraGround;
    public Aura auraSide;
    public Waypoint waypoint;

    public GameObject[] activaeOnStart;

    Animator anim;
    LookAtIK lookAt;

    bool isActive = false;

    Player player;

    float affectFlyDistance = 1f;

    /// <summary>
    /// A yaw of 180 degrees, used by rotateManager while the Reverce flag is on.
    /// </summary>
    Vector3 reverceDirection;

    Dictionary<string, bool> upperStates;
    List<string> upperStatesKeys;

    float distance;

    void Start() {
        anim = transform.GetComponent<Animator>();
        lookAt = transform.GetComponent<LookAtIK>();
        player = Player.getPlayer();
        reverceDirection = new Vector3(0f, 180f, 0f);

        upperStates = new Dictionary<string, bool>();
        upperStates.Add("UpperBody.Idle", false);
        upperStates.Add("UpperBody.Attak_1", false);
        upperStates.Add("UpperBody.Attak_2", false);
        upperStates.Add("UpperBody.Attak_3", false);

        // The loop in Update walks this separate key list so it can write upperStates[key] without
        // changing the collection it is enumerating.
        upperStatesKeys = new List<string>(upperStates.Keys);
    }

    void turnOn() {

        activateMoveParticles();

        rigidbody.isKinematic = false;
        // Rotation is frozen because rotateManager sets rigidbody.rotation directly, and freezing
        // X keeps the robot moving only in the Y-Z plane.
        rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX;
		
		transform.parent = null;

        anim.enabled = true;

        foreach(GameObject g in activaeOnStart) {
            g.SetActive(true);
        }

        anim.SetBool("Activated", true);

        StartCoroutine(LookAtFromTo(1f, 0.5f));

        isActive = true;
    }

   

    void activateMoveParticles() {
        if(moveParticles != null) {
            moveParticles.Play();
        }
    }

    void deActivateMoveParticles() {
        if (moveParticles != null) {
            moveParticles.Stop();
        }
    }

    void Update() {
        if (anim != null && isActive) {

            // Layer 1 is the upper-body layer; state hashes are compared against the full
            // "UpperBody.*" names.
            AnimatorStateInfo animUpper = anim.GetCurrentAnimatorStateInfo(1);

            foreach(string key in upperStatesKeys) {
                if (animUpper.nameHash == Animator.StringToHash(key)) {
                    upperStates[key] = true;
                } else {
                    upperStates[key] = false;
                }
            }

            dropVariables();

            
        }
    }

    void dropVariables() {
        if(anim != null) {
            // Once any attack state is playing, the index is cleared so that finishHim can queue
            // the next attack.
            if (upperStates["UpperBody.Attak_1"] || upperStates["UpperBody.Attak_2"] || upperStates["UpperBody.Attak_3"]) {
                anim.SetInteger("AttakIndex", 0);
            }

            // The layer is dropped only after it is back in Idle with no attack queued, so an
            // attack finishes before the upper body stops overriding.
            if (anim.GetLayerWeight(1) == 1f &&
                upperStates["UpperBody.Idle"] &&
                anim.GetInteger("AttakIndex") == 0) {

                anim.SetLayerWeight(1, 0f);
            }
        }
    }

    void LateUpdate() {
        if (isActive) {
            lookAt.solver.IKPosition = player.transform.position + Vector3.up;
            if (lookAt != null && player != null) {
                Vector3 pos = player.transform.position - lookAt.solver.head.transform.position;
                float dist = Vector3.Distance(lookAt.solver.head.transform.position, player.transform.position);

                // Any hit tagged "Ground" between head and player counts as blocked sight.
                RaycastHit[] hits = Physics.RaycastAll(lookAt.solver.head.transform.position, pos, dist);

                bool inSight = true;

                foreach (RaycastHit r in hits) {
                    if (r.collider.tag == "Ground") {
                        inSight = false;
                        break;
                    }
                }

                if (!inSight) {
                    // Fades start only when the weight sits exactly at 0 or 1, so a fade already
                    // running is not restarted every frame.
                    if (lookAt.solver.IKPositionWeight == 1f) {
                        StartCoroutine(LookAtFromTo(0f, 0.5f));
                    }
                } else if (lookAt.solver.IKPositionWeight == 0f) {
                    StartCoroutine(LookAtFromTo(1f, 0.5f));
                }
            }
        }
    }

    void FixedUpdate() {
        if (isActive) {

            Ray ray = new Ray(moveParticles.transform.position, Vector3.down);
            RaycastHit hit = new RaycastHit();

            // The robot faces backward whenever the player is behind it on z.
            anim.SetBool("Reverce", (player.transform.position.z < transform.position.z));

            letsThink();
            rotateManager();

            if (!rigidbody.isKinematic) {

                Vector3 vel = rigidbody.velocity;

                if (Physics.Raycast(ray, out hit, affectFlyDistance * 1.1f)) {
                    // Hover force grows as the ground gets closer: at a hit distance of 0.5, k is
                    // 2 and the upward acceleration is about 19.6, give or take 1 from the sine
                    // wobble. The ray reaches only 1.1 units, so no force acts higher than that.
                    float k = affectFlyDistance / hit.distance;

                    if (rigidbody != null) {

                        float force = k * 9.8f + Mathf.Sin(Time.time);

                        // While rising in the band above 1 unit, vertical speed is damped to 90%
                        // per step.
                        if(hit.distance > affectFlyDistance) {
                            if(rigidbody.velocity.y > 0f) {
                                if(hit.distance > affectFlyDistance * 1.5f) {
                                    vel.y *= 0f;
                                } else {
                                    vel.y *= 0.9f;
                                }
                            }
                        }

                        rigidbody.AddForce(0f, force, 0f, ForceMode.Acceleration);


                    }
                }

                if (anim.GetBool("Run")) {

                    float veloc = anim.GetFloat("Velocity");

					// This uses the distance from letsThink; with a waypoint set, that value is
					// never updated and keeps its last value, 0 unless set earlier. A Velocity of
					// 3 at distance 0.8 becomes 2 before the direction sign and speedMultiplier
					// apply.
					if(distance < 1f && veloc >= 1f){
						veloc -= 1f;
					}

                    vel.z = veloc * (((anim.GetBool("Reverce")) ? -1f : 1f) * speedMultiplier);
                }

                rigidbody.velocity = vel;

            }
        }
    }

    /// <summary>
    /// Decides the Run flag and may start an attack; every branch that reaches the player attacks
    /// within 3 units.
    /// </summary>
    void letsThink() {
		if(player.isDie){
			anim.SetBool("Run", false);
			return;
		}
		
        if (waypoint != null) {
            anim.SetBool("Run", true);
        } else {

            if(player.rigidbody == null) {
                return;
            }

            float velAbs = Mathf.Abs(player.rigidbody.velocity.z);

            Vector3 playerPos = player.transform.position;
            // Flattening the player's height makes distance ignore vertical separation.
            playerPos.y = transform.position.y;
            distance = Vector3.Distance(playerPos, transform.position);

            // It runs after a player who is fast or far (and not on a rope unless beyond 7 units)
            // while the side aura is off the ground. For example, a player 2.5 units away moving
            // at 8 triggers an attack and running.
            if (velAbs > 7f || distance > 4f) {
                if (!player.isOnRope() || distance > 7f) {
                    if (!auraSide.isOnGround() && isActive) {

                        if (distance <= 3f) {
                            // Random.Range with int bounds excludes the maximum, so the index is
                            // 1, 2 or 3.
                            finishHim(Random.Range(1, 4));
                        }
                        anim.SetBool("Run", true);
                        return;
                    }
                }
            }

            // Otherwise it stops if the player is slow and near, is on a rope and near, or the
            // side aura touches ground, and keeps running in any other case.
            if (velAbs < 1f && distance <= 4f ||
                player.isOnRope() && distance <= 4f ||
                (auraSide.isOnGround() || !isActive)) {
                if (distance <= 3f) {
                    finishHim(Random.Range(1, 4));
                }
                anim.SetBool("Run", false);
            } else {
                if (distance <= 3f) {
                    finishHim(Random.Range(1, 4));
                }
                anim.SetBool("Run", true);
            }
        }
    }

    void finishHim(int index = 0) {

        // An attack starts only when none is queued, and the layer weight of 1 is what
        // dropVariables later looks for.
        if (isActive && anim.GetInteger("AttakIndex") == 0) {
            anim.SetInteger("AttakIndex", index);
            anim.SetLayerWeight(1, 1f);
        }

        
    }

    void rotateManager() {
		
		if(player.isDie){
			return;
		}
		
        Vector3 startRot = Vector3.zero;
        float rotSpeed = 15f;

        if (anim.GetBool("Reverce")) {
            startRot = reverceDirection;
        }

        // At a 0.02 s step the factor is 0.3, so each step covers 30% of the remaining turn.
        rigidbody.rotation = Quaternion.Slerp(rigidbody.rotation, Quaternion.Euler(startRot), Time.deltaTime * rotSpeed);

        

    }


    /// <summary>
    /// Ramps the IK weight linearly from its current value to the target: from 0 to 1 over 0.5 s,
    /// it reaches 0.5 at 0.25 s, then snaps to the exact target at the end.
    /// </summary>
    IEnumerator LookAtFromTo(float to, float duration) {
        float startTime = Time.time;
        float endTime = Time.time + duration;

        float diff = to - lookAt.solver.IKPositionWeight;
        float defVal = lookAt.solver.IKPositionWeight;

        while (Time.time < endTime) {

            float deltaTime = Time.time - startTime;

            lookAt.solver.IKPositionWeight = defVal + (diff * deltaTime / duration);

            yield return new WaitForEndOfFrame();
        }

        lookAt.solver.IKPositionWeight = to;
    }

}
