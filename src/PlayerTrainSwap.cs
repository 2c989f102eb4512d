using UnityEngine;

/// <summary>
/// On player contact, either switches control from the hero to the train or, with reverceSwitch
/// set, hides the stick control and gives the hero back.
/// </summary>
public class PlayerTrainSwap : MonoBehaviour {

	public Transform player,
					 train,
					 stickControll;

	public float startTrainSpeed;

	Transform trainSuspension;

	public Rockzilla rockzilla;

	public bool reverceSwitch;

	public Vector3 playerForce;

	// Use this for initialization
	void Start () {
		trainSuspension = train.FindChild("TrainSuspension");
	}

	void OnTriggerEnter(Collider other) {
		if (other.tag == "Player") {
			swapPlayerAndTrain();
		}
	}

	void swapPlayerAndTrain() {

		if (!reverceSwitch) {
			// The hero is deactivated and parented to the train, so it moves with the train until
			// it is switched back.
			player.gameObject.SetActive(false);
			train.gameObject.SetActive(true);
			player.parent = train;
			stickControll.gameObject.SetActive(true);
			// Camera and rockzilla follow the suspension child, which holds the NewTrain that
			// takes the start speed.
			var cam = Camera2D.obj;
			cam.target = trainSuspension;

			var tr = trainSuspension.GetComponent<NewTrain>();
			var pl = Player.getPlayer();
			pl.setTrain(tr);
			tr.setSpeed(startTrainSpeed);
			if (rockzilla != null) {
				rockzilla.setNewTarget(trainSuspension);
			}
		} else {
			stickControll.gameObject.SetActive(false);
			var pl = Player.getPlayer();
			pl.throwTrain(false, playerForce);
		}
	}
}
