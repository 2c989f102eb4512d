using UnityEngine;

/// <summary>
/// Parents the rigidbody under toObject and makes it kinematic so it rides along; a Player also has
/// its own movement components disabled while attached.
/// </summary>
public class JointThisShit : MonoBehaviour {
	public Rigidbody shit;
	public GameObject toObject;
	public int playerCinematic;
	
	private PlayerSpring spring;
	private Player player;
	private bool isOn;
	
	public void TurnOn() {
		if(shit.tag == "Player") {
			spring = shit.GetComponent<PlayerSpring>();
			spring.enabled = false;
			player = shit.GetComponent<Player>();
			if(playerCinematic > 0) {
				player.setCinematic(playerCinematic);
			}
			player.enabled = false;
		}
		
		// Parent first, then kinematic, so physics stops driving the body once it follows
		// toObject.
		shit.transform.SetParent(toObject.transform);
		shit.isKinematic = true;
		shit.interpolation = RigidbodyInterpolation.Extrapolate;
		isOn = true;
	}
	
	/// <summary>
	/// Assumes TurnOn ran first for a Player, since spring and player are only fetched there.
	/// </summary>
	public void TurnOff() {
		if(shit.tag == "Player") {
			spring.enabled = true;
			player.enabled = true;
			if(playerCinematic > 0) {
				player.setCinematic(0);
			}
		}
		
		shit.transform.SetParent(null);
		shit.isKinematic = false;
		shit.interpolation = RigidbodyInterpolation.Interpolate;
		isOn = false;
	}
	
	void Update() {
		if(isOn) {
			// While paused, extrapolation is dropped; after unpause it goes back to Extrapolate.
			if(shit.tag == "Player" && Interface.obj.paused) {
				shit.interpolation = RigidbodyInterpolation.None;
			}
			else if(shit.tag == "Player" && !Interface.obj.paused && shit.interpolation == RigidbodyInterpolation.None) {
				shit.interpolation = RigidbodyInterpolation.Extrapolate;
			}
		}
	}
}
