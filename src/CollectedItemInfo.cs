/*
 * Records which pickups in Interface.obj.collectedItem were collected, so their list positions can
 * be saved and later hidden again. A hit transform is marked as collected through its nearest
 * ancestor tagged "collectedItem".
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectedItemInfo : MonoBehaviour {
	public int index = 0;
	public bool collected = false;
	CollectedItem item = null;

	public void deactivate() {
		this.gameObject.SetActive (false);
	}
	public CollectedItem getItem() {
		return item;
	}
	public void setItem(CollectedItem _item) {
		item = _item;
	}

	/// <summary>
	/// Counts the matches to size the array, then fills it using the same test. The values are list
	/// positions, not the index field.
	/// </summary>
	public static int[] getCollectedIndexes() {
		List<CollectedItemInfo> collectedItem = Interface.obj.collectedItem;
		int n = 0;
		for (int i = 0; i < collectedItem.Count; i++) {
			if (!collectedItem [i].gameObject.activeSelf || collectedItem [i].collected) {
				n++;
			}
		}
		int[] _indexes = new int[n];
		int k = 0;
		for (int i = 0; i < collectedItem.Count; i++) {
			if (!collectedItem [i].gameObject.activeSelf || collectedItem [i].collected) {
				_indexes [k] = i;
				k++;
			}
		}
		return _indexes;
	}
	public static void disableCollectedItems(int[] _indexes) {
		List<CollectedItemInfo> collectedItem = Interface.obj.collectedItem;
		for (int i = 0; i < _indexes.Length; i++) {
			// Null entries are skipped, but an index outside the list throws.
			if (collectedItem [_indexes [i]] != null) {
				collectedItem [_indexes [i]].deactivate ();
			}
		}
	}
	public static void inforCollectedItem(Transform _obj) {
		Transform collectedParent = getCollectedParent (_obj);
		if (collectedParent != null) {
			CollectedItemInfo collectedItemInfo = collectedParent.GetComponent<CollectedItemInfo>();
			if (collectedItemInfo != null) {
				collectedItemInfo.collected = true;
			}
		}
	}
	public static Transform getCollectedParent(Transform _obj) {
		// Checks _obj itself first, then each parent in turn, and returns null if none of them is
		// tagged.
		if (_obj.tag == "collectedItem") {
			return _obj;
		} else if (_obj.parent != null) {
			return getCollectedParent (_obj.parent);
		} else {
			return null;
		}
	}
}
