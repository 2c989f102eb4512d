using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The leaderboard only animates in and closes.
/// </summary>
public class PopupLeaderBoard : Popup {

    public PlayerRow playerRow;

    public Transform innerContent;

	// Use this for initialization
	void Start () {
        locScale = 0.8f;
        animatedShow();
	}

    public void closeMe()
    {
        close();
    }
}
