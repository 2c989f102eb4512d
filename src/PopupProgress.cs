/*
 * A popup that holds a progress scrollbar and closes itself through close.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupProgress : Popup {

	public Scrollbar progress;

	public void setProgress(float progressValue) {
	}

	public void closeMe() {
		close ();
	}
}
