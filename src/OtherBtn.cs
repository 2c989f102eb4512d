/*
 * Button handlers that reload the level, optionally erasing the checkpoint after a yes/no popup.
 * Static helpers build button prefabs from Resources under "Popup/".
 */
using UnityEngine;

public class OtherBtn : MonoBehaviour {
	public void reloadLevel() {
		base.gameObject.SetActive (false);
		LevelLoader.obj.reload ();
	}

	public void eraseCheckpointAndReload() {
		// Hands this object and the name of eraseAndReloadConfirm to the popup.
		PopupYesNo popup = Popup.createPopup (PopupType.YesNo, gameObject, "eraseAndReloadConfirm") as PopupYesNo;
		popup.setTitle ("eraseCheckpointConfirm");
	}

	public void eraseAndReloadConfirm() {
		base.gameObject.SetActive (false);
		// Erases the checkpoint before reloading, so the reload does not start from it.
		LevelLoader.eraseCheckpoint (true);
		LevelLoader.obj.reload ();
	}

	public static GameObject getEraseBtn() {
		return getBtn ("CheckpointEraseBtn");
	}

	public static GameObject getReloadBtn() {
		return getBtn ("ReloadBtn");
	}

	public static GameObject getNoCheckpointIcon() {
		return getBtn ("NoCheckpoint");
	}

	/// <summary>
	/// Returns null if the prefab is missing. It parents the button to Interface when that exists,
	/// otherwise to the menu, keeping local layout (worldPositionStays false).
	/// </summary>
	static GameObject getBtn(string name) {
		GameObject prefab = Resources.Load<GameObject> ("Popup/"+name);
		
		if (prefab != null) {
			GameObject btnObj = Instantiate(prefab) as GameObject;
			if(btnObj != null) {
				if (Interface.obj != null) {
					btnObj.transform.SetParent (Interface.obj.transform, false);
				} else {
					btnObj.transform.SetParent (Menu.getMenu ().transform, false);
				}
				return btnObj;
			}
		}
		return null;
	}
}
