/*
 * A collectible that darkens its renderer's material colour by brightness on Start. When
 * collected, it plays a pitched sound, adds rating to the interface's button count and reports
 * itself to CollectedItemInfo.
 */
using UnityEngine;

public class ButtonCollect : CollectedItem {
	public MeshRenderer rend;
	public int rating = 1;
	[Range(0f, 1f)]
	public float brightness = 1;
	[Range(0f, 1f)]
	public float soundPitch = 1f;

	void Start () {
		if(rend == null)
			return;
		// Only the red, green and blue channels are scaled; alpha stays as it is.
		Color colur = rend.material.color;
		colur.r *= brightness;
		colur.g *= brightness;
		colur.b *= brightness;
		rend.material.color = colur;
	}

	public override void collected (){
		SoundManager.obj.playAudio("Collect",ChannelType.Support,DB.obj.getOptionsInfo().soundVolume*.3f,null,soundPitch);
		Interface inter = Interface.getInterface();
		inter.addToButtons(rating);
		CollectedItemInfo.inforCollectedItem(transform);
	}
}
