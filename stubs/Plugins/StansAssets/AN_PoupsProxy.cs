// Stand-in for Stan's Assets' AN_PoupsProxy (Android native popups): logs the message.
using UnityEngine;

public static class AN_PoupsProxy {
	public static void showMessage(string title, string message) { Debug.Log("Popup: " + title + ": " + message); }
}
