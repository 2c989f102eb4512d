/*
 * A trigger box marking one checkpoint: it tracks visited and active flags, registers with
 * CheckpointController, and finds the ground under itself for respawning. When the player enters,
 * it marks itself visited and tells the controller whether activateAfterVisit queued a pending
 * checkpoint.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class CheckpointObj : MonoBehaviour {

	bool active = false;
	bool waitForVisit = false;
	bool visited = false;
	Checkpoint chp;

	public bool isVisited()
	{
		return visited;
	}

	public void activate()
	{
		active = true;
		visited = true;
	}

	public bool isActive()
	{
		return active;
	}

	public void activateAfterVisit(Checkpoint _chp)
	{
		chp = _chp;
		waitForVisit = true;
	}

	public Checkpoint getChpInterface()
	{
		return chp;
	}


	public void setCheckpointToStack()
	{
		CheckpointController.obj.addToStack(this);
	}

	public void removeCheckpointFromStack()
	{
		CheckpointController.obj.removeFromStack(this);
	}

	public Vector3 getSpawnPoint()
	{
		// Casts 5 units down. minDist starts at 6, beyond the ray, so the nearest hit tagged
		// "Ground" wins: hits at 1.2 and 3.0 give 1.2. With no ground hit the checkpoint's own
		// position is returned.
		RaycastHit[] hits = Physics.RaycastAll(transform.position, Vector3.down, 5);
		float minDist = 6;
		Vector3 pos = transform.position;
		for (int i=0; i < hits.Length; i++){
			RaycastHit h = hits[i];
			if (h.collider.tag == "Ground" && h.distance < minDist){
				pos = h.point;
				minDist = h.distance;
			}
		}
		return pos;
	}
	
	void OnTriggerEnter(Collider other) {
		if (other.tag=="Player"){
			visited = true;
			CheckpointController.obj.weAreHere(this, waitForVisit);
		}
	}
}
