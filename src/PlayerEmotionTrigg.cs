/*
 * Plays emotionType on the player, with 100, when a Player-tagged collider enters.
 */
using UnityEngine;

public class PlayerEmotionTrigg : MonoBehaviour {
	public PlayerEmotions emotionType;
	
	void OnTriggerEnter(Collider other) {
		if (other.tag == "Player") {
			Player.obj.playEmotion(emotionType, 100);
		}
	}
}
