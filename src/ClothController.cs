/*
 * Disables every listed cloth component while time scale is zero, and re-enables them once time
 * runs again.
 */
using UnityEngine;

public class ClothController : MonoBehaviour {

	[SerializeField]
	public InteractiveCloth[] cloth;

	/// <summary>
	/// Last applied state, so components toggle only when the pause state changes.
	/// </summary>
	private bool isOn = true;

	void Update () {
		if (Time.timeScale == 0 && isOn) {
			turnCloth(false);
		} else if (Time.timeScale != 0 && !isOn) {
			turnCloth(true);
		}
	}

	void turnCloth(bool enable){
		for(int i = 0; i < cloth.Length; i ++){
			cloth[i].enabled = enable;
		}
		isOn = enable;
	}
}
