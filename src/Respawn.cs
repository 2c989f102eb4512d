/*
 * Each checkpoint marks itself active when anything enters its trigger, after clearing the active
 * flag on every object tagged "Respawn".
 */
using UnityEngine;

public class Respawn : MonoBehaviour {

    bool activeChekpoint = false;

    void OnTriggerEnter(Collider coll){
            GameObject[] checkpoints = GameObject.FindGameObjectsWithTag("Respawn");
		
		    foreach(GameObject checkpoint in checkpoints){
                Respawn r = checkpoint.GetComponent<Respawn>();
                if (r.isActive()) {
                    r.deactivate();
                }
            }
		
		    // Set after the loop, so this checkpoint ends up active even if it is one of the
		    // tagged objects the loop deactivated.
		    activeChekpoint = true;
    }

    public void deactivate() {
		activeChekpoint = false;
	}
	
	public bool isActive(){
		return activeChekpoint;
	}

}
