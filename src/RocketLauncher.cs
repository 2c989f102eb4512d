/*
 * Turret that reacts to a player or enemy entering its trigger by starting a search. The search
 * shows the laser and beams, swaps the light's material, fires every remaining missile after
 * targetSearchDelay and then restores the visuals. While searching, Update turns the foot around
 * its yaw and the body around its pitch toward a point slightly ahead of the target. As a ground
 * trap, a player whose shield is GroundTraps is ignored on entry, and the turret fires later if
 * that shield changes while the player is still inside.
 */
using UnityEngine;
using System.Collections;

public class RocketLauncher : MonoBehaviour {

	public RocketMissle[] missles;
	public Transform foot;
	public Transform body;
	public Transform laser;
	public Transform[] lightBeam;
	public Transform light;
	public Material lightMaterial;
    public float targetSearchDelay = 0.7f;
    public bool isGroundTrap = false;
	
	bool inSearch = false;
	
	Material defLightMaterial;
	
	Transform target;

    bool done = false;

    bool checkShield = false;

    float rotSpeed = 8f;

	void OnTriggerEnter(Collider other){
		if(other.tag == "Player" || other.tag == "Enemy"){


            // Setting checkShield hands the decision to OnTriggerStay for as long as the player
            // stays inside.
            if (isGroundTrap && other.tag == "Player" && Player.obj.shield.type == ShieldType.GroundTraps) {
                checkShield = true;
                return;
            } else {
                target = other.transform;
                turnOn();
            }
		} 
	}

    void OnTriggerStay(Collider other) {
        // done limits this delayed launch to one per turret, and leaving the trigger clears
        // checkShield.
        if (checkShield && !done && other.tag == "Player" && Player.obj.shield.type != ShieldType.GroundTraps) {
            done = true;
            checkShield = false;
            target = other.transform;
            turnOn();
        }
    }

    void OnTriggerExit(Collider other) {
        if (other.tag == "Player") {
            checkShield = false;
        }
    }
	
    public void turnOn() {
        startSearch();
    }

    IEnumerator searchCor() {
        yield return new WaitForSeconds(targetSearchDelay);

        int i = 0;
        foreach (RocketMissle missle in missles) {
            if (missle != null) {
                missle.turnOn();
                // Each slot is cleared once its missile is fired, so a later search finds nothing
                // left to fire.
                missles[i] = null;
            }
            i++;
        }

        stopSearch();
    }

    void startSearch() {
        // The guard stops a second entry from restarting the coroutine or saving the swapped
        // material as the default.
        if (!inSearch) {
            StartCoroutine("searchCor");
            laser.gameObject.SetActive(true);
            foreach (Transform t in lightBeam) {
                t.gameObject.SetActive(true);
            }
            light.SendMessage("turnOn");
            // The material saved here is the one stopSearch puts back.
            defLightMaterial = light.renderer.material;
            light.renderer.material = lightMaterial;
            inSearch = true;
        }
    }

    void stopSearch() {
        if (inSearch) {
            laser.gameObject.SetActive(false);
            foreach (Transform t in lightBeam) {
                t.gameObject.SetActive(false);
            }
            light.SendMessage("turnOff");
            light.renderer.material = defLightMaterial;
            inSearch = false;
        }
    }
	
	void rotateFoot(){
        Vector3 targetPos = target.position;

        Debug.Log(target);

        if (target.rigidbody != null) {
            // This leads the target by its velocity times ten physics steps: at 0.02 s and 5
            // units/s that is 1 unit ahead. The body uses three steps, 0.3 units.
            targetPos += target.rigidbody.velocity * Time.fixedDeltaTime * 10f;
        }

		Vector3 localTargetPos = transform.InverseTransformPoint(targetPos);
		Vector3 dir = localTargetPos - foot.localPosition;
		Quaternion look = Quaternion.Slerp(foot.localRotation, Quaternion.LookRotation(dir), rotSpeed * Time.deltaTime);
		// Only the yaw is kept for the foot, and rotateBody keeps only the pitch for the body.
		foot.localEulerAngles = new Vector3(0f, look.eulerAngles.y , 0f);
	}
	
	void rotateBody(){
        Vector3 targetPos = target.position + target.up * 1f;

        if (target.rigidbody != null) {
            targetPos += target.rigidbody.velocity * Time.fixedDeltaTime * 3f;
        }

		Vector3 localTargetPos = transform.InverseTransformPoint(targetPos);
		Vector3 dir = localTargetPos - transform.InverseTransformPoint(laser.position);
		Quaternion look = Quaternion.Slerp(body.localRotation, Quaternion.LookRotation(dir), rotSpeed * Time.deltaTime);
		body.localEulerAngles = new Vector3(look.eulerAngles.x, 0f, 0f);
	}
	
	void Update(){
		if(inSearch){
			rotateFoot();
			rotateBody();
		}
	}

}
