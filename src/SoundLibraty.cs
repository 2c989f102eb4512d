/*
 * Looks up a sound by set name and returns a random clip from the first set with that name, or
 * null when no set matches or that set has no clips.
 */
using UnityEngine;

public class SoundLibraty : MonoBehaviour {
	public StringSoundPack soundPak;
	
	public AudioClip getClipByName (string name) {
		return soundPak.getClipByName(name);
	}
}

[System.Serializable]
public class StringSoundPack {
	public StringSoundSet[] soundSets;
	
	public AudioClip getClipByName (string name) {
		for (int i=0; i<soundSets.Length; i++) {
			if (soundSets[i].name==name)
				return soundSets[i].getRandomClip();
		}
		
		return null;
	}
}

[System.Serializable]
public class StringSoundSet {
	public string name;
	public AudioClip[] clips;
	
	public AudioClip getRandomClip() {
		if (clips.Length>0) {
			// The integer Range excludes its upper bound, so every index it returns is valid.
			return clips[Random.Range(0, clips.Length)];
		} else {
			return null;
		}
	}
}
