/*
 * Options screen that mirrors saved settings into sliders and a toggle and writes changes back.
 * fillFields must run before the panel is shown. Each change handler stores its value in both the
 * saved options and GlobalVariables, and sound changes play a sample clip without stacking clips.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsPanel : MonoBehaviour {
	
	public Slider musicSlider;
	public Slider soundSlider;
	public Slider gpuSlider;
	public Toggle eternalLife;
	public GameObject[] gpuIcons;

	bool needPlaySound = false;

	public void fillFields(){
		musicSlider.value = DB.obj.getOptionsInfo().musicVolume;
		soundSlider.value = DB.obj.getOptionsInfo().soundVolume;
		eternalLife.isOn = GlobalVariables.eternalLife;


		int qLevel = DB.getQualityLevel();
		// Quality is stored 1-based and the slider is 0-based, so level 3 sits at slider value 2.
		gpuSlider.value = qLevel - 1;
		// The eternal life toggle and its children are shown only when cheats are on.
		if(GlobalVariables.useCheats){
			eternalLife.gameObject.SetActive(true);
			for(int i=0; i < eternalLife.transform.childCount; i++){
				eternalLife.transform.GetChild(i).gameObject.SetActive(true);
			}
		}
	}

	void switchGPUicon(int _qL){
		for(int i=0; i < gpuIcons.Length; i++){
			// Icon index is level minus 1, and every other icon is hidden.
			if(i == _qL-1){
				gpuIcons[i].SetActive(true);
			}else{
				gpuIcons[i].SetActive(false);
			}
		}
	}
	
	
	public void OnEternalLifeChanged(){
		GlobalVariables.eternalLife = eternalLife.isOn;
	}
	
	public void OnMusicSliderChange(){
		DB.obj.getOptionsInfo().musicVolume = musicSlider.value;
		GlobalVariables.musicVolume = musicSlider.value;
	}
	
	public void OnSoundSliderChange(){
		DB.obj.getOptionsInfo().soundVolume = soundSlider.value;
		GlobalVariables.soundVolume = soundSlider.value;
		// A sample plays at once if the channel is free; otherwise the flag makes Update play one
		// clip when it frees, so dragging the slider does not stack clips.
		if(! SoundManager.obj.isChannelPlaying(ChannelType.Default)){
			playDefSound();
		}else{
			needPlaySound = true;
		}
	}

	public void OnGPUSliderChange(){
		// Slider value 2 becomes quality 3 and shows icon 2.
		int qL = (int)gpuSlider.value+ 1;
		switchGPUicon(qL);
		DB.setQualityLevel(qL);
	}

	void playDefSound(){
		SoundManager.obj.playAudio("pageFlip", ChannelType.Default, GlobalVariables.soundVolume, null, 1f);
	}

	void Update(){
		if(! SoundManager.obj.isChannelPlaying(ChannelType.Default) && needPlaySound){
			needPlaySound = false;
			playDefSound();
		}
	}
}
