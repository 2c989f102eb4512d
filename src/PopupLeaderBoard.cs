using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists a row per social user with name, score and avatar.
/// </summary>
public class PopupLeaderBoard : Popup {

    public PlayerRow playerRow;

    public Transform innerContent;

	// Use this for initialization
	void Start () {
        locScale = 0.8f;
        animatedShow();
        foreach (SocialUser u in UberMind.instance.social.socialUsers)
        {
            PlayerRow row = (Instantiate(playerRow.gameObject) as GameObject).GetComponent<PlayerRow>();
            row.transform.SetParent(innerContent, false);
            row.setName(u.name);
            row.setScore(u.score);
            row.setImage(u.pic != null ? u.pic.texture : null);
            row.gameObject.SetActive(true);
        }
	}

    public void closeMe()
    {
        close();
    }
}
